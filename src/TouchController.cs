using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Central input handler. Each frame it routes touches or mouse input to UI icon drags, taps and
/// long presses on map objects, pinch zoom, and camera slides with inertia. It also runs placement
/// mode for objects being bought or moved. Static members reach the one live instance through
/// sInstance, which Awake sets.
/// </summary>
public class TouchController : MonoBehaviour
{	
	public enum TouchState {
		Ready,		//何もしていない
		Pinch,
		Slide,
	}
	
	/// <summary>
	///====================================
	/// Object 
	///====================================
	/// </summary>
	public static TouchController sInstance;
	
	public MapController m_MapController;
	public GameController m_GameController;
	public Camera m_GameCamera;
	public Camera m_UICamera;
	public Camera m_TouchAssistCamera;
	
	private int m_MapRow;
	private int m_MapCol;
	private float m_SelectPointX;
	private float m_SelectPointY;
	
	private TouchState m_state;
	private ItemList m_HitObjectItem;
	
	private float m_CameraCenterPos;
	//fields
	private float backDist;
	private float downSize;

	private float m_PinchMax = 15;
	private float m_PinchMin = 5;
	private float m_PinchSmooth = 30;

	//slide
	private float m_Distance;
	private Vector2 m_SlideTouchBeganPos;
	private Vector2 m_SlideTouchNowPos;
	private Vector2 m_SlideTouchOldNowPos;
	private Vector3 m_CameraTouchBeganPos;
	private Vector3 m_CameraTouchNowPos;
	
	private Vector3 m_SlideMouseBeganPos;
	private Vector3 m_SlideMouseNowPos;
	private Vector3 m_CameraMouseBeganPos;
	private Vector3 m_CameraMouseNowPos;
	
	private float m_NowCameraSize;
	
	private bool m_ScrollFlag;
	private bool m_ObjTouchFlag;		//fieldかobjが押されたときにtrue
	private bool m_UITouchFlag;
	private bool m_PinchFlag;
	private bool m_SlideFlag;
	private bool m_OthersTouchFlag;
	
	private bool m_AlreadyFarmingFlag;
	private bool m_AlreadyAimalCareFlag;
	
	public GameObject m_GameObj;
	//--
	
	public GameObject m_GrowMeter;
	
	//慣性
	private float m_Reverb_X = 0;
	private float m_Reverb_Y = 0;
	public float m_ReverbRate = 0;
	private int m_TouchMoveCount = 0;
	private int m_TouchStayCount = 0;
	
	private Vector3 CapsulePos1 = Vector3.zero;
	private Vector3 CapsulePos2;
	private Vector3 m_PrevInputPosition;
	
	//============
	
	public static bool m_TouchableFlag;
	
	bool m_ReverbPositiveFlag_X;
	bool m_ReverbPositiveFlag_Y;
	/// <summary>
	/// 最後にあたったオブジェクトを保存
	/// </summary>
	GameObject m_HitObj;
	GameObject m_OldHitObj;
	
	float m_Deltatime;
	
	Vector3 m_MoveMouseBeganPos;
	Vector3 m_MoveMouseNowPos;
	Vector3 m_MoveTouchBeganPos;
	Vector3 m_MoveTouchNowsPos;
	Vector3 m_MoveTouachNowsPos;
	GameObject m_MovingObjInfo;
	
	bool m_MovingModeFlag;
	bool m_MovingObjFlag;
	bool m_MoveGameObjectBeganFlag;
	
	GameObject m_HitUI;
	GameObject m_OldHitUI;
	bool m_MoveUIFlag;
	
	Vector3 m_MoveUIMouseBeganPos;
	Vector3 m_MoveUIMouseNowPos;
	Vector3 m_MoveUITouchBeganPos;
	Vector3 m_MoveUITouchNowPos;
	Vector3 m_MoveUIBeganPos;
	bool m_MoveUIObjectBeganFlag;
	
	public GameObject m_SpriteCharaBox;
	public GameObject m_SmoothMovesCharaBox;
	bool m_CanPutFlag = false;
	
	int m_ChoiceObjectMapId;
	int m_HitObjOldId;
	bool m_ObjButtonTouchFlag;

	public exAtlas m_MainAtlas;
	
	bool m_PurchaseFlag = false;
	bool m_RubyPurchaseFlag = false;
	bool m_RubyPurchaseOKFlag = false;
	
	bool m_RepositFlag = false;
	
	int m_FacilityIndex;
	bool m_FacilityTouchFlag;
	GameObject m_FacilityTouchObj;
	
	bool m_FruitTouchFlag;
	
	public GameObject m_UseItemSprite;
	
	public bool m_IsMoved;
	public bool m_TouchingFlag;
	
	private float m_OldTransZ;

	public GameObject m_FieldCautionText;
	public GameObject m_Ripple;
	public AssistArrow m_ObjectMoveAssist;

	bool m_StartHarvest;
	bool m_SelectOrderCat;

	bool m_PushDisideButtonFlag = false;

	bool m_CareAnimalFlag = false;

	GameObject m_LastHitAnimal;

	/// <summary>
	/// ドラッグ（エリア広げるとき）のタップとして判定
	/// </summary>
	bool m_AreaFlag;
	bool m_AreaTapMoveFlag;
	GameObject m_AreaObject;

	bool m_CutTreeFlag;
	
	public GameObject m_PurchaseParticle;
	public int id;

	private Vector3 beganDistancePos;
	private Vector3 moveDistancePos;
	private Vector3 moveOldDistancePos;
	private Vector3 moveCameraPos;
	private Vector3 beganCameraPos;

	private bool m_SeedsFlag;

	private int m_FieldSoundCount;
	
	/// <summary>
	/// Re-enables input on the static flag. Because the flag is static it outlives this component,
	/// so it has to be reset explicitly.
	/// </summary>
	public static void ResetStaticValues()
	{
		m_TouchableFlag = true;
	}

	public bool CanPut {
		get {
			return m_CanPutFlag;
		}
	}
	
	public GameObject HitObj
	{
		get {
			return m_HitObj;
		}
		set {
			m_HitObj = value;
		}
	}
	
	public bool Holds {
		get {
			return m_MoveUIFlag;
		}
	}

	void Awake()
	{
		sInstance = this;
	}

	/// <summary>
	/// During the start boot, m_TouchableFlag is left as it is, so input stays off until something
	/// else enables it.
	/// </summary>
	void Start () {
		if (!GameController.IsStartBoot()) {
			m_TouchableFlag = true;
		}
    }
	
	/// <summary>
	///ゲームアップデート
	/// </summary>
	void Update () {
		// The order matters. UI icons are checked first so that dragging an icon blocks the
		// map-object handler in the same frame. The slide handler only runs when no object, UI
		// element, pinch or held icon owns the touch. Otherwise the camera would move under a
		// drag.
		if (m_TouchableFlag) {
			CheckMoveUIObj();
			if (!m_UITouchFlag && !m_MoveUIFlag) {
				CheckMoveGameObj();
			}
			// CheckPinch runs every frame because it is what clears m_PinchFlag when fewer than
			// two touches remain.
			CheckPinch();
			if (!m_PinchFlag) {
				// While no pinch is active, any overshoot past the zoom limits is eased back.
				PinchOverLimitCheck();
			}
			if (!m_ObjTouchFlag && !m_UITouchFlag && !m_PinchFlag && !m_MoveUIFlag) {
				CheckSlide();
				UpdateReverb();
			}
			// Drop targets are hit-tested only while a UI icon is held.
			if (m_MoveUIFlag) {
				CheckTouchObj();
			}
		}
    }

	public static void SetPinchVal(float min, float max) {
		sInstance.m_PinchMin = min;
		sInstance.m_PinchMax = max;
	}
	
	public static void SetCameraCenterPos(float center) {
		sInstance.m_CameraCenterPos = center;
	}

	/// <summary>
	/// Two-finger pinch zoom and pan. With a mouse, holding Fire2 stands in for the second finger:
	/// the screen centre becomes the other point, so dragging away from the centre zooms in.
	/// </summary>
	public void CheckPinch() {
	    if (Input.touchCount != 2 && !UnityEngine.Input.GetButton("Fire2")) {
			m_PinchFlag = false;
			return;
		}
		else {
			m_PinchFlag = true;
		}
		
		TouchPhase touchPhase = TouchPhase.Canceled;

		Vector3 touchPos0 = Vector3.zero;
		Vector3 touchPos1 = Vector3.zero;
		
		if (Input.touchCount > 0) {
	        // Phase priority is Began, then Ended, then Moved, taken from either finger. A new
	        // second finger therefore always re-anchors the pinch.
	        if (Input.GetTouch(0).phase == TouchPhase.Began || Input.GetTouch(1).phase == TouchPhase.Began) {
				touchPhase = TouchPhase.Began;
			} else if (Input.GetTouch(0).phase == TouchPhase.Ended || Input.GetTouch(1).phase == TouchPhase.Ended) {
				touchPhase = TouchPhase.Ended;
			} else if (Input.GetTouch(0).phase == TouchPhase.Moved || Input.GetTouch(1).phase == TouchPhase.Moved) {
				touchPhase = TouchPhase.Moved;
			}
			
			touchPos0 = Input.GetTouch(0).position;
	        touchPos1 = Input.GetTouch(1).position;
			
		} else {
			if (Input.GetMouseButtonDown(0)) {
				touchPhase = TouchPhase.Began;
				m_PrevInputPosition = Input.mousePosition;
			} else if (m_PrevInputPosition != Input.mousePosition && (Input.GetMouseButton(0))) {
				touchPhase = TouchPhase.Moved;
			} else if (Input.GetMouseButtonUp(0) || Input.GetButtonUp("Fire2")) {
				touchPhase = TouchPhase.Ended;
			}  
			
			touchPos0 = new Vector3(Screen.width / 2.0f, Screen.height / 2.0f);
			touchPos1 = Input.mousePosition;
		}
	
		switch (touchPhase) {
			case TouchPhase.Began:
				m_state = TouchState.Pinch;
				
	            backDist = Vector2.Distance(touchPos0,touchPos1);
			
				// Keeps the starting distance at 1 or more, so the first Moved step starts from a
				// positive gap even when both points coincide.
				if(backDist < 1) backDist = 1;
			
				// The pan anchor is the midpoint of the two points in assist-camera world space.
				// The camera is later offset by how far that midpoint has drifted since Began.
				beganDistancePos = m_TouchAssistCamera.ScreenToWorldPoint(new Vector3((touchPos0.x + touchPos1.x) / 2, (touchPos0.y + touchPos1.y) / 2, 0));
				beganCameraPos = m_GameCamera.transform.position;
			
				if(!m_UITouchFlag) {
					UIController.AllPopUpClose();
		            if (m_HitObj != null && !m_MovingModeFlag) {
						Transform obj = m_HitObj.transform.FindChild("Focus");
						if(obj != null){
							obj.gameObject.SetActive(false);
							UIController.CloseShutter(true);
						}
					}
				}
				break;

			case TouchPhase.Moved:
			    var nowDist = Vector2.Distance(touchPos0, touchPos1);
				if(nowDist < 1) nowDist = 1;
	            // Converts the change in finger gap into a change of orthographic size. For
	            // example, fingers closing from 300 to 240 px give (300 - 240) / 30 = 2, and the
	            // 0.5 lerp then grows the size by 1 (zooming out). Spreading the fingers gives a
	            // negative diff and zooms in.
	            var diff = (backDist - nowDist) / m_PinchSmooth;
				if (diff != 0)
				{
					//縮小
					var newSize = m_GameCamera.orthographicSize + diff;
					m_GameCamera.orthographicSize = Mathf.Lerp(m_GameCamera.orthographicSize, newSize, 0.5f);
					m_TouchAssistCamera.orthographicSize = Mathf.Lerp(m_TouchAssistCamera.orthographicSize, newSize, 0.5f);
					//拡大
					if (newSize >= m_PinchMax + 5) {
						m_GameCamera.orthographicSize = m_PinchMax + 5;
						m_TouchAssistCamera.orthographicSize = m_PinchMax + 5;
					}
					else if (m_PinchMin - 1.5f >= newSize) {
						m_GameCamera.orthographicSize = m_PinchMin - 1.5f;
						m_TouchAssistCamera.orthographicSize = m_PinchMin - 1.5f;
					}
					// The baseline is updated only when the size actually changed. Each step is
					// measured from the previous frame, not from Began.
					backDist = nowDist;
					m_OldTransZ = diff;
				}
				
				moveDistancePos = m_TouchAssistCamera.ScreenToWorldPoint(new Vector3((touchPos0.x + touchPos1.x) / 2, (touchPos0.y + touchPos1.y) / 2, 0));
				
				Vector3 diffDistancePos = new Vector3(beganDistancePos.x - moveDistancePos.x, beganDistancePos.y - moveDistancePos.y, beganDistancePos.z - moveDistancePos.z);
				Vector3 moveCameraPos = new Vector3(beganCameraPos.x + diffDistancePos.x, beganCameraPos.y + diffDistancePos.y, beganCameraPos.z);
				
				var x = moveCameraPos.x;
				var y = moveCameraPos.y;
			
				float xMax = 0;
				float yMax = 0;
			
				// The pan limit shrinks as the view widens. At size 10, xMax = 68 - 16 = 52, and
				// the vertical limit is half of that, 26.
				xMax = 68 - 1.6f * m_GameCamera.orthographicSize;
				yMax = 68 - 1.6f * m_GameCamera.orthographicSize;
			    // In the lower-right quadrant the bounds follow a slanted edge instead of a box.
			    // The new yMax is used right away to derive xMax. For example, at size 10 with x =
			    // 26 and y = -10: yMax = 52 / 52 * 26 - 52 = -26, xMax = 52 / -26 * (-10 - 26) =
			    // 72. So x is capped at 72 plus the centre offset and y at -13.
			    if (x > 0 && y < 0) {
					yMax = yMax / xMax * x - yMax;
					xMax = xMax / yMax * (y + yMax);
					
					if (x > xMax / 1 + m_CameraCenterPos)
						x = xMax / 1 + m_CameraCenterPos;
					if (y < yMax / 1 / 2)
						y = yMax / 1 / 2;
					// If clamping pushes y to zero or above, the camera is left unmoved this
					// frame.
					if(y >= 0) return;
					moveCameraPos = new Vector3(x, y, moveCameraPos.z);
					
					m_GameCamera.transform.position = Vector3.Lerp(m_GameCamera.transform.position,moveCameraPos,0.5f);
				} else {
					if (x > xMax / 1 + m_CameraCenterPos) 
						x = xMax / 1 + m_CameraCenterPos; 
					else if (x < -xMax / 1 + m_CameraCenterPos) 
						x = -xMax / 1 + m_CameraCenterPos;
					
					if (y > yMax / 1 / 2) 
						y = yMax / 1 / 2; 
					else if (y < -yMax / 1 / 2) 
						y = -yMax / 1 / 2;
			
					moveCameraPos = new Vector3(x, y, moveCameraPos.z);
					
					m_GameCamera.transform.position = Vector3.Lerp(m_GameCamera.transform.position,moveCameraPos,0.5f);
				}
				// The assist buttons follow the lifted object's screen position as the camera
				// moves.
				if (m_MovingObjInfo != null) {
					UIController.MoveObjectMoveAssistButtons(m_MovingObjInfo.transform.position);
				}
				
				break;

			// Inertia is cleared so that lifting the fingers after a pinch does not fling the
			// camera.
			case TouchPhase.Ended:
				m_state = TouchState.Ready;
				m_PinchFlag = false;
				//---
				m_Reverb_X = 0;
				m_Reverb_Y = 0;
				break;
		}
	}
	
	/// <summary>
	/// Eases the size back inside [m_PinchMin, m_PinchMax] at 20% of the gap per frame. It is
	/// skipped while the shop-experience camera effect controls the view.
	/// </summary>
	void PinchOverLimitCheck() {
		if (GameCamera.IsPlayingShopExpEffect()) {
			return;
		}
		if (m_GameCamera.orthographicSize < m_PinchMin) {
			m_GameCamera.orthographicSize = Mathf.Lerp(m_GameCamera.orthographicSize,m_PinchMin,0.2f);
			m_TouchAssistCamera.orthographicSize = Mathf.Lerp(m_TouchAssistCamera.orthographicSize,m_PinchMin,0.2f);
		} else if (m_GameCamera.orthographicSize > m_PinchMax) {
			m_GameCamera.orthographicSize = Mathf.Lerp(m_GameCamera.orthographicSize,m_PinchMax,0.2f);
			m_TouchAssistCamera.orthographicSize = Mathf.Lerp(m_TouchAssistCamera.orthographicSize,m_PinchMax,0.2f);
		}
	}
	
