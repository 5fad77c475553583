using UnityEngine;

/// <summary>
/// Single camera controller reached through sInstance; the last Awake wins. The static calls do
/// nothing without an instance, except GetRay and ZoomShopExpEffect, which need one.
/// </summary>
public class GameCamera : MonoBehaviour {

	[SerializeField]
	private float trackingCameraSpeed = 2.0f; /// カメラの追尾する速さ[unit/s]

	[SerializeField]
	private float trackingCameraHighSpeed = 6.0f;
	
	[SerializeField]
	private float moveCameraSpeed = 5.0f; /// カメラのMove速度[unit/s]

	private static GameCamera sInstance;
	
	private Mode mode = Mode.None; /// 現在の状態
	private float elapsedTime = 0.0f; /// 経過時間
	private float estimatedTime;

	private Vector2 firstCameraPosition = Vector2.zero; /// 最初のカメラポジション
	private float firstCameraSize = 0.0f;

	private Transform trackingTarget = null; /// 追従対象 
	private Vector2 trackingOffset = Vector2.zero; /// トラッキング対象のオフセット
	
	private Vector2 sumTrackingTargetPosition = Vector2.zero;
	/// <summary>
	/// A running sum over five samples gives a moving average that smooths the target's jitter.
	/// </summary>
	private Vector2[] trackingTargetPositionHistory = new Vector2[5];
	private int historyCount;

	private Vector2 targetPosition; /// 目標ポジション
	private float targetCameraSize;

	/// <param name="target">追跡対象</param>
	/// <param name="offset">追跡対象のオフセット</param>
	private void _StartTracking( Transform target, Vector2 offset ){
		_StartTracking( target, offset, trackingCameraSpeed);
	}

	private void _StartTrackingHighSpeed(Transform target, Vector2 offset) {
		_StartTracking(target, offset, trackingCameraHighSpeed);
	}

	private void _StartTracking( Transform target, Vector2 offset, float cameraSpeed) {
		Vector2 p = target.position;
		p += offset;
		// The history is filled with the start point so the average begins on the target, not at
		// the origin.
		sumTrackingTargetPosition = Vector3.zero;
		for (int i=0; i<trackingTargetPositionHistory.Length; ++i) {
			sumTrackingTargetPosition += p;
			trackingTargetPositionHistory[i] = p;
		}
		// -1 keeps the current zoom.
		_SetTargetCameraSize(-1f);
		// _ResetParam records the start position and size, so tracking fields set afterwards do
		// not affect them.
		_ResetParam( Mode.Tracking, p ,cameraSpeed );
		trackingTarget = target;
		trackingOffset = offset;
	}

	private void _StopTracking(){
		mode = Mode.None;
	}
	
	/// <summary>
	/// 指定位置にカメラを移動させます
	/// </summary>
	/// <param name="position"></param>
	private void _Move( Vector2 position, float cameraSize ) {
		
		targetPosition = position;
		_SetTargetCameraSize(cameraSize);
		_ResetParam( Mode.Move, position, moveCameraSpeed );
	}

	private void _SetTargetCameraSize(float cameraSize) {
		if (cameraSize < 0) {
			targetCameraSize = this.camera.orthographicSize;
			return;
		}
		targetCameraSize = cameraSize;
	}

	void Awake() {
		sInstance = this;
	}
	
	Vector2 _GetNextPosition( Vector2 cur ) {
		elapsedTime += Time.deltaTime;
		// t reaches 1 after estimatedTime. A zero distance gives a 0 estimate, and positive/0
		// clamps to 1, so the move is immediate.
		float t = Mathf.Clamp01( elapsedTime / estimatedTime );
		Vector2 resultPosition = cur;

		// The zoom is touched only when a different target size was asked for.
		if (firstCameraSize != targetCameraSize) {
			this.camera.orthographicSize = Mathf.Lerp( firstCameraSize, targetCameraSize, t);
		}
		
		switch(mode) {
		case Mode.Tracking:
			Vector2 rawTargetPosition = trackingTarget.position;
			rawTargetPosition += trackingOffset;
			
			// Ring buffer: the oldest sample leaves the sum before the new one enters.
			sumTrackingTargetPosition -= trackingTargetPositionHistory[historyCount];
			sumTrackingTargetPosition += rawTargetPosition;
			
			trackingTargetPositionHistory[historyCount] = rawTargetPosition;
			historyCount = (historyCount+1) % trackingTargetPositionHistory.Length;

			rawTargetPosition = sumTrackingTargetPosition / trackingTargetPositionHistory.Length;
			
			// Eases from the start toward the averaged target. Once t is 1 the camera sits on that
			// average; tracking never ends by itself.
			resultPosition = Tween.easeInOutQuad(firstCameraPosition, rawTargetPosition, t);
			break;
			
		case Mode.Move:
			// A move ends at t = 1 or on any touch, and the position for this frame is still
			// applied.
			if( t >= 1f ) {
				mode = Mode.None;
			}
			if (TouchController.GetTouchingFlag()) {
				mode = Mode.None;
			}
			resultPosition = Vector2.Lerp(firstCameraPosition, targetPosition, t);
			break;
		}
		
		return resultPosition;
	}

