using UnityEngine;

/// <summary>
/// アニメーションを見えてない時は停止するクラス
/// </summary>
public class AnimationStopWhenNonVisiable : MonoBehaviour {
    [SerializeField]
    private Animation[] switchAnimations;
    [SerializeField]
    private Renderer[] judgeRenderers;

    private float[] stopTime; /// アニメーションが見えてない時に停止した時間

    /// <summary>
    /// The component starts out treated as visible, so the first hidden check stops the animations.
    /// </summary>
    private bool visiable = true;

    private bool first = true;

    void Update() {
        // Visibility is checked only every 30th frame, so a stop or resume can lag by up to 30
        // frames.
        if( Time.frameCount % 30 != 0 )
            return;
        
        bool now = _IsVisiable();
        if( now == visiable )
            return;

        if( now )
            _Start();
        else
            _Stop();

        visiable = now;
    }

    private bool _IsVisiable() {
        bool flag = false;
        // Any one visible renderer counts as visible. An empty array never does.
        foreach( var renderer in judgeRenderers )
            flag |= renderer.isVisible;
        return flag;
    }

    void Start() {
        stopTime = new float[switchAnimations.Length];
        for( int i = 0; i < switchAnimations.Length; i++ ) {
            Animation animation = switchAnimations[i];
            // Each Animation needs a default clip, because its state is looked up by clip name.
            stopTime[i] = animation[animation.clip.name].time;
        }
        first = false;
    }

    /// <summary>
    /// アニメーション停止
    /// </summary>
    private void _Stop() {
        for( int i = 0; i < switchAnimations.Length; i++ ) {
            Animation animation = switchAnimations[i];
            string clipName = animation.clip.name;

            // The time is read before Stop, because stopping rewinds the state.
            float time = animation[clipName].time;

            animation.Stop();
            stopTime[i] = time;
        }
    }

    /// <summary>
    /// アニメーション再開
    /// </summary>
    private void _Start() {
        for( int i = 0; i < switchAnimations.Length; i++ ) {
            Animation animation = switchAnimations[i];
            string clipName = animation.clip.name;

            // Play restarts from zero, so the saved time is restored after it.
            animation.Play();
            animation[clipName].time = stopTime[i];
        }
    }
}