	/// <summary>
	/// One-finger or mouse camera drag. On release it records a per-frame inertia velocity for
	/// UpdateReverb.
	/// </summary>
	public void CheckSlide() {
		//マルチタッチなら処理しない
		if(Input.touchCount > 1) return;
		
		Vector3 touchPos = Vector3.zero;
		Vector3 vector2 = Vector3.zero;
		TouchPhase touchPhase = TouchPhase.Canceled;
		
		if (Input.touchCount > 0) {
			// Any touch arriving while the state is not Slide is treated as Began. Coming back
			// from a pinch or Ready state therefore re-anchors the drag instead of jumping.
			touchPhase = (m_state == TouchState.Slide) ? Input.GetTouch(0).phase : TouchPhase.Began;
			touchPos = Input.GetTouch(0).position;
			if (Input.touchCount == 2) {
				vector2 = Input.GetTouch(1).position;
			}
		} else {
			//マウス
			if (Input.GetMouseButtonDown(0) || m_state != TouchState.Slide) {
				touchPhase = TouchPhase.Began;
			} else if (Input.GetMouseButton(0)) {
				touchPhase = TouchPhase.Moved;
				touchPos = Input.mousePosition;
			} else if (Input.GetMouseButtonUp(0)) {
				touchPhase = TouchPhase.Ended;
			}
		}
		if (touchPhase == TouchPhase.Began) {
			if (Input.touchCount > 0) {
				m_PrevInputPosition = touchPos;
			} else {
				m_PrevInputPosition = Input.mousePosition;
			}
			// The drag is measured in assist-camera world space, relative to where the camera was
			// at Began. The camera position is set absolutely each frame, not accumulated.
			m_SlideTouchBeganPos = m_TouchAssistCamera.ScreenToWorldPoint(m_PrevInputPosition);
			m_CameraTouchBeganPos = m_GameCamera.transform.position;
			
			if(!m_UITouchFlag) {
				UIController.AllPopUpClose();
				if (m_HitObj != null) {
					Transform obj = m_HitObj.transform.FindChild("Focus");
					if (obj != null && !m_MovingModeFlag){
						obj.gameObject.SetActive(false);
					}
				}
			}
			
			// The touch starts out as a tap. It only becomes a swipe once a single frame moves
			// more than 1 world unit, which clears this flag.
			m_OthersTouchFlag = true;
			
			m_TouchMoveCount = 0;
			m_TouchStayCount = 0;
			m_Reverb_X = 0;
			m_Reverb_Y = 0;
			m_state = TouchState.Slide;
		} else if (touchPhase == TouchPhase.Moved) {
			m_SlideTouchNowPos = m_TouchAssistCamera.ScreenToWorldPoint(touchPos);
			//タッチ
				Vector2 SlidePos = m_SlideTouchBeganPos - m_SlideTouchNowPos;
				var x = SlidePos.x + m_CameraTouchBeganPos.x;
				var y = SlidePos.y + m_CameraTouchBeganPos.y;
			
				float xMax = 0;
				float yMax = 0;
			
				//移動できる限界数を計算
				xMax = 68 - 1.6f * m_GameCamera.orthographicSize;
				yMax = 68 - 1.6f * m_GameCamera.orthographicSize;
				//変えた値をカメラに設定
			    if (x > 0 && y < 0) {
					yMax = yMax / xMax * x - yMax;
					xMax = xMax / yMax * (y + yMax);
					
					if (x > xMax / 1 + m_CameraCenterPos)
						x = xMax / 1 + m_CameraCenterPos;
					if (y < yMax / 1 / 2)
						y = yMax / 1 / 2;
					if(y >= 0) return;
					m_GameCamera.transform.position = new Vector3(x, y, m_CameraTouchBeganPos.z);
				} else {
					if (x > xMax / 1 + m_CameraCenterPos) 
						x = xMax / 1 + m_CameraCenterPos; 
					else if (x < -(xMax / 1 + m_CameraCenterPos)) 
						x = -(xMax / 1 + m_CameraCenterPos);
					
					if (y > yMax / 1 / 2) 
						y = yMax / 1 / 2; 
					else if (y < -yMax / 1 / 2) 
						y = -yMax / 1 / 2;
			
					m_GameCamera.transform.position = new Vector3(x, y, m_CameraTouchBeganPos.z);
				}

				if (m_MovingObjInfo != null) {
					UIController.MoveObjectMoveAssistButtons(m_MovingObjInfo.transform.position);
				}
				m_TouchMoveCount++;
				// A frame that moves under 0.3 units adds 1000 to the move count. This marks the
				// drag as having stalled, and that drives the inertia close to zero.
				if (Vector2.Distance(m_SlideTouchOldNowPos, m_SlideTouchNowPos) < 0.3f) {
					m_TouchMoveCount += 1000;
					m_TouchStayCount ++;
				}
				// A fast frame after a stall cuts the count back to the number of stalled frames,
				// so a flick made after holding still still gets inertia.
				if (Vector2.Distance(m_SlideTouchOldNowPos, m_SlideTouchNowPos) > 1.0f) {
					m_OthersTouchFlag = false;
					if (m_TouchMoveCount > 1000) {
						m_TouchMoveCount = m_TouchStayCount;
					}
				}
				m_SlideTouchOldNowPos = m_SlideTouchNowPos;

		} else if (touchPhase == TouchPhase.Ended) {
			if(m_TouchMoveCount != 0) {
				// Inertia equals the average displacement per counted frame. For example, 10 units
				// over 5 frames gives 2 units per frame. A count inflated by a stall (for example
				// 1005) gives about 0.01.
				m_Reverb_X = (m_SlideTouchBeganPos.x - m_SlideTouchNowPos.x) / m_TouchMoveCount;
				m_Reverb_Y = (m_SlideTouchBeganPos.y - m_SlideTouchNowPos.y) / m_TouchMoveCount;
			}
			
			//慣性がプラスorマイナスかを確認
			if (m_SlideTouchBeganPos.x - m_SlideTouchNowPos.x > 0) {
				m_ReverbPositiveFlag_X = true;
			} else {
				m_ReverbPositiveFlag_X = false;
			}
			
			if (m_SlideTouchBeganPos.y - m_SlideTouchNowPos.y > 0) {
				m_ReverbPositiveFlag_Y = true;				
			} else {
				m_ReverbPositiveFlag_Y = false;				
			}
	
			// A touch that never moved more than 1 unit in one frame counts as a tap and gets no
			// inertia.
			if (m_OthersTouchFlag) {
				m_Reverb_X = 0;
				m_Reverb_Y = 0;
			}
			
		}
	}

	//----
	//慣性の処理です
	//----
	public void UpdateReverb()
	{
		float x = 0;
		float y = 0;
		
		//水平
				x = m_GameCamera.transform.localPosition.x + m_Reverb_X;
		
		//垂直
				y = m_GameCamera.transform.localPosition.y + m_Reverb_Y;
		
		float xMax = 0;
		float yMax = 0;
			
		//移動できる限界数を計算
		xMax = 68 - 1.6f * m_GameCamera.orthographicSize;
		yMax = 68 - 1.6f * m_GameCamera.orthographicSize;
		//変えた値をカメラに設定
	    if (x > 0 && y < 0) {
	    	yMax = yMax / xMax * x - yMax;
	    	xMax = xMax / yMax * (y + yMax);
	    	
	    	if (x > xMax / 1 + m_CameraCenterPos)
				x = xMax / 1 + m_CameraCenterPos;
			if (y < yMax / 1 / 2)
				y = yMax / 1 / 2;
	        if(y >= 0) return;
			m_GameCamera.transform.localPosition = new Vector3(x, y, m_GameCamera.transform.localPosition.z);
	    } else {
			if (x > xMax / 1 + m_CameraCenterPos) 
				x = xMax / 1 + m_CameraCenterPos; 
			else if (x < -xMax / 1 + m_CameraCenterPos) 
				x = -xMax / 1 + m_CameraCenterPos;
			
			if (y > yMax / 1 / 2) 
				y = yMax / 1 / 2; 
			else if (y < -yMax / 1 / 2) 
				y = -yMax / 1 / 2;
	
			m_GameCamera.transform.localPosition = new Vector3(x, y, m_GameCamera.transform.localPosition.z);
		}

		if (m_MovingObjInfo != null) {
			UIController.MoveObjectMoveAssistButtons(m_MovingObjInfo.transform.position);
		}
		m_Reverb_X *= m_ReverbRate;
		m_Reverb_Y *= m_ReverbRate;
	}

