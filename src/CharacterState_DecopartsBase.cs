using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Shared base for decoration use: it runs the subclass routine and leaves if the decoration stops
/// being fixed.
/// </summary>
public class CharacterState_DecopartsBase : CharacterStateBase
{
    public CharacterState_DecopartsBase(Character chara, CharacterAnimeManager anime, CharacterState state) : base(chara, anime, state, CharacterStateType.Play) {
        RoutineTraits = Character.ROUTINE_TRAITS.DelayMovedState;
        RegisterInterrupt(_DecopartsIsMoving, OnDecopartsMoving);
    }

    private bool _DecopartsIsMoving() {
        if(objManager == null) {
            return false;
        }
        return !objManager.IsFixed();
    }

    public override void OnFinished() {
        // The next use is delayed by the decoration's own extraUseInterval; with no decoration
        // only the base time is used.
        int extraInterval = 0;
        if(decoparts != null) {
            extraInterval = decoparts.extraUseInterval;
        }
        character.LastUseDecopartsTime = GameController.GetAfterTime(extraInterval);
    }

    protected ObjectManager objManager;
    protected DecopartsManager decoparts;
    protected bool playing;

    protected void SetDirection(bool reverse = false) {
        if(objManager == null) {
            return;
        }
        // XOR: reverse flips the side taken from the decoration's TurnFlag.
        if(objManager.TurnFlag ^ reverse) {
            character.SetRight();
        }else{
            character.SetLeft();
        }
    }

    protected virtual IEnumerator OnDecopartsMoving() {
        //ちょっとだけ動かされたとき用に座標を正規化
        SetPosition(NormalizePosition(GetPosition()));
        
        if(playing) {
            PlayAnimeAsync(CharaAnime.Angry, false);
            yield return null;
        }
        //動かしちゃだめなものを置きなおしたときに使用できないのは厳しいので、仕方なく時刻を今に戻します
        character.LastUseDecopartsTime = GameController.GetNowTime();

        QuitCurrentState();
        yield return null;
    }
    
    protected virtual IEnumerator DecopartsRoutine(object param, bool resumed) {
        yield break;
    }

    public override IEnumerator Routine(object param_, bool resumed)
    {
        // Cast with as, so any other param type gives null and fails at the next line.
        DecopartsManager.Param param = param_ as DecopartsManager.Param;
        decoparts = param.manager;
        objManager = decoparts.gameObject.GetComponent<ObjectManager>();
        RunAsyncAndBlockedResume(DecopartsRoutine(param.param, resumed));
        yield return null;
        
        QuitCurrentState();
        yield return null;
    }

    protected void WaitForSecondWithRequestingAbort(float s) {
        RunAsyncAndBlockedResume(_WaitForSecondWithRequestingAbort(s));
    }

    private IEnumerator _WaitForSecondWithRequestingAbort(float s) {
        // Counts real frame time down and stops early when an abort is asked for.
        while(s > 0f) {
            s -= Time.deltaTime;
            if(RequestingAbort()) {
                yield break;
            }
            yield return null;
        }
    }
}