	void Update() {
		switch(mode) {
		case Mode.None:
			return ;
		case Mode.Tracking: // 追尾
		case Mode.Move:
			Vector3 position = this.transform.position;
			Vector3 nextPosition = _GetNextPosition(position);
			// Z is kept so the camera's depth never changes.
			nextPosition.z = position.z;
			this.transform.position = nextPosition;
			break;
		// iTween drives this mode, so Update leaves the transform alone.
		case Mode.ShopExpEffect:
			break;
		}
	}
	
	/// <summary>
	/// 状態をリセットします
	/// </summary>
	void _ResetParam( Mode mode,  Vector2 targetPosition, float speed) {
		this.mode = mode;
		this.elapsedTime = 0.0f;
		
		firstCameraPosition = transform.position;
		// The duration comes from distance / speed; for example, 10 units at speed 2 takes 5 s.
		estimatedTime = (firstCameraPosition - targetPosition).magnitude / speed ;

        firstCameraSize = this.camera.orthographicSize;

        // Every tracking or move start closes all popups.
        UIController.AllPopUpClose(); // ポップアップを全部閉じても問題ないよね？きっと。
	}

	enum Mode {
		None = 0, /// ただそこにいるだけ
		Tracking, /// トラッキング(対象物に追随する)
		Move, /// 移動中(一定位置に移動する)
		ShopExpEffect, /// 猫の家周辺にカメラを引き、エフェクト後にカメラを元に戻す
	}

	/// <summary>
	/// トラッキングを開始
	/// </summary>
	/// <param name="target">追跡対象</param>
	/// <param name="offset">追跡対象のオフセット</param>
	public static void StartTracking( Transform target, Vector2 offset ) {
		if( sInstance ) {
			sInstance._StartTracking( target, offset );
		}
	}

	public static void StartTrackingHighSpeed(Transform target, Vector2 offset) {
		if (sInstance) {
			sInstance._StartTrackingHighSpeed(target, offset);
		}
	}

	/// <summary>
	/// トラッキングを終了
	/// </summary>
	public static void StopTracking() {
		if( sInstance ) {
			sInstance._StopTracking();
		}
	}

	/// <summary>
	/// 指定位置にカメラを移動させます
	/// </summary>
	/// <param name="position">位置</param>
	/// <param name="cameraSize">カメラサイズ</param>
	public static void Move( Vector2 position, float cameraSize = -1) {
		
		if( sInstance ) {
			sInstance._Move( position, cameraSize);
		}
	}

	/// <summary>
	/// 移動したかを返却します。
	/// </summary>
	/// <returns>移動したか</returns>
	public static bool IsMoved() {
		if( sInstance ) {
			return !(sInstance.mode == Mode.None);
		}
		return false;
	}

	public static Vector3 Position {
		get {
			if( sInstance == null ) {
				return Vector3.zero;
			}
			return sInstance.transform.position;
		}
	}
	
	/// <summary>
	/// Throws when no GameCamera exists.
	/// </summary>
	public static Ray GetRay(Vector3 screenPoint)
	{
		return sInstance.camera.ScreenPointToRay(screenPoint);
	}

	[SerializeField]
	private iTween.EaseType expEffectEaseType;

	[SerializeField]
	private float expEffectTime;

	[SerializeField]
	private float expEffectReturnTime;
	[SerializeField]
	private float expEffectReturnDelay;

	[SerializeField]
	private Vector3 expEffectCatHouseOffset = Vector3.zero;
	[SerializeField]
	private float expEffectMargin = 2f;

	private float expEffectFromCameraSize;
	private float expEffectToCameraSize;
	private Vector3 zoomShopExpEffectBasePosition = Vector3.zero;
    private Vector3 cameraTargetPosition = Vector3.zero;

    public static void ZoomShopExpEffect(Vector3 pos) {
		sInstance._ZoomShopExpEffect(pos);
	}