	/// <summary>
	/// Handles taps, long-press lifting and dragging of map objects. With a mouse, an unchanged
	/// position while the button is held is reported as Stationary, so the long-press timer also
	/// advances when the pointer is still.
	/// </summary>
	public void CheckMoveGameObj() {
		Vector3 vector = Vector3.zero;
		TouchPhase touchPhase = TouchPhase.Canceled;
		if (Input.touchCount > 0) {
			Touch touch = Input.GetTouch(0);
	        vector = touch.position;
	        // Touch input takes the device phase as reported.
	        touchPhase = Input.GetTouch(0).phase;
		} else {
			// Android / iOS unified processing. iOSの場合はマウスではなくタッチの処理
			if (Input.GetMouseButtonDown(0)) {
				// Mouse.
				touchPhase = TouchPhase.Began;
				m_PrevInputPosition = Input.mousePosition;
			// タッチすると処理が遅くなる関係でタッチが連続で呼ばれない ので、アイテム移動時にフリーズしてしまう対策
			// 最後にあるラスコ等のボタンは一定時間押してると反応してしまうので除外
			} else if (m_PrevInputPosition == Input.mousePosition && (Input.GetMouseButton(0))) {
				// Moving
				touchPhase = TouchPhase.Stationary;
				vector = Input.mousePosition;
			} else if (m_PrevInputPosition != Input.mousePosition && (Input.GetMouseButton(0))) {
				// Moving
				touchPhase = TouchPhase.Moved;
				vector = Input.mousePosition;
			} else if(Input.GetMouseButtonUp(0)) {
				touchPhase = TouchPhase.Ended;
				vector = Input.mousePosition;
			}
		}
		
		if (touchPhase == TouchPhase.Began)
		{
			if (Input.touchCount > 0) { 
				m_PrevInputPosition = vector;
				// Touch-only marker. If the next frame reports neither Stationary nor Moved, for
				// example Canceled, the release branch still runs.
				m_MoveGameObjectBeganFlag = true;
			}
			m_SlideTouchBeganPos = m_TouchAssistCamera.ScreenToWorldPoint(m_PrevInputPosition);
			m_CameraTouchBeganPos = m_GameCamera.transform.position;

            m_TouchMoveCount = 0;
			m_Reverb_X = 0;
			m_Reverb_Y = 0;
			
			// Every per-touch flag is cleared at Began so that a previous gesture cannot leak into
			// this one.
			m_ObjTouchFlag = false;
			m_AreaTapMoveFlag = false;
			m_OthersTouchFlag = true;
			m_StartHarvest = false;
			m_SelectOrderCat = false;
			
            m_Deltatime = 0;

			bool hitTaken = false;
			Ray ray = m_GameCamera.ScreenPointToRay(m_PrevInputPosition);
			RaycastHit objHit;
			if (!m_MovingModeFlag) {
				// Every hit along the ray is examined, not only the nearest.
				RaycastHit[] hits = Physics.RaycastAll(ray);
				//一番時の破図型に当たっているオブジェクトを選択している
	            foreach (RaycastHit hit in hits) {
					ObjectManager obj = hit.transform.GetComponent<ObjectManager>();
					if (hit.transform.tag == "GameObject" || hit.transform.tag == "OrderChara" || hit.transform.tag == "NonColorChangGameObject") {
						// && binds tighter than ||. Hits without an ObjectManager therefore
						// qualify even after an earlier hit set hitTaken. Hits with one qualify only
						// on an opaque pixel and only for the first match.
						if ((TextureAlphaCheck(hit) && !hitTaken || obj == null)
							&& UnImportantBoxColliderCheck(hit, hits)) {
							hitTaken = true;
							if (m_OldHitObj != m_HitObj)
							{
								m_OldHitObj = m_HitObj;
							}
							if (m_HitObj != hit.transform.gameObject) {
								m_HitObj = hit.transform.gameObject;
							}
			                //新たに押したオブジェクトが以前と変わっていれば、
			                //古いオブジェクトのライトも消しておく
			                if (m_OldHitObj != null) {
								// The Focus highlight of the previously tapped object is turned
								// off before the new one can be lit on release.
								Transform oldFocus = m_OldHitObj.transform.FindChild("Focus");
								if (oldFocus != null && !m_MovingModeFlag) {
									oldFocus.gameObject.SetActive(false);
								} 
							}
							if(m_MovingObjInfo != null) {
								if(m_HitObj == m_MovingObjInfo) { 
									m_MovingObjFlag = true;
								}
							}
							m_ObjTouchFlag = true;
							m_ObjButtonTouchFlag = true;
						}
					} else if (hit.transform.tag == "Chara") {
						Character chara = hit.transform.GetComponent<Character>();
						if (chara != null) {
							chara.TapReaction();
						}
					} else if (hit.transform.tag == "FieldAnimal") {
						MoleAnimationManager mole = hit.transform.GetComponent<MoleAnimationManager>();
						if (mole != null) {
							mole.TouchAnimal();
						} else {
							CrabAnimationManager crab = hit.transform.GetComponent<CrabAnimationManager>();
							if (crab != null) {
								crab.TouchAnimal();
							} else {
								FishAnimationManager fish = hit.transform.GetComponent<FishAnimationManager>();
								if (fish != null) {
									fish.TouchAnimal();
								}
							}
						}
						// Wild field animals only react. The touch is not kept as a selection, and
						// the rest of Began, including the popup close, is skipped.
						m_HitObj = null;
						return;
					} else if (hit.transform.tag == "AreaCollider" || hit.transform.tag == "AreaObstacleCollider") {
						m_AreaObject = hit.transform.gameObject;
						m_AreaFlag = true;
						// Obstacle area colliders cancel the area tap that an ordinary area
						// collider would start.
						if (hit.transform.tag == "AreaObstacleCollider") {
							m_AreaObject = null;
							m_AreaFlag = false;
						}
					}
					if (hit.transform.name == "NetworkItem" || hit.transform.name == "LocalItem") {
						RockManager rock = hit.transform.parent.GetComponent<RockManager>();
						if (rock != null) {
							rock.GetRockStarItem();
						}
					}
	            }
			} else if (Physics.Raycast(ray, out objHit)) {
				ObjectManager obj = objHit.transform.GetComponent<ObjectManager>();
				if ((objHit.transform.tag == "GameObject" || objHit.transform.tag == "OrderChara" || objHit.transform.tag == "NonColorChangGameObject") && (TextureAlphaCheck(objHit) || obj == null)) {
					if (m_MovingObjInfo != null) {
						if (objHit.transform.gameObject == m_MovingObjInfo) {
							m_MovingObjFlag = true;
							m_ObjTouchFlag = true;
						}
					}
				}
			}

			UIController.AllPopUpClose();

			if (m_HitObj != null && !m_MovingModeFlag && m_ObjTouchFlag) {
				ObjectManager hitobj = m_HitObj.GetComponent<ObjectManager>();
                if (hitobj != null) {
					FieldManager fieldManager = m_HitObj.GetComponent<FieldManager>();
					TreeManager treeManager = m_HitObj.GetComponent<TreeManager>();
					// A ripe field is harvested at touch-down. m_StartHarvest then lets dragging
					// across other ripe fields harvest them too, and it blocks camera focus and
					// lifting.
					if (fieldManager != null) {
						if (fieldManager.m_State == FieldManager.FieldState.FINISH) {
							m_StartHarvest = true;
							fieldManager.CheckType("HARVEST");
							EL_Singleton<SoundManager>.GetInstance().Play(SoundManager.SE.PatchTap, -1);
						}		
					} else if (treeManager != null) {
						if (treeManager.m_State == TreeManager.TreeState.FINISH) {
							// Tapping a ripe tree cuts only the first visible fruit per tap.
							foreach (exSprite fruit in treeManager.m_Fruits) {
								if (fruit.gameObject.activeSelf) {
									FruitManager fruitMgr = fruit.gameObject.GetComponent<FruitManager>();
									if (fruitMgr != null) {
										fruitMgr.FruitCut();
										treeManager.CheckFruit();
										break;
									}
								}
							}
						}
					} else if (m_HitObj.name == "APIARY") {
						AnimalManager animalManager = m_HitObj.transform.FindChild("GameObject/BEE").GetComponent<AnimalManager>();
						if (animalManager != null) {
							if (animalManager.m_State == AnimalManager.AnimalState.FINISH) {
								animalManager.CheckType("HARVEST");
							}
						}
					}
					hitobj.TapDark();
                }
				
				//fruit
				FruitManager fruitManager = m_HitObj.GetComponent<FruitManager>();
				BalloonAnimationManager baManager = m_HitObj.GetComponent<BalloonAnimationManager>();
				if (fruitManager != null) {
					TreeManager treeManager = fruitManager.transform.parent.GetComponent<TreeManager>();
					if (treeManager != null) {
						if (treeManager.m_State == TreeManager.TreeState.FINISH) {
							m_StartHarvest = true;
							fruitManager.FruitCut();
							treeManager.CheckFruit();
						}
					}
				} else if (baManager != null) {
					// Balloons consume the tap and stop here.
					baManager.TouchBalloon(true);
					return;
				}
			}

			if (m_HitObj != null) {
				// m_HitObjectItem is only parsed when the object name is a known ItemList value.
				// Otherwise it keeps the previous value.
				if (GameController.IsExistItem(m_HitObj.transform.name)) {
					m_HitObjectItem = (ItemList)System.Enum.Parse(typeof(ItemList), m_HitObj.transform.name);
				}
			}
		}
		else if(touchPhase == TouchPhase.Stationary)
		{
			if(!m_MovingModeFlag && m_ObjTouchFlag)
			{
				Ray ray = m_GameCamera.ScreenPointToRay(m_PrevInputPosition);
				RaycastHit[] hits = Physics.RaycastAll(ray);
				if (m_HitObj != null) {

					foreach(RaycastHit hit in hits)
					{
						if (m_HitObj == hit.transform.gameObject) {
							ObjectManager obj = m_HitObj.GetComponent<ObjectManager>();
							if(hit.transform.tag == "GameObject" || hit.transform.tag == "NonColorChangGameObject") {
								if (obj != null && obj.m_MoveObjectFlag && !m_StartHarvest && !m_SelectOrderCat)
								{
									// Lifting needs the press to be held on the same object for
									// more than 0.4 s. The timer resets to zero whenever the
									// player move mode is not active.
									m_Deltatime += Time.deltaTime;
									if (!PlayerController.IsMoveModeActived()) {
										m_Deltatime = 0;
									}
									if (m_Deltatime > 0.4f)
									{
										m_MovingObjInfo = m_HitObj;
										m_MovingModeFlag = true;
										m_MovingObjFlag = true;
										m_OthersTouchFlag = false;
										
										UIController.AllPopUpClose();
										
										// A box collider replaces the mesh collider while the
										// object is carried.
										ColliderChange(obj, true);
										//---
										if (m_HitObj != null) {
											obj.IsLifted();
											obj.m_IsBlink = true;
											Transform focusObj = m_HitObj.transform.FindChild("Focus");
											if (focusObj != null){
												focusObj.gameObject.SetActive(false);
											}

				                            //マップ番号をもとにマップ空間を一時解放しておく
				                            MapController.SetObjectType(obj.m_MapId, m_HitObj.GetComponent<ObjectManager>().EdgeLength(), -1);

				                            m_CanPutFlag = true;
											var sideDiamond = GameController.GetDiamondSide(m_HitObjectItem);
											//arrow
											OpenObjectMoveAssist(m_MovingObjInfo.transform.position, sideDiamond,m_MovingObjInfo, m_PurchaseFlag);
											// The old map id is kept so that ReturnOldPosithin can
											// restore it if the move is cancelled.
											obj.m_OldMapId = obj.m_MapId;
											ObjectManager.m_MovingObject = obj; // 動く物体
										}
										//---
									}
									else 
									{
										// After 0.1 s the object starts its lift feedback, before
										// it is actually picked up at 0.4 s.
										if(m_Deltatime > 0.1f)
										{
											if (obj.m_MoveObjectFlag) {
												obj.m_StartLifting = true;
											}
										}
									}
								}
							}
						}
					}
				}
			}
		} else if(touchPhase == TouchPhase.Moved) {
			m_SlideTouchNowPos = m_TouchAssistCamera.ScreenToWorldPoint(vector);
			
			if (!m_MovingModeFlag) {
				Ray ray = m_GameCamera.ScreenPointToRay(vector);
				RaycastHit[] hits = Physics.RaycastAll(ray);			
				
				
				foreach(RaycastHit hit in hits)
				{
					if(m_HitObj == hit.transform.gameObject) {
						ObjectManager obj = null;
						if (m_HitObj != null) {
							obj = m_HitObj.GetComponent<ObjectManager>();
						}
						if (hit.transform.tag == "GameObject" || hit.transform.tag == "NonColorChangGameObject") {

							if (obj != null && obj.m_MoveObjectFlag && !m_StartHarvest && !m_SelectOrderCat)
							{
								m_Deltatime += Time.deltaTime;
								//キャラクタ動作中はタッチ移動不可(カメラの全体移動対策)
								if (!PlayerController.IsMoveModeActived()) {
									m_Deltatime = 0;
								}
								// The same lift sequence as in the Stationary branch, so the
								// pickup works while the finger drifts slightly on the object.
								if (m_Deltatime > 0.4f) {
									m_MovingObjInfo = m_HitObj;
									m_MovingModeFlag = true;
									m_MovingObjFlag = true;
									m_OthersTouchFlag = false;

									UIController.AllPopUpClose();

									ColliderChange(obj, true);
									//---
									if (m_HitObj != null) {
										obj.IsLifted();
										obj.m_IsBlink = true;
										Transform focusObj = m_HitObj.transform.FindChild("Focus");
										if (focusObj != null){
											focusObj.gameObject.SetActive(false);
										}

										//マップ番号をもとにマップ空間を一時解放しておく
										MapController.SetObjectType(obj.m_MapId, m_HitObj.GetComponent<ObjectManager>().EdgeLength(), -1);

										m_CanPutFlag = true;
										var sideDiamond = GameController.GetDiamondSide(m_HitObjectItem);
										OpenObjectMoveAssist(m_MovingObjInfo.transform.position, sideDiamond,m_MovingObjInfo, m_PurchaseFlag);
										obj.m_OldMapId = obj.m_MapId;
										ObjectManager.m_MovingObject = obj; // 動く物体
									}
									//---
								}
							}
						}
					} else if (m_StartHarvest) { 
						FieldManager fieldManager = hit.transform.GetComponent<FieldManager>();
						FruitManager fruitManager = hit.transform.GetComponent<FruitManager>();
						if (fieldManager != null) {
							if (fieldManager.m_State == FieldManager.FieldState.FINISH) {
								fieldManager.CheckType("HARVEST");
								EL_Singleton<SoundManager>.GetInstance().Play(SoundManager.SE.PatchTap, -1);
							}		
						} else if (fruitManager != null) {

							TreeManager treeManager = fruitManager.transform.parent.GetComponent<TreeManager>();
							if (treeManager != null) {
								if (treeManager.m_State == TreeManager.TreeState.FINISH) {
									m_StartHarvest = true;
									fruitManager.FruitCut();
									treeManager.CheckFruit();
								}
							}
						}
					}
				}
			}

			//横にスライドしたかどうか(初期値は[Val = 0.3f])
			if (Vector2.Distance(m_SlideTouchBeganPos, m_SlideTouchNowPos) > 0.3f && !m_StartHarvest && !m_SelectOrderCat)
			{
				if (!m_MovingModeFlag) {
					if (m_HitObj != null && m_ObjTouchFlag) {
						ObjectManager obj = m_HitObj.GetComponent<ObjectManager>();
						if (obj != null) {
							obj.m_StartLifting = false;
							obj.TapWhite();
							obj.SetDefaultScale();
						}
					}
					m_ObjTouchFlag = false;
					m_AreaTapMoveFlag = true;
					m_Deltatime = 0;
				} else {
					m_OthersTouchFlag = false;
				}
			}
			
			if (m_MovingModeFlag && m_MovingObjFlag && !m_StartHarvest && !m_SelectOrderCat)
			{
				// Snaps the carried object to the nearest usable grid cell. CheckNearPoint also
				// sets id.
				Vector3 snapPos = CheckNearPoint(m_GameCamera.ScreenToWorldPoint(vector));
				
				//マップの広さは4x4 = 16が広さで、配置は4方向にあるから X 4もある(64)
				//アイテムの広さは 1x1 = 1

				//オーナーObjManagerを取得して、disinationを当てる
                ObjectManager objManager =  m_HitObj.GetComponent<ObjectManager>();

				if (objManager != null)
				{
                    // m_SideDiamond is the footprint area in cells (1, 4, 9 or 16). It maps to an
                    // edge length of 1 to 4 for IsSpaced.
                    int sideDiamond = m_HitObj.GetComponent<ObjectManager>().m_SideDiamond;

					//1D
					if (sideDiamond == 1)
					{
						// The object is drawn 1 unit below the cell point. Its z follows y so that
						// lower objects sort in front.
						m_HitObj.transform.position = new Vector3(snapPos.x, snapPos.y - 1f, snapPos.y + m_GameObj.transform.position.z - 5f);
						MoveObjectMoveAssist(m_HitObj.transform.position);
						objManager.m_MapId = id;

						// Red blinking and m_CanPutFlag = false mark cells that are occupied.
						// MovingModeEnd reads the flag.
						if (!MapController.IsSpaced(id, 1)) {
							objManager.TapRed();
							objManager.m_BlinkColorFlag = true;
							m_CanPutFlag = false;
						} else {
							objManager.TapWhite();
							objManager.m_BlinkColorFlag = false;
							m_CanPutFlag = true;
						}
					}
					//2D
					else if (sideDiamond == 4)
					{
						m_HitObj.transform.position = new Vector3(snapPos.x, snapPos.y - 1f, snapPos.y + m_GameObj.transform.position.z - 5f);
						MoveObjectMoveAssist(m_HitObj.transform.position);
						//マップに対して置かれた
						objManager.m_MapId = id;

						if (!MapController.IsSpaced(id, 2)) {
							objManager.TapRed();
							objManager.m_BlinkColorFlag = true;
							m_CanPutFlag = false;
						} else {
							objManager.TapWhite();
							objManager.m_BlinkColorFlag = false;
							m_CanPutFlag = true;
						}
					}
					//3D
					else if (sideDiamond == 9)
					{
						m_HitObj.transform.position = new Vector3(snapPos.x, snapPos.y - 1f, snapPos.y + m_GameObj.transform.position.z - 5f);
						MoveObjectMoveAssist(m_HitObj.transform.position);
						objManager.m_MapId = id;

						if (!MapController.IsSpaced(id, 3)) {
							objManager.TapRed();
							objManager.m_BlinkColorFlag = true;
							m_CanPutFlag = false;
						} else {
							objManager.TapWhite();
							objManager.m_BlinkColorFlag = false;
							m_CanPutFlag = true;
						}
					}
                    //4D
					else if (sideDiamond == 16)
					{
						m_HitObj.transform.position = new Vector3(snapPos.x, snapPos.y - 1f, snapPos.y + m_GameObj.transform.position.z - 5f);
						MoveObjectMoveAssist(m_HitObj.transform.position);
						objManager.m_MapId = id;

						if (!MapController.IsSpaced(id, 4)) {
							objManager.TapRed();
							objManager.m_BlinkColorFlag = true;
							m_CanPutFlag = false;
						} else {
							objManager.TapWhite();
							objManager.m_BlinkColorFlag = false;
							m_CanPutFlag = true;
						}
					}
				}
			}
		} else if (touchPhase == TouchPhase.Ended || m_MoveGameObjectBeganFlag) {
			m_MoveGameObjectBeganFlag = false;
			bool endedBeginFlag = true;
			// Release on an object without lifting it counts as a tap and opens the popup or
			// action for that object type.
			if (m_ObjTouchFlag && !m_MovingModeFlag && m_HitObj != null) {
				Vector3 posi = m_GameCamera.WorldToScreenPoint(m_HitObj.transform.position);
				Vector3 calcPosi = m_UICamera.ScreenToWorldPoint(posi);
				
				UIController.AllPopUpClose();
				//カメラの場所を移す
				if (!m_StartHarvest) {
					GameController.SetCameraMove(m_HitObj.transform.position, m_HitObj.transform);
				}

				FieldManager fieldmanager = m_HitObj.GetComponent<FieldManager>();
				if (fieldmanager != null && !m_StartHarvest) {
					if (fieldmanager.m_State == FieldManager.FieldState.NONE) {
						//アイテム選択画面をポップアップ
						Vector3 pos = m_GameCamera.WorldToScreenPoint(m_HitObj.transform.position + new Vector3(0,1f, 0) + GameController.m_DiffCameraPosition);
						UIController.HarvestPopUpOpen(pos);
					} else {
						// The meter's vertical offset scales inversely with zoom. For example, at
						// size 10 it is 50 * (20 / 10) = 100 UI units above the object.
						Vector3 pos = new Vector3(calcPosi.x, calcPosi.y + 50f * (20f / m_GameCamera.orthographicSize),-50f);
						UIController.GrowMeterActiveOn(fieldmanager, pos);
					}
					
					EL_Singleton<SoundManager>.GetInstance().Play(SoundManager.SE.PatchTap, -1);
					TutorialController.OnTapField(fieldmanager);
				}

				if (m_HitObj != null && !m_StartHarvest && !m_SelectOrderCat) {
					Transform obj = m_HitObj.transform.FindChild("Focus");
					if (obj != null){
						obj.gameObject.SetActive(true);
                        //タッチしたオブジェクトが前回と違った場合、前回タッチしたオブジェクトの
                        //ライトを消しておく。
                        if (m_OldHitObj != null && m_HitObj != m_OldHitObj) {
							Transform oldObj = m_OldHitObj.transform.FindChild("Focus");
							if (oldObj != null) {
								oldObj.gameObject.SetActive(false);
							}
						}
					}
				}
								
				//Facility
				ProcessingFacilityManager fm = m_HitObj.GetComponent<ProcessingFacilityManager>();
				if (fm != null) {
					if (fm.CheckBuildingFlag()) {
						// The offset shrinks as the view zooms out. For example, at size 10 it is
						// (-70 + 215) / 2 = 72.5; at size 15 it is 55.
						Vector3 pos = new Vector3(calcPosi.x, calcPosi.y + (-7 * m_GameCamera.orthographicSize + 215f) / 2f,-50f);
						UIController.GrowMeterActiveOn(fm, pos);
					} else if (fm.CheckBuildingCompletionFlag()) {
						fm.CheckCompletion();
					} else if (fm.GetCompletionItemCount() == 0) {
						//UI表示
						fm.SetFacilityUI();
					} else {
						fm.GetCompletionItem();
					}
					EL_Singleton<SoundManager>.GetInstance().Play(SoundManager.SE.CommonTap, -1);
				}
				
				//Domestic Animal
				DomesticAnimalManager dam = m_HitObj.GetComponent<DomesticAnimalManager>();
				if (dam != null) {
					Vector3 pos = Vector3.zero;
					switch (dam.m_AnimalType) {
						case DomesticAnimalManager.AnimalType.CHICKEN:
							pos = dam.transform.localPosition + new Vector3(0, 6, 0);
							break;
						case DomesticAnimalManager.AnimalType.BEE:
							pos = dam.transform.localPosition + new Vector3(0, 6, 0);
							break;
						case DomesticAnimalManager.AnimalType.COW:
							pos = dam.transform.localPosition + new Vector3(0, 8, 0);
							break;
						case DomesticAnimalManager.AnimalType.PIG:
							pos = dam.transform.localPosition + new Vector3(0, 8, 0);
							break;
					}
					var damId = dam.m_DomesticAnimalId;
					if (dam.GetCompletionItemCount() == 0) {
						// Feeding popup opens when any active animal is idle (NONE). Otherwise the
						// meter of the last waiting animal is shown.
						int empltyCount = 0;
						AnimalManager onlyOne = null;
						foreach (Transform item in dam.m_AnimalsObject.transform) {
							AnimalManager tmpAni = item.GetComponent<AnimalManager>();
							if (tmpAni != null && tmpAni.gameObject.activeSelf) {
								if (tmpAni.m_State == AnimalManager.AnimalState.NONE) {
									empltyCount++;
								} else if (tmpAni.m_State == AnimalManager.AnimalState.WAIT) {
									onlyOne = tmpAni;
								}
							}
						}
						if (empltyCount > 0) {
							pos = m_GameCamera.WorldToScreenPoint(pos + GameController.m_DiffCameraPosition);
							UIController.AnimalPopUpOpen(pos, true, damId, m_HitObj);
							dam.PopUpOpen();
						} else {
							pos = new Vector3(calcPosi.x, calcPosi.y + (-7 * m_GameCamera.orthographicSize + 215f) / 2f, -50f);
							if (onlyOne != null) {
								UIController.GrowMeterActiveOn(onlyOne, pos, onlyOne.m_State.ToString());
							}
						}
					} else if (dam.GetCompletionItemCount() > 0) {
						dam.GetCompletionItem();
					}
					EL_Singleton<SoundManager>.GetInstance().Play(SoundManager.SE.CommonTap, -1);
				}
				
				//Animal
				AnimalManager am = m_HitObj.GetComponent<AnimalManager>();

				if (am != null && !m_StartHarvest) {
					dam = am.m_Parent.GetComponent<DomesticAnimalManager>();
					if (dam != null) {
						Vector3 pos2 = Vector3.zero;
						switch (dam.m_AnimalType) {
							case DomesticAnimalManager.AnimalType.CHICKEN:
								pos2 = dam.transform.localPosition + new Vector3(0, 6, 0);
								break;
							case DomesticAnimalManager.AnimalType.BEE:
								pos2 = dam.transform.localPosition + new Vector3(0, 6, 0);
								break;
							case DomesticAnimalManager.AnimalType.COW:
								pos2 = dam.transform.localPosition + new Vector3(0, 8, 0);
								break;
							case DomesticAnimalManager.AnimalType.PIG:
								pos2 = dam.transform.localPosition + new Vector3(0, 8, 0);
								break;
						}
						int damId = dam.m_DomesticAnimalId;
						if (dam.GetCompletionItemCount() == 0) {
							if(am.m_State == AnimalManager.AnimalState.NONE || // empty
							   am.m_State == AnimalManager.AnimalState.FINISH) {
								pos2 = m_GameCamera.WorldToScreenPoint(pos2 + GameController.m_DiffCameraPosition);
								UIController.AnimalPopUpOpen(pos2, true, damId, m_HitObj);
								dam.PopUpOpen();
							} else {
								Vector3 pos = new Vector3(calcPosi.x, calcPosi.y + (-7 * m_GameCamera.orthographicSize + 215f) / 2f, -50f);
								UIController.GrowMeterActiveOn(am, pos, am.m_State.ToString());
							}
							switch (am.name) {
								case "CHICKEN":
									EL_Singleton<SoundManager>.GetInstance().Play(SoundManager.SE.Chicken, -1);
									break;
								case "BEE":
									EL_Singleton<SoundManager>.GetInstance().Play(SoundManager.SE.Bee, -1);
									break;
								case "COW":
									EL_Singleton<SoundManager>.GetInstance().Play(SoundManager.SE.Cow, -1);
									break;
								case "PIG":
									EL_Singleton<SoundManager>.GetInstance().Play(SoundManager.SE.Pig, -1);
									break;
							}
						} else if (dam.GetCompletionItemCount() > 0) {
							dam.GetCompletionItem();
						}
					}
				}
				
				//Tree
				TreeManager tm = m_HitObj.GetComponent<TreeManager>();
				if (tm != null) {
					if (tm.m_State == TreeManager.TreeState.NONE) {
						//種ゾーン
						Vector3 pos = m_HitObj.transform.localPosition + new Vector3(0, 2, 0);
						pos = m_GameCamera.WorldToScreenPoint(pos + GameController.m_DiffCameraPosition);
						UIController.TreePopUpOpen(pos);
					} else if (tm.m_State != TreeManager.TreeState.FINISH && tm.m_State != TreeManager.TreeState.NONE &&
						tm.m_State != TreeManager.TreeState.WAIT && tm.m_State != TreeManager.TreeState.DIE) {
							Vector3 pos = new Vector3(calcPosi.x, calcPosi.y + (-7 * m_GameCamera.orthographicSize + 215f) / 2f, -50f);
							UIController.GrowMeterActiveOn(tm, pos);
					} else if (tm.m_State == TreeManager.TreeState.WAIT) {
						//水ゾーン
						Vector3 pos = m_HitObj.transform.localPosition + new Vector3(0, 3, 0);
						pos = m_GameCamera.WorldToScreenPoint(pos + GameController.m_DiffCameraPosition);
						UIController.TreePopUpOpen(pos);
					} else if (tm.m_State == TreeManager.TreeState.DIE) {
						//斧位格ゾーン
						Vector3 pos = m_HitObj.transform.localPosition + new Vector3(0, 3, 0);
						pos = m_GameCamera.WorldToScreenPoint(pos + GameController.m_DiffCameraPosition);
						UIController.AXPopUpOpen(pos);
					}
					EL_Singleton<SoundManager>.GetInstance().Play(SoundManager.SE.Seeding, -1);
				}
				
				//Tree Fruit
				FruitManager fm2 = m_HitObj.GetComponent<FruitManager>();
				if (fm2 != null) {
					TreeManager tm2 = fm2.transform.parent.GetComponent<TreeManager>();
					exSprite fmSprite = fm2.transform.GetComponent<exSprite>();
					if (tm2 != null) {
						// A tap on a fruit is redirected to its tree, so later drops and focus use
						// the tree.
						m_HitObj = tm2.gameObject;
						Vector3 fPos = m_GameCamera.WorldToScreenPoint(tm2.transform.position);
						Vector3 fCalc = m_UICamera.ScreenToWorldPoint(fPos);
						Vector3 fPos2 = new Vector3(fCalc.x - 100, fCalc.y - 20, -50);
						
						if (tm2.m_State == TreeManager.TreeState.NONE) {
							//種ゾーン
						} else if (tm2.m_State != TreeManager.TreeState.FINISH && tm2.m_State != TreeManager.TreeState.NONE &&
							tm2.m_State != TreeManager.TreeState.WAIT && tm2.m_State != TreeManager.TreeState.DIE) {
								UIController.GrowMeterActiveOn(tm2, fPos2);
						} else if (tm2.m_State == TreeManager.TreeState.WAIT) {
							//水ゾーン
							Vector3 pos = m_GameCamera.WorldToScreenPoint(tm2.transform.position + new Vector3(0, 5, 0) + GameController.m_DiffCameraPosition);
							UIController.TreePopUpOpen(pos);
							if (fmSprite != null) {
								fmSprite.color = Color.white;
							}
						} else if (tm2.m_State == TreeManager.TreeState.DIE) {
							//斧位格ゾーン
							Vector3 pos = m_GameCamera.WorldToScreenPoint(tm2.transform.position + new Vector3(0, 5, 0) + GameController.m_DiffCameraPosition);
							UIController.AXPopUpOpen(pos);
							if (fmSprite != null) {
								fmSprite.color = Color.white;
							}
						}
					}
					EL_Singleton<SoundManager>.GetInstance().Play(SoundManager.SE.Seeding, -1);
				}

				//Rock
				RockManager rm = m_HitObj.GetComponent<RockManager>();
				if (rm != null) {
					if (!rm.m_IsBroken) {
						EL_Singleton<SoundManager>.GetInstance().Play(SoundManager.SE.Rock, -1);
						Vector3 pos = m_GameCamera.WorldToScreenPoint(m_HitObj.transform.position + new Vector3(0, 1, 0) + GameController.m_DiffCameraPosition);
						UIController.PickaxPopUpOpen(pos);
					}
				}

				//Tree
				if (m_HitObj.name == "TREE1" || m_HitObj.name == "TREE2" || m_HitObj.name == "TREE3") {
					EL_Singleton<SoundManager>.GetInstance().Play(SoundManager.SE.Seeding, -1);
					Vector3 pos = m_HitObj.transform.localPosition + new Vector3(0, 7, 0);
					pos = m_GameCamera.WorldToScreenPoint(pos + GameController.m_DiffCameraPosition);
					UIController.AXPopUpOpen(pos);
				}
				
				//field extention
				ExtendFieldManager efm = m_HitObj.GetComponent<ExtendFieldManager>();
				if (m_HitObj.name == "BushCollider") {
					// A bush is resolved to the signboard whose next extension id matches the bush
					// list name. If none matches, an existing caution is replaced with a new one.
					foreach (ExtendFieldManager tmpEfm in MapController.sInstance.m_KanbanList) {
						if (m_HitObj.transform.parent.name == "BushList" + tmpEfm.GetNextExtendId()) {
							efm = tmpEfm;
							m_HitObj = efm.gameObject;
							break;
						}
					}
					if (efm == null) {
						foreach (Transform bush in GameController.sInstance.m_BushBox.transform) {
							Transform caution = bush.FindChild("BushCollider/" + m_FieldCautionText.name + "(Clone)");
							if (caution != null) {
								Destroy(caution.gameObject);
							}
						}
						CreateFieldCaution(m_HitObj.transform, GameString.GetString("FIELDCAUTION2", false, true), Color.black, -1, m_GameCamera.ScreenToWorldPoint(vector));
					}
					EL_Singleton<SoundManager>.GetInstance().Play(SoundManager.SE.CommonTap, -1);
				}
				if (efm != null) {
					TutorialController.OnTapExtendField(efm);
					// Checks run in order: level lock first, then the bridge limit for signboards
					// 2 and 3, then item extension, then the progress meter.
					if (PlayerController.GetLevel() < efm.GetUnlockLevel()) {
						CreateFieldCaution(efm.transform, string.Format(GameString.GetString("FIELDCAUTION0", false, true), efm.GetUnlockLevel().ToString()), Color.black, 1, m_GameCamera.ScreenToWorldPoint(vector));
					} else if ((efm.m_SignboardId == 2 || efm.m_SignboardId == 3) && !efm.IsOpenedBridge()) {
						//AddLevel / 拡張限界
						CreateFieldCaution(efm.transform, string.Format(GameString.GetString("FIELDCAUTION2", false, true), efm.GetExtendLimit().ToString()), Color.black, -1, m_GameCamera.ScreenToWorldPoint(vector));
					} else if (!efm.m_ExtendFlag) {
						//Itemで拡張
						efm.SetExtendParam();
					} else {
						//カットする
						Vector3 pos = m_UICamera.ScreenToWorldPoint(vector);
						Vector3 pos2 = new Vector3(pos.x - 100, pos.y - 20, -50);
						UIController.GrowMeterActiveOn(efm, pos2);
					}
					EL_Singleton<SoundManager>.GetInstance().Play(SoundManager.SE.CommonTap, -1);
				}
				if (m_HitObj.name == "Bg_Wavegradetion")
				{
					CreateRipple(m_HitObj.transform, m_GameCamera.ScreenToWorldPoint(vector));
					EL_Singleton<SoundManager>.GetInstance().Play(SoundManager.SE.Ripple, -1);
				}
				//---
				FieldCautionSpawner fieldCautionSpawner = m_HitObj.GetComponent<FieldCautionSpawner>();
				if (fieldCautionSpawner != null) {
					// These objects manage their own caution text. Clearing endedBeginFlag keeps
					// the sprite colour reset below from running.
					endedBeginFlag = false;
					fieldCautionSpawner.CreateFieldCaution(fieldCautionSpawner.transform, GameString.GetString("FIELDCAUTION2", false, true), Color.black, -1);
				}
				//---
				if (m_HitObj.transform.tag == "OrderChara") {
					endedBeginFlag = false;
					OrderShopCatManager orderShopCatManager = m_HitObj.transform.GetComponent<OrderShopCatManager>();
					if (orderShopCatManager != null && ShopLineManager.sInstance.m_VisitCatList.Contains(orderShopCatManager.gameObject)) {
						TutorialController.OnTapOrderChara();
						UIController.OpenShopOrderDialog(orderShopCatManager);
						// Voice clips are chosen by offsetting the SE enum by m_VoiceId.
						EL_Singleton<SoundManager>.GetInstance().Play(SoundManager.SE.CatVoice1 + orderShopCatManager.m_VoiceId, -1);
					}
				}
				QuizWindow.CheckTap(m_HitObj);
				//タップオブジェクトのイベント
				if (m_ObjButtonTouchFlag) {
					m_ObjButtonTouchFlag = false;
					ButtonCheck(m_HitObj, "EndedObj");
				}
				ObjectManager objectManager = m_HitObj.GetComponent<ObjectManager>();
				exSprite exSp = m_HitObj.transform.GetComponent<exSprite>();
				if (objectManager != null && m_ObjTouchFlag) {
					if (!objectManager.m_StartLifting) {
						if (GameController.sInstance.m_ItemList.Param[objectManager.m_ObjectType].ShopType == ShopType.DECORATION) {
							EL_Singleton<SoundManager>.GetInstance().Play(SoundManager.SE.CommonTap, -1);
						}
					}
					objectManager.m_BlinkColorFlag = false;
					objectManager.m_StartLifting = false;
					objectManager.RemoveBlink();
					objectManager.SetDefaultScale();
					_TapDecoparts(objectManager);
				} else if (exSp != null && endedBeginFlag) {
					exSp.color = Color.white;
				}
			}
			
			// Placement mode ends on release unless the decide button is handling it.
			if (!m_PushDisideButtonFlag) {
				MovingModeEnd();
			}
            m_ObjTouchFlag = false;
			m_Deltatime = 0;
			//---
			if (!m_AreaTapMoveFlag && m_AreaFlag && m_AreaObject != null) {
				m_AreaFlag = false;
				m_AreaObject = null;
			}
		}
	}

	/// <summary>
	/// Handles pressing and dragging of UI icons, along with UI buttons, scrollers and shutters.
	/// Ended also runs when m_MoveUIObjectBeganFlag is still set, so a touch that never reports
	/// Stationary or Moved still cleans up.
	/// </summary>
	public void CheckMoveUIObj() {
		Vector3 vector = Vector3.zero;
		TouchPhase touchPhase = TouchPhase.Canceled;
		if (Input.touchCount > 0) {
			Touch touch = Input.GetTouch(0);
	        vector = touch.position;
	        touchPhase = Input.GetTouch(0).phase;
		} else {
			// Android / iOS unified processing. iOSの場合はマウスではなくタッチの処理
			if (Input.GetMouseButtonDown(0)) {
				// Mouse.
				touchPhase = TouchPhase.Began;
				m_PrevInputPosition = Input.mousePosition;
			// タッチすると処理が遅くなる関係でタッチが連続で呼ばれない ので、アイテム移動時にフリーズしてしまう対策
			// 最後にあるラスコ等のボタンは一定時間押してると反応してしまうので除外
			} else if (m_PrevInputPosition == Input.mousePosition && (Input.GetMouseButton(0))) {
				// Moving
				touchPhase = TouchPhase.Stationary;
				vector = Input.mousePosition;
			} else if (m_PrevInputPosition != Input.mousePosition && (Input.GetMouseButton(0))) {
				// Moving
				touchPhase = TouchPhase.Moved;
				vector = Input.mousePosition;
			} else if(Input.GetMouseButtonUp(0)) {
				touchPhase = TouchPhase.Ended;
			}
		}
		
		if (touchPhase == TouchPhase.Began) {
			m_MoveUIObjectBeganFlag = true;

			m_TouchMoveCount = 0;
			m_Reverb_X = 0;
			m_Reverb_Y = 0;
			m_TouchingFlag = true;
			CapsulePos1 = Vector3.zero;
			
			GameController.TouchCameraMoveReset();

			if (Input.touchCount > 0) {
				m_PrevInputPosition = vector;
			}
			m_MoveUITouchBeganPos = m_UICamera.ScreenToWorldPoint(m_PrevInputPosition);
			
			Ray ray = m_UICamera.ScreenPointToRay(m_PrevInputPosition);
			RaycastHit hit;
			if (Physics.Raycast(ray, out hit)) {
				//一番時の破図型に当たっているオブジェクトを選択している
				if (hit.transform.tag == "UIObject") {
					m_MoveUIFlag = true;
					
					m_HitUI = hit.transform.gameObject; 
					exSprite sp = m_HitUI.GetComponent<exSprite>();
					// The dragged icon's item id is its atlas index minus the index of "Item000".
					int atlasIndex = sp.atlas.GetIndexByName("Item000");
                    m_FacilityIndex = sp.index - atlasIndex;
					
		            m_MoveUIBeganPos = m_HitUI.transform.localPosition;
		            //UI移動アニメの追加
					m_HitUI.animation.Play("SelectObjectAnimation");
					switch (hit.transform.name) {
						case "PICKAX":
							EL_Singleton<SoundManager>.GetInstance().Play(SoundManager.SE.SickleTap, -1);
							break;
						case "BASKET":
							EL_Singleton<SoundManager>.GetInstance().Play(SoundManager.SE.DrumTap, -1);
							break;
						default:
							EL_Singleton<SoundManager>.GetInstance().Play(SoundManager.SE.PopUpTap, -1);
							break;
					}
					TutorialController.OnTapPopupItem(hit.transform.name);
				} else if (hit.transform.tag == "UI" || hit.transform.tag == "Scroller"|| hit.transform.tag == "ShutterItem") {
					m_UITouchFlag = true;

					//---
					ShutterParentManager shutterMgr = hit.transform.parent.GetComponent<ShutterParentManager>();
					if (shutterMgr != null) {
						shutterMgr.m_ShutterState = ShutterParentManager.ShutterState.OPEN;
					}
					//---
				} else if (hit.transform.tag == "Button") {
					m_UITouchFlag = true;
					ButtonCheck(hit.transform.gameObject, "Began");
					m_OldHitUI = hit.transform.gameObject;
				}
				
			}
			
		}
		else if(touchPhase == TouchPhase.Stationary)
		{
			m_MoveUITouchNowPos =  m_UICamera.ScreenToWorldPoint(vector);
			Vector3 pos = m_MoveUITouchNowPos - m_MoveUITouchBeganPos;
			
			float x = pos.x + m_MoveUIBeganPos.x;
			// The icon is drawn 30 UI units above the finger so it stays visible.
			float y = pos.y + m_MoveUIBeganPos.y + 30;
			
			if(m_HitUI != null) {
				m_HitUI.transform.localPosition = new Vector3(x,y,m_MoveUIBeganPos.z);
			}
		} else if(touchPhase == TouchPhase.Moved)//ボタン外のボタンに指を動かす動作、stayした瞬間カーソルを前のボタンから外す
		{
			m_MoveUITouchNowPos =  m_UICamera.ScreenToWorldPoint(vector);
			Vector3 pos = m_MoveUITouchNowPos - m_MoveUITouchBeganPos;
			
			float x = pos.x + m_MoveUIBeganPos.x;
			float y = pos.y + m_MoveUIBeganPos.y + 30;
			
			if(m_HitUI != null) {
				m_HitUI.transform.localPosition = new Vector3(x,y,m_MoveUIBeganPos.z);
			}
			
			// Sliding off a pressed button releases it once, through the "Moved" event.
			if(m_OldHitUI)
			{
				Ray ray = m_UICamera.ScreenPointToRay(vector);
				RaycastHit hit;
				if (Physics.Raycast(ray, out hit)) {
					if(m_OldHitUI != hit.transform.gameObject)
					{
						ButtonCheck(m_OldHitUI, "Moved");
						m_OldHitUI = null;
					}
				} else {
					ButtonCheck(m_OldHitUI, "Moved");
					m_OldHitUI = null;
				}
			}
			m_IsMoved = true;
		}
		else if(touchPhase == TouchPhase.Ended || m_MoveUIObjectBeganFlag)//画面をタッチを終了
		{
			m_MoveUIObjectBeganFlag = false;
						
			//UIが移動しアイテムボタン上に移動したときは他のボタン以外UIの初期値に戻る
			if(m_MoveUIFlag && m_HitUI != null) {
				if(m_HitObj != null) {
					//fieldか果物の畑ならtrue
					FieldManager fieldmanager = m_HitObj.transform.GetComponent<FieldManager>();
					//Treeならture
					TreeManager tm = m_HitObj.transform.GetComponent<TreeManager>();
					ObstacleTreeManager ob = m_HitObj.transform.GetComponent<ObstacleTreeManager>();
					
					//ここでそのオブジェクトに対してのアクションを
					RockManager rockManager = m_HitObj.transform.GetComponent<RockManager>();
					DomesticAnimalManager dam = m_HitObj.GetComponent<DomesticAnimalManager>();
					AnimalManager am = m_HitObj.GetComponent<AnimalManager>();
					if (fieldmanager != null) {
						if (fieldmanager.m_State == FieldManager.FieldState.NONE) {
							// The icon name must parse as an ItemList value. Enum.Parse throws on
							// any other name.
							ItemList item = (ItemList)System.Enum.Parse(typeof(ItemList), m_HitUI.transform.name); 
							// If a worker is already doing this item, planting needs no extra free
							// worker.
							m_AlreadyFarmingFlag = CatController.IsAlreadyWorking(item);
							Transform focus = m_HitObj.transform.FindChild("Focus");
							if (focus != null) {
								focus.gameObject.SetActive(false);
							}
							//アイテムが足りない
							if (PlayerController.GetItemCount(item) < 1) {
								Dictionary<string, int> lostItem = new Dictionary<string, int>();
								lostItem.Add("ItemId", (int)item);
								UIController.OpenCautionDialog(CautionDialog.CautionType.EMPTY_CROPS, lostItem);
							} else if (PlayerController.GetFreeCatCount() < 1 && !m_AlreadyFarmingFlag) {
								if (PlayerController.CheckShopLineItem(ItemList.NYANKO) && UIController.GetDialog<ShopDialog>().NyankoCount() > PlayerController.GetAllCatCount()) {
									UIController.OpenCautionDialog(CautionDialog.CautionType.EMPTY_CATS_BUY, null);
								} else {
									UIController.OpenCautionDialog(CautionDialog.CautionType.EMPTY_CATS_WAIT, null);
								}
							} else {
								//Catを送る処理
								GoCat(m_HitObj.transform.name);
							
								//アイテム要求処理
								fieldmanager.CheckType(m_HitUI.transform.name);
								CreateUseItems(m_HitObj.transform, item);
							}
							UIController.HarvestPopUpClose();
							m_HitUI.transform.localPosition = m_MoveUIBeganPos;
							m_HitUI.animation.Play("ReleaseObjectAnimation");
						} else if (fieldmanager.m_State != FieldManager.FieldState.NONE) {
							Transform focus = m_HitObj.transform.FindChild("Focus");
							if (focus != null) {
								focus.gameObject.SetActive(false);
							}
							m_HitUI.transform.localPosition = m_MoveUIBeganPos;
							m_HitUI.animation.Play("ReleaseObjectAnimation");
							UIController.HarvestPopUpClose();
						}
					//Treeの場合
					} else if (tm != null || ob != null) {
						// m_CutTreeFlag allows only one axe action per drag. It is cleared on
						// release.
						if (m_HitUI.transform.name == "AX" && !m_FruitTouchFlag && !m_CutTreeFlag) {
							m_CutTreeFlag = true;
							m_HitUI.transform.localPosition = m_MoveUIBeganPos;
							MeshCollider col = ob != null ? ob.GetComponent<MeshCollider>() : null;
							m_HitUI.animation.Play("ReleaseObjectAnimation");
							if (PlayerController.GetItemCount(ItemList.AX) > 0 && PlayerController.GetFreeCatCount() > 0) {
								if (ob == null) {
									if(tm.m_State == TreeManager.TreeState.DIE) {
										tm.m_State = TreeManager.TreeState.NONE;

										MeshCollider meshCollider = tm.GetComponent<MeshCollider>();
										if (meshCollider != null) {
											meshCollider.enabled = false;
											exCollisionHelper chelper = tm.GetComponent<exCollisionHelper>();
											if (chelper != null) {
												chelper.autoResizeCollision = false;
											}
										}
										
										GoCat("TREEDESTROY");
										CreateUseItems(tm.transform, ItemList.AX);
										PlayerController.AddItemCount(ItemList.AX, -1);
										m_HitUI.animation.Play("ReleaseObjectAnimation");
										m_HitUI.transform.localPosition = m_MoveUIBeganPos;
										UIController.AXPopUpClose();
									}
								} else if (ob != null) {
									// Disabling the obstacle's collider marks it as taken, so the
									// same obstacle cannot be chopped twice.
									if (col != null && col.enabled) {
										col.enabled = false;
										exCollisionHelper chelper = ob.GetComponent<exCollisionHelper>();
										if (chelper != null) {
											chelper.autoResizeCollision = false;
										}
										CreateUseItems(ob.transform, ItemList.AX);
										PlayerController.AddItemCount(ItemList.AX, -1);
										GoCat("TREEDESTROY");
										//---
										m_HitUI.animation.Play("ReleaseObjectAnimation");
										m_HitUI.transform.localPosition = m_MoveUIBeganPos;
										UIController.AXPopUpClose();
									}
								}
							} else if (PlayerController.GetItemCount(ItemList.AX) < 1) {
								Dictionary<string, int> dic = new Dictionary<string, int>();
								dic.Add("ItemId", (int)ItemList.AX);
								UIController.OpenCautionDialog(CautionDialog.CautionType.SHORTAGE_TOOL, dic);
								m_UITouchFlag = false;
								// Input stays disabled while the caution dialog is up. Something
								// outside this method has to turn m_TouchableFlag back on.
								m_TouchableFlag = false;
								m_MoveUIFlag = false;
								m_HitUI.animation.Play("ReleaseObjectAnimation");
								m_HitUI.transform.localPosition = m_MoveUIBeganPos;
								UIController.AXPopUpClose();
							} else if (PlayerController.GetFreeCatCount() < 1) {
								if (PlayerController.CheckShopLineItem(ItemList.NYANKO) && UIController.GetDialog<ShopDialog>().NyankoCount() > PlayerController.GetAllCatCount()) {
									UIController.OpenCautionDialog(CautionDialog.CautionType.EMPTY_CATS_BUY, null);
								} else {
									UIController.OpenCautionDialog(CautionDialog.CautionType.EMPTY_CATS_WAIT, null);
								}
								m_HitUI.transform.localPosition = m_MoveUIBeganPos;
								m_HitUI.animation.Play("ReleaseObjectAnimation");
								m_UITouchFlag = false;
								m_TouchableFlag = false;
								m_MoveUIFlag = false;
								UIController.AXPopUpClose();
								if (m_HitUI != null) {
									m_HitUI = null;
								}
							    if (!Property.release) {
							        Debug.Log("Free cat is not enough!!");
						        }
							}
						}
						//水やり
						else if (m_HitUI.transform.name == "WateringCan") {
							if (PlayerController.GetFreeCatCount() > 0 || CatController.IsAlreadyWorking((ItemList)tm.m_GrowItem)) {
								if (tm.m_State == TreeManager.TreeState.WAIT || tm.m_State == TreeManager.TreeState.NONE) {
									tm.SetGrowStart();
									m_HitUI.animation.Play("ReleaseObjectAnimation");
									m_HitUI.transform.localPosition = m_MoveUIBeganPos;
									UIController.TreePopUpClose();
								}		
							} else {
								if (PlayerController.CheckShopLineItem(ItemList.NYANKO) && UIController.GetDialog<ShopDialog>().NyankoCount() > PlayerController.GetAllCatCount()) {
									UIController.OpenCautionDialog(CautionDialog.CautionType.EMPTY_CATS_BUY, null);
								} else {
									UIController.OpenCautionDialog(CautionDialog.CautionType.EMPTY_CATS_WAIT, null);
								}
								m_HitUI.transform.localPosition = m_MoveUIBeganPos;
								m_HitUI.animation.Play("ReleaseObjectAnimation");
								m_UITouchFlag = false;
								m_TouchableFlag = false;
								m_MoveUIFlag = false;
								UIController.TreePopUpClose();
								if (m_HitUI != null) {
									m_HitUI = null;
								}
							    if (!Property.release) {
							        Debug.Log("Free cat is not enough!!");
						        }
							}	
						}
						else if (m_FruitTouchFlag) {
							m_FruitTouchFlag = false;
							UIController.TreePopUpClose();
							m_HitUI.transform.localPosition = m_MoveUIBeganPos;
						}
					} else if (rockManager != null) {
						//Pickax
						if (m_HitUI.transform.name == "PICKAX") {
							m_HitUI.transform.localPosition = m_MoveUIBeganPos;
							m_HitUI.animation.Play("ReleaseObjectAnimation");
							if(rockManager.GetState() == RockManager.RockState.NONE) {
								if (PlayerController.GetItemCount(ItemList.PICKAX) > 0 && PlayerController.GetFreeCatCount() > 0) {
									PlayerController.AddItemCount(ItemList.PICKAX, -1);
									rockManager.SetDestroy();
									GoCat(rockManager.name);
									CreateUseTool(m_HitObj.transform, "pickax");
									m_HitUI.animation.Play("ReleaseObjectAnimation");
									m_HitUI.transform.localPosition = m_MoveUIBeganPos;
									UIController.PickaxPopUpClose();
								} else if (PlayerController.GetItemCount(ItemList.PICKAX) < 1) {
									Dictionary<string, int> dic = new Dictionary<string, int>();
									dic.Add("ItemId", (int)ItemList.PICKAX);
									UIController.OpenCautionDialog(CautionDialog.CautionType.SHORTAGE_TOOL, dic);
									m_UITouchFlag = false;
									m_TouchableFlag = false;
									m_MoveUIFlag = false;
									m_HitUI.animation.Play("ReleaseObjectAnimation");
									m_HitUI.transform.localPosition = m_MoveUIBeganPos;
									UIController.PickaxPopUpClose();
								} else if (PlayerController.GetFreeCatCount() < 1) {
									if (PlayerController.CheckShopLineItem(ItemList.NYANKO) && UIController.GetDialog<ShopDialog>().NyankoCount() > PlayerController.GetAllCatCount()) {
										UIController.OpenCautionDialog(CautionDialog.CautionType.EMPTY_CATS_BUY, null);
									} else {
										UIController.OpenCautionDialog(CautionDialog.CautionType.EMPTY_CATS_WAIT, null);
									}
									m_HitUI.transform.localPosition = m_MoveUIBeganPos;
									m_HitUI.animation.Play("ReleaseObjectAnimation");
									m_UITouchFlag = false;
									m_TouchableFlag = false;
									m_MoveUIFlag = false;
									UIController.PickaxPopUpClose();
									if (m_HitUI != null) {
										m_HitUI = null;
									}
								    if (!Property.release) {
								        Debug.Log("Free cat is not enough!!");
							        }
								}
							}	
						}
					} else if (dam != null) {
						AnimalManager fedAnimal = null;
						if (!m_CareAnimalFlag) {
							ItemList item = (ItemList)dam.m_GrowItem;
							ItemList food = ItemList.NONE;
							// Each product has one food: EGG takes WHEAT, HONEY takes ASTRAGALUS,
							// MILK takes CORN, and PORK takes CARROT. Other values leave food as
							// NONE.
							switch (item) {
								case ItemList.EGG:
									food = ItemList.WHEAT;
									break;
								case ItemList.HONEY:
									food = ItemList.ASTRAGALUS;
									break;
								case ItemList.MILK:
									food = ItemList.CORN;
									break;
								case ItemList.PORK:
									food = ItemList.CARROT;
									break;
							}
							m_AlreadyAimalCareFlag = CatController.IsAlreadyWorking(dam.gameObject);
							if (PlayerController.GetItemCount(food) < 1) {
								Dictionary<string, int> dic = new Dictionary<string, int>();
								dic.Add("ItemId", (int)food);
								UIController.OpenCautionDialog(CautionDialog.CautionType.EMPTY_CROPS, dic);
							} else if (PlayerController.GetFreeCatCount() < 1 && !m_AlreadyAimalCareFlag) {
								if (PlayerController.CheckShopLineItem(ItemList.NYANKO) && UIController.GetDialog<ShopDialog>().NyankoCount() > PlayerController.GetAllCatCount()) {
									UIController.OpenCautionDialog(CautionDialog.CautionType.EMPTY_CATS_BUY, null);
								} else {
									UIController.OpenCautionDialog(CautionDialog.CautionType.EMPTY_CATS_WAIT, null);
								}
							} else {
								foreach (Transform tf in dam.m_AnimalsObject.transform) {
									AnimalManager animal = tf.GetComponent<AnimalManager>();
									if (animal != null && animal.gameObject.activeSelf) {
										// Only the first idle animal that accepts the food is fed
										// per drop.
										if (animal.m_State == AnimalManager.AnimalState.NONE && animal.CheckType(food.ToString())) {
											CreateUseItems(animal.transform, food, new Vector3(1, 3, -1));
											fedAnimal = animal;
											GoCat(fedAnimal.name);
											break;
										}
									}
								}
							}
						}
						// Animal-popup icons go back to a fixed slot instead of their starting
						// position.
						m_HitUI.transform.localPosition = new Vector3(-110, 110, -1);
						m_HitUI.animation.Play("ReleaseObjectAnimation");
						if (fedAnimal != null) {
							Vector3 tPos = fedAnimal.transform.position;
							Vector3 tPos2 = m_GameCamera.WorldToScreenPoint(tPos);
							Vector3 tCalc = m_UICamera.ScreenToWorldPoint(tPos2);
							Vector3 tPos3 = new Vector3(tCalc.x, tCalc.y, -50);
							UIController.GrowMeterActiveOn(fedAnimal, tPos3, fedAnimal.m_State.ToString());
						}
					} else if (am != null) {
						dam = am.m_Parent.GetComponent<DomesticAnimalManager>();
						AnimalManager fedAnimal = null;
						if (!m_CareAnimalFlag) {
							ItemList item = (ItemList)dam.m_GrowItem;
							ItemList food = ItemList.NONE;
							switch (item) {
								case ItemList.EGG:
									food = ItemList.WHEAT;
									break;
								case ItemList.HONEY:
									food = ItemList.ASTRAGALUS;
									break;
								case ItemList.MILK:
									food = ItemList.CORN;
									break;
								case ItemList.PORK:
									food = ItemList.CARROT;
									break;
							}
							m_AlreadyAimalCareFlag = CatController.IsAlreadyWorking(dam.gameObject);
							if (PlayerController.GetItemCount(food) < 1) {
								Dictionary<string, int> dic = new Dictionary<string, int>();
								dic.Add("ItemId", (int)food);
								UIController.OpenCautionDialog(CautionDialog.CautionType.EMPTY_CROPS, dic);
							} else if (PlayerController.GetFreeCatCount() < 1 && !m_AlreadyAimalCareFlag) {
								if (PlayerController.CheckShopLineItem(ItemList.NYANKO) && UIController.GetDialog<ShopDialog>().NyankoCount() > PlayerController.GetAllCatCount()) {
									UIController.OpenCautionDialog(CautionDialog.CautionType.EMPTY_CATS_BUY, null);
								} else {
									UIController.OpenCautionDialog(CautionDialog.CautionType.EMPTY_CATS_WAIT, null);
								}
							} else {
								foreach (Transform tf in dam.m_AnimalsObject.transform) {
									AnimalManager animal = tf.GetComponent<AnimalManager>();
									if (animal != null && animal.gameObject.activeSelf) {
										if (animal.m_State == AnimalManager.AnimalState.NONE && animal.CheckType(food.ToString())) {
											CreateUseItems(animal.transform, food, new Vector3(1, 3, -1));
											fedAnimal = animal;
											GoCat(fedAnimal.name);
											break;
										}
									}
								}
							}
							m_HitUI.transform.localPosition = new Vector3(-110, 110, -1);
							m_HitUI.animation.Play("ReleaseObjectAnimation");
							if (fedAnimal != null) {
								Vector3 tPos = fedAnimal.transform.position;
								Vector3 tPos2 = m_GameCamera.WorldToScreenPoint(tPos);
								Vector3 tCalc = m_UICamera.ScreenToWorldPoint(tPos2);
								Vector3 tPos3 = new Vector3(tCalc.x, tCalc.y, -50);
								UIController.GrowMeterActiveOn(fedAnimal, tPos3, fedAnimal.m_State.ToString());
							}
						}
					}
				} else {
					//種の時は移動距離に関係しない
                    if(m_HitUI.transform.localPosition != m_MoveUIBeganPos)
                    {
					    m_HitUI.animation.Play("ReleaseObjectAnimation");
                    }
				}
			}
			
			// Worker dispatch for sowing and feeding waits until release, so that one drag over
			// several targets sends a single worker.
			if (m_SeedsFlag) {
				GoCat(m_HitObj.transform.name);
			}
			//---
			if (m_CareAnimalFlag) {
				GoCat(m_HitObj.transform.name);
				if (m_HitUI != null) {
					m_HitUI.transform.localPosition = new Vector3(-110, 110, -1);
				}
				UIController.AnimalPopUpClose();
				if (m_LastHitAnimal != null) {
					AnimalManager am = m_LastHitAnimal.GetComponent<AnimalManager>();
					if (am != null) {
						Vector3 tPos = am.transform.position;
						Vector3 tPos2 = m_GameCamera.WorldToScreenPoint(tPos);
						Vector3 tCalc = m_UICamera.ScreenToWorldPoint(tPos2);
						Vector3 tPos3 = new Vector3(tCalc.x, tCalc.y, -50);
						UIController.GrowMeterActiveOn(am, tPos3, am.m_State.ToString());
					}
					m_LastHitAnimal = null;
				}
			}
			//---
			m_UITouchFlag = false;
			m_MoveUIFlag = false;
			m_SeedsFlag = false;
			m_CutTreeFlag = false;
			m_CareAnimalFlag = false;
			
			if (m_OldHitUI != null) {
				ButtonCheck(m_OldHitUI, "Ended");
				m_OldHitUI = null;
			}
			if (m_HitUI != null) {
				foreach (Transform child in m_HitUI.transform) {
					if (child != null && child.name == "Detail") {
						child.gameObject.SetActive(false);
					}
				}
				m_HitUI = null;
			}

			m_TouchingFlag = false;

		}
	}