	/// <summary>
	/// Returns the corner of the CATHOUSE collider bounds, grown by the margin, that lies farthest
	/// from v. Returns v itself if that object is not found.
	/// </summary>
	private Vector2 _GetCatHouseFarPoint(Vector2 v) {
		GameObject go = GameObject.Find("Game/CATHOUSE");
		if (go == null) {
			return v;
		}

		Vector2 cv = v;
		Vector3 m = new Vector3(expEffectMargin, expEffectMargin);
		Vector2 a = go.collider.bounds.min - m;
		Vector2 b = go.collider.bounds.max + m;
		Vector2[] cpos = new Vector2[] {a, b, new Vector3(a.x,b.y), new Vector3(b.x,a.y)};
		
		Vector2 far = cpos[0];
		float maxDist = (far - cv).sqrMagnitude;
		for( int i=1; i < cpos.Length; ++i ) {
			float dist = (cpos[i] - cv).sqrMagnitude;
			if (maxDist < dist) {
				far = cpos[i];
				maxDist = dist;
			}
		}
		return far;
	}

    /// <summary>
    /// Restores touch and stops the tween, but leaves mode unchanged.
    /// </summary>
    private void _StopZoomShopEffect() {
        TouchController.m_TouchableFlag = true;
        iTween.Stop(gameObject);
    }

    public static bool IsPlayingShopExpEffect() {
        if (sInstance == null) {
            return false;
        }
        return sInstance.mode == Mode.ShopExpEffect;
    }

	private void _ZoomShopExpEffect(Vector2 pos) {
		// Ignored while tracking or moving, and also while the effect is already running.
		if (mode != Mode.None) {
			return;
		}
		mode = Mode.ShopExpEffect;

		// Touch stays off until the effect's completion callback runs in ShopExpEffect mode.
		TouchController.m_TouchableFlag = false;
		
		Vector2 far = _GetCatHouseFarPoint(pos);
		// Pushes pos a further two margins away from the far corner so both fit in view.
		pos += (pos - far).normalized * (expEffectMargin + expEffectMargin);
		Vector3 center = ((Vector3)(pos + far)) / 2;

		Debug.Log(pos + " " + far);

		expEffectFromCameraSize = this.camera.orthographicSize;
		// orthographicSize is half the view height, so the half-width is converted to height units
		// by the pixel ratio. For example, half-width 8 on 1136x640 gives 8 × 640 / 1136 ≈ 4.5.
		float height = Mathf.Abs(far.y - center.y);
		float width = Mathf.Abs(far.x - center.x) * this.camera.pixelHeight / this.camera.pixelWidth;
		expEffectToCameraSize = Mathf.Max(width,height);
		// The effect only ever zooms out, never in.
		expEffectToCameraSize = Mathf.Max(expEffectToCameraSize, expEffectFromCameraSize);

        zoomShopExpEffectBasePosition = this.transform.position;

        center.z = this.transform.position.z;
        cameraTargetPosition = center;

        iTween.MoveTo(gameObject, iTween.Hash(
			"position", center,
			"time", expEffectTime,
			"easetype", expEffectEaseType,
			"onupdatetarget", gameObject,
			"onupdate", "_UpdateZoomOutShopExpEffect",
			"oncompletetarget", gameObject,
			"oncomplete", "_OnCompleteZoomOutShopExpEffect"
			));
	}
	
	void _UpdateZoomOutShopExpEffect() {
        // Zoom follows the fraction of distance covered, so it tracks the iTween ease.
        float t = Mathf.Clamp01(1 - (this.transform.position - cameraTargetPosition).magnitude / (zoomShopExpEffectBasePosition - cameraTargetPosition).magnitude);
        this.camera.orthographicSize = Mathf.Lerp(expEffectFromCameraSize, expEffectToCameraSize, t);
	}

	private void _OnCompleteZoomOutShopExpEffect() {
		iTween.MoveTo(gameObject, iTween.Hash(
			"position", zoomShopExpEffectBasePosition,
			"time", expEffectReturnTime,
			"easetype", expEffectEaseType,
			"onupdate", "_UpdateZoomOutShopExpEffect",
			"onupdatetarget", gameObject,
			"oncomplete", "_OnCompleteZoomShopExpEffect",
			"oncompletetarget", gameObject,
            "delay", expEffectReturnDelay
			));
	}

	/// <summary>
	/// Touch is re-enabled only while still in ShopExpEffect mode.
	/// </summary>
	private void _OnCompleteZoomShopExpEffect() {
		if (mode == Mode.ShopExpEffect) {
			TouchController.m_TouchableFlag = true;
			mode = Mode.None;
		}
	}
}