	/// <summary>
	/// Returns the world point of the grid cell nearest touchPoint and stores its index in id.
	/// Cells marked -1005 are skipped. Cells are also skipped when a carried object's far corner
	/// (edge - 1 cells in -x, +y) would fall outside the map or on a -1005 cell. If no cell
	/// qualifies, the result is Vector3.zero and id stays 0.
	/// </summary>
	public Vector3 CheckNearPoint(Vector3 touchPoint) {
		//fourD
		id = 0;

		// z is dropped so that only x and y decide the distance.
		touchPoint = new Vector3(touchPoint.x, touchPoint.y, 0);

		Vector3 returnVec = Vector3.zero;
		
		float minSqrDist = float.MaxValue;

		for (int Count = 0;Count < MapController.m_MapGrid.Length; Count++) {
			int putMapId = -1;

			//Find self
			Vector2Int coordinate = MapController.GetCoordinateByMapId(Count);
			if (MapController.GetGrid(coordinate).m_ObjectType == (int)MapGridData.ObjectTypeList.BLOCK) {
				continue;
			}

			//左右のマス/上下のマスを対象の形の頂点に見立ててパターンマッチさせる
			if(GetMovingObject() != null) {
				ObjectManager objManager = GetMovingObject().GetComponent<ObjectManager>();
				
				//4線どのマス目の大きさを取る
				int maskSize = objManager.EdgeLength() - 1;
				
				//Size取る
				Vector2Int objEndPoint = coordinate + new Vector2Int(-maskSize, maskSize);

				if (!MapController.Inside(objEndPoint) || MapController.GetGrid(objEndPoint).m_ObjectType == (int)MapGridData.ObjectTypeList.BLOCK)
				{
					continue;
				}
				//put対象の頂点
				putMapId = MapController.GetMapId(coordinate);
			}

			float sqrDist;
			// For negative x, distance is measured from the corner cell's point. The result is
			// still the looped cell.
			if (touchPoint.x < 0 && putMapId >= 0 && putMapId < 900) {
				//座標計算で求めたものを採用
				sqrDist = (touchPoint - MapController.m_MapGrid[putMapId].m_MapPoint).sqrMagnitude;
			} else {
				sqrDist = (touchPoint - MapController.m_MapGrid[Count].m_MapPoint).sqrMagnitude;
			}
			
			if(minSqrDist > sqrDist){
				minSqrDist = sqrDist;
				returnVec = MapController.m_MapGrid[Count].m_MapPoint;
				id = Count;
			}
		}
		
		return returnVec;
	}
	
	/// <summary>
	/// Hit-tests drop targets while an icon is held. A capsule between the last and current pointer
	/// positions catches targets the pointer passed over between frames.
	/// </summary>
	public void CheckTouchObj() {
		m_FacilityTouchFlag = false;
		Ray ray = m_GameCamera.ScreenPointToRay(Input.mousePosition);
		if (CapsulePos1 == Vector3.zero) {
			CapsulePos1 = m_GameCamera.ScreenToWorldPoint(Input.mousePosition);
		} else {
			CapsulePos1 = CapsulePos2;
		}
		CapsulePos2 = m_GameCamera.ScreenToWorldPoint(Input.mousePosition);
		// The capsule radius is (size / m_PinchMax)². At size 15 with a max of 15 it is 1; at 7.5
		// it is 0.25.
		float capsuleScale = (1f / (Mathf.Pow((m_PinchMax), 2))) * Mathf.Pow(m_GameCamera.orthographicSize, 2);
		RaycastHit[] hits = Physics.CapsuleCastAll(CapsulePos1, CapsulePos2, capsuleScale, ray.direction);
		//一番時の破図型に当たっているオブジェクトを選択している
		foreach (RaycastHit hit in hits) {
			if (hit.transform.tag == "GameObject" || hit.transform.tag == "NonColorChangGameObject") {
				FieldManager fieldmanager = hit.transform.GetComponent<FieldManager>();
				AnimalManager am = hit.transform.GetComponent<AnimalManager>();
				if (fieldmanager != null) {
					// Once sowing has started, m_SeedsFlag lets the drag plant every empty field
					// it crosses.
					if (hit.transform.gameObject == m_HitObj || m_SeedsFlag) {
						//Fieldの畑を取得し、FieldManagerに処理を伝える
						if(hit.transform.GetComponent<FieldManager>().m_State == FieldManager.FieldState.NONE) {
							m_SeedsFlag = true;
							if (m_HitUI != null) {
								string itemName = m_HitUI.transform.name;
								ItemList item = (ItemList)System.Enum.Parse(typeof(ItemList), itemName);
								m_AlreadyFarmingFlag = CatController.IsAlreadyWorking(item);
								Transform obj = m_HitObj.transform.FindChild("Focus");
								if (obj != null){
									obj.gameObject.SetActive(false);
								}
								if (PlayerController.GetItemCount(item) < 1 || (PlayerController.GetFreeCatCount() < 1 && !m_AlreadyFarmingFlag)) {
									UIController.HarvestPopUpClose();
									Dictionary<string, int> lostItem;
									if (PlayerController.GetItemCount(item) < 1 && !m_SeedsFlag) {
										lostItem = new Dictionary<string, int>();
										lostItem.Add("ItemId", (int)item);
										UIController.OpenCautionDialog(CautionDialog.CautionType.EMPTY_CROPS, lostItem);
										UIController.HarvestPopUpClose();
										m_HitUI.transform.localPosition = m_MoveUIBeganPos;
										if (m_HitUI.animation != null && m_HitUI.animation["ReleaseObjectAnimation"] != null) {
											m_HitUI.animation.Play("ReleaseObjectAnimation");
										}
										m_UITouchFlag = false;
										m_TouchableFlag = false;
										m_MoveUIFlag = false;
										m_SeedsFlag = false;
										if (m_HitUI != null) {
											m_HitUI = null;
										}
										if (!Property.release) {
											Debug.Log("Species is not enough!!");
										}
									} else if (PlayerController.GetFreeCatCount() < 1 && !m_AlreadyFarmingFlag) {
										if (PlayerController.CheckShopLineItem(ItemList.NYANKO) && UIController.GetDialog<ShopDialog>().NyankoCount() > PlayerController.GetAllCatCount()) {
											UIController.OpenCautionDialog(CautionDialog.CautionType.EMPTY_CATS_BUY, null);
										} else {
											UIController.OpenCautionDialog(CautionDialog.CautionType.EMPTY_CATS_WAIT, null);
										}
										m_UITouchFlag = false;
										m_TouchableFlag = false;
										m_MoveUIFlag = false;
										if (!Property.release) {
											Debug.Log("Free cat is not enough!!");
										}
									}
									if (!m_SeedsFlag) {
										m_TouchableFlag = false;
									}
									return;
								}
							
								fieldmanager.CheckType(m_HitUI.transform.name);
								UIController.HarvestPopUpPartActiveNon(m_HitUI.gameObject);
								CreateUseItems(hit.transform, (ItemList)System.Enum.Parse(typeof(ItemList), m_HitUI.name));
							}
						}
					}
				} else if (am != null) {
					// Only food icons from the animal popup feed animals. The watering can is
					// excluded.
					if (am.m_State == AnimalManager.AnimalState.NONE && m_HitUI.transform.name != "WateringCan" && m_HitUI != null &&
						(m_HitUI.transform.parent == UIController.sInstance.m_AnimalPopUp.transform)) {
						exSprite sp = m_HitUI.GetComponent<exSprite>();
						int atlasIndex = 0;
						int index = 0;
						if (sp != null) {
							atlasIndex = sp.atlas.GetIndexByName("Item000");
							index = sp.index - atlasIndex;
						}
					
						ItemList item = (ItemList)index;
						m_AlreadyAimalCareFlag = CatController.IsAlreadyWorking(am.m_Parent.gameObject);
						if (PlayerController.GetItemCount(item) < 1 || (PlayerController.GetFreeCatCount() < 1 && !m_AlreadyAimalCareFlag)) {
							UIController.AnimalPopUpClose();
							Dictionary<string, int> lostItem;
							if (PlayerController.GetItemCount(item) < 1) {
								lostItem = new Dictionary<string, int>();
								lostItem.Add("ItemId", (int)item);
								UIController.OpenCautionDialog(CautionDialog.CautionType.EMPTY_CROPS, lostItem);
								UIController.AnimalPopUpClose();
								m_HitUI.transform.localPosition = m_MoveUIBeganPos;
								m_HitUI.animation.Play("ReleaseObjectAnimation");
								m_UITouchFlag = false;
								m_TouchableFlag = false;
								m_MoveUIFlag = false;
								if (m_HitUI != null) {
									m_HitUI = null;
								}
								if (!Property.release) {
									Debug.Log("Species is not enough!!");
								}
							} else if (PlayerController.GetFreeCatCount() < 1 && !m_AlreadyAimalCareFlag) {
								if (PlayerController.CheckShopLineItem(ItemList.NYANKO) && UIController.GetDialog<ShopDialog>().NyankoCount() > PlayerController.GetAllCatCount()) {
									UIController.OpenCautionDialog(CautionDialog.CautionType.EMPTY_CATS_BUY, null);
								} else {
									UIController.OpenCautionDialog(CautionDialog.CautionType.EMPTY_CATS_WAIT, null);
								}
								UIController.AnimalPopUpClose();
								m_HitUI.transform.localPosition = m_MoveUIBeganPos;
								m_HitUI.animation.Play("ReleaseObjectAnimation");
								m_UITouchFlag = false;
								m_TouchableFlag = false;
								m_MoveUIFlag = false;
								if (m_HitUI != null) {
									m_HitUI = null;
								}
								if (!Property.release) {
									Debug.Log("Free cat is not enough!!");
								}
							}
							m_TouchableFlag = false;
							return;
						}
						string itemName = item.ToString();
						if (hit.transform.GetComponent<AnimalManager>().CheckType(itemName)) {
							m_CareAnimalFlag = true;
							CreateUseItems(hit.transform, (ItemList)System.Enum.Parse(typeof(ItemList), itemName), new Vector3(1, 3, -1));
							UIController.AnimalPopUpPartActiveNon(m_HitUI);
							m_LastHitAnimal = hit.transform.gameObject;
						}
					}
				} else {
					//FruitBasket
					if (m_HitUI.transform.name == "FRUITBASKET") {
						TreeManager tm = m_HitObj.GetComponent<TreeManager>();
						// Only children named Fruit_0 to Fruit_7 are picked.
						for (int loopCnt = 0;loopCnt < 8;loopCnt ++) {
							if (hit.transform.name == "Fruit_" + loopCnt) {
								FruitManager fm = hit.transform.GetComponent<FruitManager>();
								if (fm != null && tm != null){
									m_FruitTouchFlag = true;
									fm.FruitCut();
									tm.CheckFruit();
									UIController.TreePopUpPartActiveNon(m_HitUI);
								}
							}
						}
					}
					if (hit.transform.gameObject == m_HitObj) {
						m_FacilityTouchFlag = true;
						m_FacilityTouchObj = m_HitObj;
					}
				}
				
				if (m_HitUI.transform.name == "PICKAX" && m_HitObj == hit.transform.gameObject) {
					RockManager rock = hit.transform.GetComponent<RockManager>();
					if (rock != null && rock.GetState() == RockManager.RockState.NONE) {
						if (PlayerController.GetItemCount(ItemList.PICKAX) > 0 && PlayerController.GetFreeCatCount() > 0) {
							PlayerController.AddItemCount(ItemList.PICKAX, -1);
							rock.SetDestroy();
							GoCat(rock.name);
							CreateUseTool(hit.transform, "pickax");
							m_HitUI.animation.Play("ReleaseObjectAnimation");
							m_HitUI.transform.localPosition = m_MoveUIBeganPos;
							UIController.PickaxPopUpClose();
						} else if (PlayerController.GetItemCount(ItemList.PICKAX) < 1) {
							Dictionary<string, int> dic = new Dictionary<string, int>();
							dic.Add("ItemId", (int)ItemList.PICKAX);
							UIController.OpenCautionDialog(CautionDialog.CautionType.SHORTAGE_TOOL, dic);
							m_UITouchFlag = false;
							m_TouchableFlag = false;
							m_MoveUIFlag = false;
							m_HitUI.animation.Play("ReleaseObjectAnimation");
							m_HitUI.transform.localPosition = m_MoveUIBeganPos;
							UIController.PickaxPopUpClose();
						} else if (PlayerController.GetFreeCatCount() < 1) {
							if (PlayerController.CheckShopLineItem(ItemList.NYANKO) && UIController.GetDialog<ShopDialog>().NyankoCount() > PlayerController.GetAllCatCount()) {
								UIController.OpenCautionDialog(CautionDialog.CautionType.EMPTY_CATS_BUY, null);
							} else {
								UIController.OpenCautionDialog(CautionDialog.CautionType.EMPTY_CATS_WAIT, null);
							}
							m_HitUI.transform.localPosition = m_MoveUIBeganPos;
							m_HitUI.animation.Play("ReleaseObjectAnimation");
							m_UITouchFlag = false;
							m_TouchableFlag = false;
							m_MoveUIFlag = false;
							UIController.PickaxPopUpClose();
							if (m_HitUI != null) {
								m_HitUI = null;
							}
							if (!Property.release) {
								Debug.Log("Free cat is not enough!!");
							}
							return;
						}	
					}
				}

				if (m_HitUI.transform.name == "AX" && m_HitObj == hit.transform.gameObject && !m_CutTreeFlag) {
					m_CutTreeFlag = true;
					TreeManager tm = hit.transform.GetComponent<TreeManager>();
					ObstacleTreeManager ob = hit.transform.GetComponent<ObstacleTreeManager>();
					if (PlayerController.GetItemCount(ItemList.AX) > 0 && PlayerController.GetFreeCatCount() > 0) {
						if (tm != null && hit.transform.gameObject == m_HitObj) {
							if(tm.m_State == TreeManager.TreeState.DIE) {
								tm.m_State = TreeManager.TreeState.NONE;

								MeshCollider meshCollider = tm.GetComponent<MeshCollider>();
								if (meshCollider != null) {
									meshCollider.enabled = false;
									exCollisionHelper chelper = tm.GetComponent<exCollisionHelper>();
									if (chelper != null) {
										chelper.autoResizeCollision = false;
									}
								}
								
								GoCat("TREEDESTROY");
								CreateUseItems(tm.transform, ItemList.AX);
								PlayerController.AddItemCount(ItemList.AX, -1);
								m_HitUI.animation.Play("ReleaseObjectAnimation");
								m_HitUI.transform.localPosition = m_MoveUIBeganPos;
								UIController.AXPopUpClose();
							}
						} else if (tm == null && ob != null) {
							MeshCollider col = ob.GetComponent<MeshCollider>();
							if (col != null && col.enabled) {
								col.enabled = false;
								exCollisionHelper chelper = ob.GetComponent<exCollisionHelper>();
								if (chelper != null) {
									chelper.autoResizeCollision = false;
								}
								CreateUseItems(ob.transform, ItemList.AX);
								PlayerController.AddItemCount(ItemList.AX, -1);
								GoCat("TREEDESTROY");
								//---
								m_HitUI.animation.Play("ReleaseObjectAnimation");
								m_HitUI.transform.localPosition = m_MoveUIBeganPos;
								UIController.AXPopUpClose();
							}
						}
					} else if (PlayerController.GetItemCount(ItemList.AX) < 1) {
						Dictionary<string, int> dic = new Dictionary<string, int>();
						dic.Add("ItemId", (int)ItemList.AX);
						UIController.OpenCautionDialog(CautionDialog.CautionType.SHORTAGE_TOOL, dic);
						m_UITouchFlag = false;
						m_TouchableFlag = false;
						m_MoveUIFlag = false;
						m_HitUI.animation.Play("ReleaseObjectAnimation");
						m_HitUI.transform.localPosition = m_MoveUIBeganPos;
						UIController.AXPopUpClose();
					} else if (PlayerController.GetFreeCatCount() < 1) {
						if (PlayerController.CheckShopLineItem(ItemList.NYANKO) && UIController.GetDialog<ShopDialog>().NyankoCount() > PlayerController.GetAllCatCount()) {
							UIController.OpenCautionDialog(CautionDialog.CautionType.EMPTY_CATS_BUY, null);
						} else {
							UIController.OpenCautionDialog(CautionDialog.CautionType.EMPTY_CATS_WAIT, null);
						}
						m_HitUI.transform.localPosition = m_MoveUIBeganPos;
						m_HitUI.animation.Play("ReleaseObjectAnimation");
						m_UITouchFlag = false;
						m_TouchableFlag = false;
						m_MoveUIFlag = false;
						UIController.AXPopUpClose();
						if (m_HitUI != null) {
							m_HitUI = null;
						}
						if (!Property.release) {
							Debug.Log("Free cat is not enough!!");
						}
						return;
					}
				}
				//水やり
				if (m_HitUI.transform.name == "WateringCan" && m_HitObj == hit.transform.gameObject) {
					TreeManager tm = hit.transform.GetComponent<TreeManager>();
					if (PlayerController.GetFreeCatCount() > 0 || (tm != null && CatController.IsAlreadyWorking((ItemList)tm.m_GrowItem))) {
						if (tm != null && hit.transform.gameObject == m_HitObj) {
							if (tm.m_State == TreeManager.TreeState.WAIT || tm.m_State == TreeManager.TreeState.NONE) {
								tm.SetGrowStart();
								//---
								m_HitUI.animation.Play("ReleaseObjectAnimation");
								m_HitUI.transform.localPosition = m_MoveUIBeganPos;
								UIController.TreePopUpClose();
							}
						}
					} else {
						if (PlayerController.CheckShopLineItem(ItemList.NYANKO) && UIController.GetDialog<ShopDialog>().NyankoCount() > PlayerController.GetAllCatCount()) {
							UIController.OpenCautionDialog(CautionDialog.CautionType.EMPTY_CATS_BUY, null);
						} else {
							UIController.OpenCautionDialog(CautionDialog.CautionType.EMPTY_CATS_WAIT, null);
						}
						m_HitUI.transform.localPosition = m_MoveUIBeganPos;
						m_HitUI.animation.Play("ReleaseObjectAnimation");
						m_UITouchFlag = false;
						m_TouchableFlag = false;
						m_MoveUIFlag = false;
						UIController.TreePopUpClose();
						if (m_HitUI != null) {
							m_HitUI = null;
						}
						if (!Property.release) {
							Debug.Log("Free cat is not enough!!");
						}
					}
				}
			}
		}
	}
	
	/// <summary>
	///UIタッチ関連のフラグをリセット
	/// </summary>
	public void ResetUITouchFlags()
	{
		m_UITouchFlag = false;
		m_TouchableFlag = false;
		m_MoveUIFlag = false;
	}
	
	/// <summary>
	///ボタンのイベント
	/// </summary>
	public void ButtonCheck(GameObject hitObj, string touchType)
	{
		ButtonManager bManager = hitObj.GetComponent<ButtonManager>();  
			
		switch(touchType)
		{
			case "Began":
				//ボタンアニメーション追加
				if(bManager != null)
				{
					if(bManager.MethodToInvoke != null)
					{
						bManager.OnTouchBeganCallBack();
					}
					bManager.StartAnimation("Press");
				}
				break;
			case "Moved":
				if(bManager != null)
				{
					if(bManager.MethodToMoved != null)
					{
						bManager.OnTouchMoveCallBack();
					}
					bManager.StartAnimation("Release");
				}
				break;
			case "Ended":
				//ボタンアニメーション追加
				if(bManager != null)
				{
					if(bManager.MethodToEnded != null)
					{
						bManager.OnTouchEndCallBack();
					}
					bManager.StartAnimation("Release");
				}
				break;
			case "EndedObj":
				if(bManager != null)
				{
					if(bManager.MethodToEnded != null)
					{
						bManager.OnTouchEndCallBack();
					}
				}
				break;
			
		}
	}
	
	//----
	//テクスチャの不透過部分であればtrue
	//----
	public bool TextureAlphaCheck(RaycastHit hitObj)
	{
		BoxCollider boxCollider = null;
		
		boxCollider = hitObj.transform.GetComponent<BoxCollider>();
		
		if(boxCollider != null)
		{
			 return true;
		} else {
			ObjectManager objectManager = hitObj.transform.GetComponent<ObjectManager>();
			if (objectManager != null) {
				Texture2D tex;
				Vector2 pos;
				int x, y;
				
				exSprite s = hitObj.transform.GetComponent<exSprite>();
				if (s != null) {
					pos = hitObj.textureCoord;
					tex = s.atlas.touchTexture;
					x = (int)(tex.width * pos.x);
					y = (int)(tex.height * pos.y);
				
				    Color color = tex.GetPixel(x,y);
					
				    //アルファ値が0のときはオブジェクトの複を外す
				    if (color.a == 0) {
						return false;
					} else {
						return true;
					}
				}
			}
		}
		return false;
	}
	
	public bool UnImportantBoxColliderCheck(RaycastHit hitObj, RaycastHit[] hitObjects) {
		if (hitObjects == null) {
			return true;
		}

		switch (hitObj.transform.name) {
			case "Bg_Wavegradetion":
			case "BushCollider":
				bool meshFlag = false;
				foreach (RaycastHit hit in hitObjects) {
					if (hit.transform.GetComponent<MeshCollider>() != null) {
						meshFlag = true;
						break;
					}
				}
				if (hitObjects.Length > 1 && meshFlag) {
					return false;
				}
				break;
		}
		return true;
	}

	/// <summary>
	/// Enters placement mode for a bought item (purchaseFlag) or for an item taken out of storage.
	/// It checks the current cells right away, so the first colour shown is correct.
	/// </summary>
	public void ItemDisposition(GameObject item, bool purchaseFlag, bool ruby = false) {
		int sideDiamond = 0;
		m_MovingObjFlag = false;
		m_MovingModeFlag = true;
		m_OthersTouchFlag = false;
		m_ObjTouchFlag = false;
		if (purchaseFlag) {
			m_PurchaseFlag = true;
			m_RepositFlag = false;
		} else {
			m_PurchaseFlag = false;
			m_RepositFlag = true;
		}
		// Paying with ruby needs the server check in MovingModeEnd before the object is placed.
		m_RubyPurchaseFlag = ruby;
		m_RubyPurchaseOKFlag = false;
		m_HitObj = item;
		m_MovingObjInfo = item;
		
		ObjectManager objManager = m_HitObj.GetComponent<ObjectManager>();
		if (objManager != null) {
			sideDiamond = objManager.m_SideDiamond;

			objManager.m_IsBlink = true;
			ObjectManager.m_MovingObject = objManager; // 動く物体
			if (sideDiamond == 1) {
				if (!MapController.IsSpaced(objManager.m_MapId, 1)) {
					objManager.TapRed();
					objManager.m_BlinkColorFlag = true;
					m_CanPutFlag = false;
				} else {
					objManager.TapWhite();
					objManager.m_BlinkColorFlag = false;
					m_CanPutFlag = true;
				}
			} else if (sideDiamond == 4) {
				if (!MapController.IsSpaced(objManager.m_MapId, 2)) {
					objManager.TapRed();
					objManager.m_BlinkColorFlag = true;
					m_CanPutFlag = false;
				} else {
					objManager.TapWhite();
					objManager.m_BlinkColorFlag = false;
					m_CanPutFlag = true;
				}
			} else if (sideDiamond == 9) {
				if (!MapController.IsSpaced(objManager.m_MapId, 3)) {
					objManager.TapRed();
					objManager.m_BlinkColorFlag = true;
					m_CanPutFlag = false;
				} else {
					objManager.TapWhite();
					objManager.m_BlinkColorFlag = false;
					m_CanPutFlag = true;
				}
			} else if (sideDiamond == 16) {
				if (!MapController.IsSpaced(objManager.m_MapId, 4)) {
					objManager.TapRed();
					objManager.m_BlinkColorFlag = true;
					m_CanPutFlag = false;
				} else {
					objManager.TapWhite();
					objManager.m_BlinkColorFlag = false;
					m_CanPutFlag = true;
				}
			}

			int forceId;
			bool isForced = ForceDispositionManager.IsForceDisposition(objManager, out forceId);
			// Forced placement skips the move UI, takes the preset map id, and is settled at once
			// as a purchase.
			if (!isForced) {
				OpenObjectMoveAssist(objManager.transform.position, sideDiamond, objManager.gameObject, m_PurchaseFlag);
	            //コライダー切り替え
	            ColliderChange(objManager, true);
			} else {
				//強制設置の場合は、現在地を変更して終わる
				objManager.m_MapId = forceId;
				m_PurchaseFlag = true;

				sInstance.MovingModeEnd(true);
			}
		}
	}

	/// <summary>
	/// Sends a worker according to the object type name. Every type name is also reported to the
	/// tutorial.
	/// </summary>
	public void GoCat(string type) {
		switch (type) {
			case "BUILDING":
				CatController.Build(m_HitObj);
				break;
			case "ROCK":
			case "ROCKSTAR":
				CatController.RockDestroy(m_HitObj);
				break;
			case "TREEDESTROY":
				CatController.TreeDestroy(m_HitObj);
				break;
			case "FEEDMILL":
			case "BAKERY":
			case "DAIRY":
			case "FRYER":
			case "SMOKING":
			case "GRILL":
			case "BLENDER":
			case "POT":
			case "ICECREAMMAKER":
			case "KITCHEN":
			case "CAKEOVEN":
				CatController.Facility(m_HitObj);
				break;

			case "CHICKEN":
			case "BEE":
			case "COW":
			case "PIG":
				// An animal is cared for through its parent pen.
				AnimalManager am = m_HitObj.GetComponent<AnimalManager>();
				ObjectManager om = null;
				if (am != null) {
					om = am.m_Parent.transform.GetComponent<ObjectManager>();
				} else {
					om = m_HitObj.GetComponent<ObjectManager>();
				}
				if (om != null) {
					CatController.CareAnimal(om.gameObject);
				}
				break;
			case "CHICKENCOOP":
			case "APIARY":
			case "COWPASTURE":	
			case "PIGPEN":	
				CatController.CareAnimal(m_HitObj);
				break;
		}
		TutorialController.OnGoCat(type);
	}

	public bool IsHittingUI(string name) {
		if (m_OldHitUI != null) {
			Debug.Log("m_OldHitUI:" + m_OldHitUI);
			return name == m_OldHitUI.name;
		} else {
			return false;
		}
	}

	public void SetUITouch(bool flag)
	{
		m_UITouchFlag = flag;
	}
	
	public bool IsUITouch() {
		return m_UITouchFlag;
	}

	public void SetPushDisideButton(bool flag) {
		m_PushDisideButtonFlag = flag;
	}

	public bool GetPushDisideButton() {
		return m_PushDisideButtonFlag;
	}
	
	public void SetPurchaseFlag(bool flag) {
		m_PurchaseFlag = flag;	
	}

	public bool GetPurchaseFlag() {
		return m_PurchaseFlag;
	}
	
	public void SetRepositFlag(bool flag) {
		m_RepositFlag = flag;
	}
	
	public bool GetRepositFlag() {
		return m_RepositFlag;
	}
	
	public GameObject GetMovingObject() {
		return sInstance.m_MovingObjInfo;
	}
	
	public void SetMovingObject(GameObject gameobject) {
		sInstance.m_MovingObjInfo = gameobject;
	}

	public void CreateFieldCaution(Transform hitObj, string text, Color color, int iconCount) {
		foreach (Transform obj in GameController.sInstance.m_CautionTextBox.transform) {
			Destroy(obj.gameObject);
		}
		GameObject caution = (GameObject)Instantiate(m_FieldCautionText);
		caution.transform.parent = GameController.sInstance.m_CautionTextBox.transform;
		// Caution text is drawn 100 units in front of its target. Only one caution exists at a
		// time.
		caution.transform.position = hitObj.transform.position + new Vector3(0, 0, -100f);
		caution.GetComponent<FieldCautionText>().SetParam(text, color, iconCount, caution.transform.position);
	}

	public void CreateFieldCaution(Transform hitObj, string text, Color color, int iconCount, Vector3 textPos) {
		foreach (Transform obj in GameController.sInstance.m_CautionTextBox.transform) {
			Destroy(obj.gameObject);
		}
		GameObject caution = (GameObject)Instantiate(m_FieldCautionText);
		caution.transform.parent = GameController.sInstance.m_CautionTextBox.transform;
			// z is 1 behind the target's z, so the text keeps the sort order of the tapped spot.
			caution.transform.position = new Vector3(textPos.x, textPos.y, hitObj.transform.position.z + 1);
		caution.GetComponent<FieldCautionText>().SetParam(text, color, iconCount, caution.transform.position);
	}
	
	private void CreateRipple(Transform hitObj, Vector3 pos) {
		var ripple = (GameObject)Instantiate(m_Ripple);
		ripple.transform.parent = hitObj;
		ripple.transform.position = new Vector3(pos.x, pos.y, hitObj.transform.position.z - 1);
	}
	
	public class UseItems {
		public Transform Obj { get; set; }
		public ItemList Item { get; set; }
	}
	private void CreateUseItems(Transform hitObj, ItemList itemName, Vector3? pos = null) {
		Vector3 cPos = hitObj.transform.position + (pos.HasValue ? pos.Value : new Vector3(0, 3.5f, -2));
		UseItemAnimation useItem = UseItemAnimation.Instantiate(m_UseItemSprite.GetComponent<UseItemAnimation>(),itemName , cPos);
		useItem.transform.parent = hitObj;
	}

	private void CreateUseTool(Transform hitObj, string toolName, Vector3? pos = null)
	{
		var itemName = (toolName == "pickax" ? ItemList.PICKAX : ItemList.AX);
		Vector3 cPos = hitObj.transform.position + (pos.HasValue ? pos.Value : new Vector3(0, 3.5f, -2));
		UseItemAnimation useItem = UseItemAnimation.Instantiate(m_UseItemSprite.GetComponent<UseItemAnimation>(),itemName , cPos);
		useItem.transform.parent = hitObj;
	}

	public static bool GetTouchingFlag() {
		if (sInstance == null) {
			return false;
		}
		return sInstance.m_TouchingFlag;
	}

	public static void SetMovingModeFlag(bool flag) {
		sInstance.m_MovingModeFlag = flag;
	}

	public static bool GetMovingModeFlag() {
		if (sInstance == null) {
			return false;
		}
		return sInstance.m_MovingModeFlag;
	}

	IEnumerator CreateUseItemCoroutine(List<UseItems> useItemList) {
		foreach (var useItem in useItemList) {
			CreateUseItems(useItem.Obj, useItem.Item);
			yield return new WaitForSeconds(0.5f);
		}
	}

	private void OpenObjectMoveAssist(Vector3 position, int sideDiamond, GameObject targetObj, bool purchaseFlag) {
		TutorialController.OnOpenObjectMoveAssist(targetObj);
		sInstance.m_ObjectMoveAssist.transform.position = new Vector3(position.x, position.y, position.z);
		sInstance.m_ObjectMoveAssist.gameObject.SetActive(true);
		// The assist arrows are named by footprint area. Only the arrow matching the object's area
		// is shown.
		int[] arrowPos = new int[4]{
			1,
			4,
			9,
			16,
		};
		for (int i = 0;i < arrowPos.Length;i ++) {
			var arrow = sInstance.m_ObjectMoveAssist.transform.FindChild("Arrow" + arrowPos[i]);
			if (arrow != null) {
				if (arrowPos[i] == sideDiamond) {
					arrow.gameObject.SetActive(true);
				} else {
					arrow.gameObject.SetActive(false);
				}
			}
		}
		sInstance.m_ObjectMoveAssist.animation.Play("OpenPopUp");
		
		m_ObjectMoveAssist.ColorChange(m_CanPutFlag);
		UIController.OpenObjectMoveAssistButtons(position, sideDiamond, targetObj, purchaseFlag);
	}
	
	public void MoveObjectMoveAssist(Vector3 position) {
		sInstance.m_ObjectMoveAssist.transform.position = new Vector3(position.x, position.y, sInstance.m_ObjectMoveAssist.transform.position.z);
		
		m_ObjectMoveAssist.ColorChange(m_CanPutFlag);
		UIController.MoveObjectMoveAssistButtons(position);
	}

	public void CloseObjectMoveAssist() {
		sInstance.m_ObjectMoveAssist.gameObject.SetActive(false);
		UIController.CloseObjectMoveAssistButtons();
	}

	public void PushDecideButton() {
		sInstance.m_UITouchFlag = false;
	}

	/// <summary>
	/// Settles placement. It runs when forced, when a tap-release happens while the decide button
	/// is visible, or when the decide button was pushed. Cells that are blocked keep the mode open
	/// and show a caution.
	/// </summary>
	public void MovingModeEnd(bool forceDecide = false) {
		ObjectManager objManager = null;
		if (m_MovingModeFlag) {
			m_MovingObjFlag = false;
			//---
			if (forceDecide || ((m_OthersTouchFlag && AssistButtons.sInstance.m_DecideButton.activeSelf) || m_PushDisideButtonFlag)) {
				objManager = m_MovingObjInfo.GetComponent<ObjectManager>();
				if (m_CanPutFlag || forceDecide) {
					// A ruby purchase stops here until the server replies. PurchaseRubyResult then
					// calls this again with m_RubyPurchaseOKFlag set.
					if (m_RubyPurchaseFlag && !m_RubyPurchaseOKFlag && objManager != null) {
						WebRequest.sInstance.CheckRuby(UseRubyType.shopitem_decoparts.ToString(), GameController.sInstance.m_ItemList.Param[objManager.m_ObjectType].Ruby.ToString(), (ItemList)objManager.m_ObjectType);
						return;
					}
					//マップID確定
					objManager.SetOnMap(objManager.m_MapId);

					//---------------
					//商品棚からなら金減らす処理
					if (m_PurchaseFlag) {
						int price = GameController.GetPrice((ItemList)objManager.m_ObjectType);
						bool decorationFinish = true;
						bool paid = false;

						//---
						if (m_FieldSoundCount > 0 || m_RubyPurchaseFlag || PlayerController.AddMoney(-price)) {
							if (!m_RubyPurchaseFlag) {
								if (forceDecide) {
									if (objManager.m_Item == ItemList.FIELD) {
										if (m_FieldSoundCount == 0) {
											PlayerController.AddDummyMoney(-price, true);
											EL_Singleton<SoundManager>.GetInstance().Play(SoundManager.SE.Casher, -1);
										}
										m_FieldSoundCount ++;
										if (m_FieldSoundCount == 4) {
											m_FieldSoundCount = 0;
										}
									} else {
										PlayerController.AddDummyMoney(-price, true);
										EL_Singleton<SoundManager>.GetInstance().Play(SoundManager.SE.Casher, -1);
									}
								} else {
									PlayerController.AddDummyMoney(-price, true);
									EL_Singleton<SoundManager>.GetInstance().Play(SoundManager.SE.Casher, -1);
								}
								if (price != 0) {
									LogController.I.SendCoinLogData(0, price, objManager.m_Item.ToString(), null);
									Native.TrackPageView("/USECOIN/" + objManager.m_Item.ToString());
								}
								//購入したアイテムにエフェクトを発生させる
								m_PurchaseFlag = false;
								CreateParticle(m_MovingObjInfo);
								
								TreeManager treeManager = objManager.GetComponent<TreeManager>();
								//自動成長木を購入した場合はその時の状況に関わらず待機中へ
								if (treeManager != null) {
									treeManager.SetWait();
								}
								
								//工場設置の場合、UIを表示する
								ProcessingFacilityManager processingFacilityManager = objManager.GetComponent<ProcessingFacilityManager>();
								if (processingFacilityManager != null) {
									GoCat("BUILDING");
									processingFacilityManager.SetBuilding();
								}
								paid = true;
							}
						}
						//---

						if (!paid) {
							// A ruby purchase that has been approved is not a failure, even though
							// paid stays false.
							if (m_RubyPurchaseFlag && m_RubyPurchaseOKFlag) {
							} else {
								// The shortfall is shown as an absolute value. For example, with
								// 300 money and a price of 500, LostMoney is 200.
								int moneyLeft = PlayerController.GetMoney() - price;
								Dictionary<string, int> dic = new Dictionary<string, int>();
								dic.Add("LostMoney", Mathf.Abs(moneyLeft));
								UIController.OpenCautionDialog(CautionDialog.CautionType.SHORTAGE_MONEY, dic);
								Destroy(objManager.gameObject);
								m_PurchaseFlag = false;
								//---
								UIController.CloseObjectMoveAssistButtons();
								decorationFinish = false;
							}
						}
						if (decorationFinish) {
							if (!PlayerController.IsMoveModeActived()) {
								GameCamera.Move(objManager.transform.position + new Vector3(0, 2, 0));
							}
							CatController.GotoFreeCatToDecoparts(objManager, true);
							_AddShopExperience(objManager);
							TutorialController.OnPurchaseObject(objManager);
						}
					}
					
					//移動
					if (m_RepositFlag) {
						m_RepositFlag = false;
						ItemList item = (ItemList)System.Enum.Parse(typeof(ItemList), objManager.transform.name);
						PlayerController.RemoveBoxItemList(item);
						if (ShopLevelController.DecrimentIfYetCount((ItemList)objManager.m_ObjectType)) {
							_AddShopExperience(objManager);
							CatController.GotoFreeCatToDecoparts(objManager, true);
						}
					}
					
					// Clearing empty map ids also clears the assist target. That is why it is
					// cleared again right after, but only for a normal placement.
					MapController.SetEmptyMapId();

					//ボタンが操作してないのにMapController.SetEmptyMapId();で消されたのを防ぐ
					if(m_CanPutFlag && !forceDecide) { AssistButtons.sInstance.ClearTargetObject(); }

                    ColliderChange(objManager, false);
				} else {
					if (!m_PurchaseFlag && !m_RepositFlag) {
						m_PushDisideButtonFlag = false;
						string tmpStr = GameString.GetString("FIELDCAUTION4", false, true);
						CreateFieldCaution(m_ObjectMoveAssist.transform, tmpStr, Color.black, -1);
						return;
					} else if (m_PurchaseFlag) {
						m_PushDisideButtonFlag = false;
						string tmpStr = GameString.GetString("FIELDCAUTION4", false, true);
						CreateFieldCaution(m_ObjectMoveAssist.transform, tmpStr, Color.black, -1);
						return;
					} else if (m_RepositFlag) {
						m_PushDisideButtonFlag = false;
						string tmpStr = GameString.GetString("FIELDCAUTION4", false, true);
						CreateFieldCaution(m_ObjectMoveAssist.transform, tmpStr, Color.black, -1);
						return;
					}
				}
				
				if (objManager != null) {
					objManager.m_BlinkColorFlag = false;
					objManager.m_StartLifting = false;
					objManager.RemoveBlink();
					objManager.SetDefaultScale();
				}
				
				Transform obj = m_MovingObjInfo.transform.FindChild("Focus");
				if (obj != null){
					obj.gameObject.SetActive(false);
				}
				
				m_OthersTouchFlag = false;
				m_PushDisideButtonFlag = false;
				m_CanPutFlag = false;
				
	            // The carried object is released on every successful path. After this,
	            // m_MovingObjInfo is null.
	            m_MovingModeFlag = false;
				ObjectManager.m_MovingObject = null;
				m_MovingObjInfo = null;
				
				//---
				//arrow
				CloseObjectMoveAssist();

				TutorialController.OnAssistButtonDecide(objManager);
			}
		}
	}

	private void _AddShopExperience(ObjectManager obj) {
	}

	/// <summary>
	/// Cancels a move. The object returns to the map id saved at pickup and gets its mesh collider
	/// back.
	/// </summary>
	public void ReturnOldPosithin(ObjectManager obj) {
		obj.SetOnMap(obj.m_OldMapId);
		//---
		m_OthersTouchFlag = false;
		
		m_CanPutFlag = false;
		
		m_MovingModeFlag = false;
		
		m_MovingObjInfo = null;
		
        obj.m_BlinkColorFlag = false;
        obj.m_StartLifting = false;
		obj.RemoveBlink();
		obj.SetDefaultScale();
		ObjectManager.m_MovingObject = null;

		CloseObjectMoveAssist();
		
        ColliderChange(obj, false);
	}
	
	/// <summary>
	/// With meshTobox true, the mesh collider is swapped for a box sized to the footprint. The box
	/// sits at z -500 so that it is hit before anything behind it. With false, a fresh mesh
	/// collider is always added.
	/// </summary>
	public void ColliderChange(ObjectManager obj, bool meshTobox) {
		var mc = obj.GetComponent<MeshCollider>();
		var bc = obj.GetComponent<BoxCollider>();
		
		if (meshTobox) {
			if(mc != null){
				Destroy(mc);
			}
			if(bc == null){
		        obj.gameObject.AddComponent<BoxCollider>();
				var o = obj.GetComponent<BoxCollider>();

				if (o != null) {
					switch(obj.m_SideDiamond) {
					case 1:
						o.center = new Vector3(0, 2, -500);
						o.size = new Vector3(4, 4, 0.2f);
						break;
					case 4:
						o.center = new Vector3(0, 4, -500);
						o.size = new Vector3(8, 8, 0.2f);
						break;
					case 9:
						o.center = new Vector3(0, 4, -500);
						o.size = new Vector3(12, 8, 0.2f);
						break;
					case 16:
						o.center = new Vector3(0, 4, -500);
						o.size = new Vector3(16, 8, 0.2f);
						break;
					}
				}
			}
		} else {
			if(bc != null)
			{
				Destroy(bc);
			}
			if(mc != null)
			{
				Destroy(mc);
			}
	        obj.gameObject.AddComponent<MeshCollider>();
		}
	}
	
	private void CreateParticle(GameObject moveobject) {
		ObjectManager om = moveobject.GetComponent<ObjectManager>();
		List<int> args = new List<int>();
		if (om != null) {
			// The grid is 30 cells wide, so +30 is the next row. For example, area 4 at id 100
			// covers 100, 99, 130 and 129.
			switch (om.m_SideDiamond) {
				case 1:
					args.Add(om.m_MapId);
					break;
				case 4:
					args.Add(om.m_MapId);
					args.Add(om.m_MapId - 1);
					args.Add(om.m_MapId + MapController.m_MapColumn);
					args.Add(om.m_MapId + MapController.m_MapColumn - 1);
					break;
				case 9:
					args.Add(om.m_MapId);
					args.Add(om.m_MapId - 1);
					args.Add(om.m_MapId - 2);
					args.Add(om.m_MapId + MapController.m_MapColumn);
					args.Add(om.m_MapId + MapController.m_MapColumn - 1);
					args.Add(om.m_MapId + MapController.m_MapColumn - 2);
					args.Add(om.m_MapId + 2 * MapController.m_MapColumn);
					args.Add(om.m_MapId + 2 * MapController.m_MapColumn - 1);
					args.Add(om.m_MapId + 2 * MapController.m_MapColumn - 2);
					break;
				case 16:
					args.Add(om.m_MapId);
					args.Add(om.m_MapId - 1);
					args.Add(om.m_MapId - 2);
					args.Add(om.m_MapId - 3);
					args.Add(om.m_MapId + MapController.m_MapColumn);
					args.Add(om.m_MapId + MapController.m_MapColumn - 1);
					args.Add(om.m_MapId + MapController.m_MapColumn - 2);
					args.Add(om.m_MapId + MapController.m_MapColumn - 3);
					args.Add(om.m_MapId + 2 * MapController.m_MapColumn);
					args.Add(om.m_MapId + 2 * MapController.m_MapColumn - 1);
					args.Add(om.m_MapId + 2 * MapController.m_MapColumn - 2);
					args.Add(om.m_MapId + 2 * MapController.m_MapColumn - 3);
					args.Add(om.m_MapId + 3 * MapController.m_MapColumn);
					args.Add(om.m_MapId + 3 * MapController.m_MapColumn - 1);
					args.Add(om.m_MapId + 3 * MapController.m_MapColumn - 2);
					args.Add(om.m_MapId + 3 * MapController.m_MapColumn - 3);
					break;
			}
			for (int i = 0; i < args.Count; i ++) {
				GameObject particle = (GameObject)Instantiate(m_PurchaseParticle);
				particle.transform.position = new Vector3(MapController.GetPositionByMapID(args[i]).x, MapController.GetPositionByMapID(args[i]).y, MapController.GetPositionByMapID(args[i]).z - 5);
				OneShot os = particle.GetComponent<OneShot>();
				if (os != null) {
					os.SetOneShot(1.8f);
				}
			}
		}
	}
	
	/// <summary>
	/// Called when the ruby purchase is approved. It replays placement once and then clears every
	/// purchase flag.
	/// </summary>
	public void PurchaseRubyResult() {
		m_RubyPurchaseOKFlag = true;
		MovingModeEnd();
		m_RubyPurchaseOKFlag = false;
		m_RubyPurchaseFlag = false;
		m_PurchaseFlag = false;
	}

	public static void SetRubyRubyPurchaseFlag(bool flag) {
		sInstance.m_RubyPurchaseFlag = flag;
	}

	void _PlayDecopartsTapAnime(GameObject obj) {
		Animation anim = obj.animation;
		if (anim == null || anim.isPlaying) {
			return;
		}
		// Plays every tap clip the object has. Nothing is played while an animation is running.
		string[] clipNames = new string[2]{
			"DecopartsTap",
			"DecopartsTap2",
		};
		foreach(var clipName in clipNames) {
			AnimationClip clip = anim.GetClip(clipName);
			if (clip == null) {
				continue;
			}
			anim.Play(clipName);
		}
	}
    
	private void _TapDecoparts(ObjectManager obj) {
		DecopartsManager dpm = obj.GetComponent<DecopartsManager>();
		if (dpm != null) {
			// Decoration with a DecopartsManager reacts only when it is usable and idle. A worker
			// is sent to it as well.
			if (dpm.CanUsing() && !dpm.IsPlayingAnimation()) {
				CatController.GotoFreeCatToDecoparts(obj);
				_PlayDecopartsTapAnime(obj.gameObject);
			}
		} else {
			_PlayDecopartsTapAnime(obj.gameObject);
		}
	}
}
