using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Runs the boot scene: title, first-play story and terms dialog, additive loading of the game
/// scene, then the camera intro, after which it destroys itself.
/// </summary>
public class BootController : MonoBehaviour
{
	public static BootController sInstance;

	public TextMeshHelper m_LoadingPercentText;
	public GameObject m_LoadingBg;
	public GameObject m_LoadingMeter;
	public GameObject m_LoadingString;
	public exSpriteBorder m_Meter;
	public Opening m_opening;
	public GameObject m_whiteBg;

	[SerializeField] private Title title;
	
	/// <summary>
	/// FallingProgress past this fraction lets the camera move start while the fall is still
	/// playing; the "2" set is used on later launches.
	/// </summary>
	[SerializeField] private float startMoveCameraPersent = 0.8f;
	[SerializeField] private float gameCameraMoveTime     = 2.0f;
	[SerializeField] private Vector3 gameCameraMove = new Vector3(0.0f, 0.0f, 0.0f);
	[SerializeField] private float	gameCameraSize  = 15.0f;
	
	[SerializeField] private float startMoveCameraPersent2 = 0.6f;
	[SerializeField] private float gameCameraMoveTime2     = 2.0f;
	[SerializeField] private Vector3 gameCameraMove2       = new Vector3(0.0f, 25.0f, 0.0f);
	[SerializeField] private float	gameCameraSize2        = 15.0f;
	
	[SerializeField] private float		uiFadeinTime = 3.0f;
	
	[SerializeField] private float		firstPlayTitleFadeoutTime  = 2.0f;
	[SerializeField] private float		secondPlayTitleFadeoutTime = 1.0f;
	[SerializeField] private bool		syncSecondFadeout          = true;
	
	private bool		startGameBlocked = true;
	[SerializeField] private iTween.EaseType	cameraPositionEase = iTween.EaseType.linear;
	[SerializeField] private iTween.EaseType	cameraSizeEase     = iTween.EaseType.linear;
	
	
	[SerializeField] private Camera titleCamera;
	
	[SerializeField] private UnityEngine.Material[] useMaterials;
	public exSprite		titleBg;
	
	public Camera		openingCamera;
	
	/// <summary>
	/// False while the boot scene is running; set back to true at the end of StartGame.
	/// </summary>
	public static bool	QuitBootScene = true;


	public GameObject	Loading;
	public GameObject	Opening;

	Vector3 m_PrevInputPosition;

	public AgreementDialog m_AgreementDialog;

	public GameObject	NetWorkIcon;
	
	public GameObject	m_FriendButton;
	
	private bool	firstPlay;
	
	private AsyncOperation		loadingAsyncOperation;
	
	private void Awake()
	{
		sInstance = this;
		
		TextureManager.Retains(useMaterials);
		
		this.Opening.SetActive(false);
		NetWorkIcon.SetActive(false);
		
		m_AgreementDialog.gameObject.SetActive(false);
		
		firstPlay = PrefsAccessor.GetFirstActive();
		m_LoadingString.SetActive (false);
		m_LoadingMeter.SetActive (false);
		if(firstPlay)
		{
			title.SetEnabledObject(false);
			
			m_whiteBg.SetActive(true);
		}
	}
	
	private void Start()
	{
		TutorialLine.StopTutorial = true;
		
		StartCoroutine(LoadingStart());
		
		QuitBootScene = false;
	}
	
	private IEnumerator _WaitStartGame()
	{
		if(title == null)
		{
			yield break;
		}
		// Waits for the title's start flag, then one more frame.
		while(!title.StartGame)
		{
			yield return null;
		}
		
		yield return null;
	}
	
	private IEnumerator LoadingStart()
	{
		title.CloseUI();
		TouchController.m_TouchableFlag = false;
		
		if(firstPlay)
		{
            if (Native.CheckReferrerSendToAppBrowser())
                yield return null;
			
			yield return StartCoroutine(Title.PlayOpeningMovie());
			
			m_whiteBg.SetActive(false);
			
			yield return null;
			title.PlayBGM();
			
			// The terms dialog stays until the web request sets m_CreateFlag, then waits for the
			// close animation before hiding.
			if(PrefsAccessor.GetUserCreateSccess() == false)
			{
				m_AgreementDialog.gameObject.SetActive(true);
				m_AgreementDialog.OpenAnimation();

				while(WebRequest.sInstance.m_CreateFlag == false)
				{
					yield return null;
				}

				m_AgreementDialog.CloseAnimation();
				
				while(m_AgreementDialog.animation.IsPlaying("CloseDialog"))
				{
					yield return null;
				}
			
				m_AgreementDialog.gameObject.SetActive(false);
				yield return new WaitForSeconds(0.5f);
			}

			title.SetEnabledObject(true);
			yield return new WaitForSeconds(1.5f);
			if(title != null)
			{
				title.OpenUI();
			}

			GameController.OpenLogInBonus(false);
			
			m_opening.SetupPictureStory();
			
			yield return StartCoroutine(_WaitStartGame());
		}
		else
		{
			GameController.OpenLogInBonus(false);	
			m_LoadingBg.SetActive(true);
			
			m_opening.SetupFall();
			yield return null;
		}
		
		Loading.SetActive(true);
		this.Opening.SetActive(true);
		
		loadingAsyncOperation = Application.LoadLevelAdditiveAsync("game");
		// The game scene loads in the background but is kept from activating until the intro and
		// start press are done.
		loadingAsyncOperation.allowSceneActivation = false;
		
		if(firstPlay)
		{
			title.StopShootingStarEmit();
			
			m_LoadingMeter.SetActive(false);
			yield return StartCoroutine(title.Fadeout(firstPlayTitleFadeoutTime, m_LoadingBg.GetComponent<exSprite>()));
			
			m_opening.PlayPictureStory();
			while(m_opening.IsPictureStoryPlaying)
			{
				yield return null;
			}
		}
		else
		{
			title.PlayBGM();
			title.SetEnabledObject(true);
			yield return new WaitForSeconds(1.0f);
			if(title != null)
			{
				title.OpenUI();
			}
			yield return new WaitForSeconds(1.0f);
			m_LoadingMeter.SetActive(true);
			yield return StartCoroutine(_WaitStartGame());
		}

		// Dialogs from the game scene are hidden before it activates.
		_InactiveDialog();
		
		loadingAsyncOperation.allowSceneActivation = true;
		yield return StartCoroutine(_ShowLoading());
		
		// The camera coroutine sets up its start pose, then waits until the fall passes the
		// threshold or ends.
		startGameBlocked = true;
		StartCoroutine(StartGame(firstPlay ? gameCameraMoveTime : gameCameraMoveTime2));
		
		if(firstPlay == false)
		{
			var	fadeoutRoutine = title.Fadeout(secondPlayTitleFadeoutTime, m_LoadingBg.GetComponent<exSprite>());
			
			if(syncSecondFadeout)
			{
				yield return StartCoroutine(fadeoutRoutine);
			}
			else
			{
				StartCoroutine(fadeoutRoutine);
			}
		}
		m_opening.PlayFall(firstPlay);

		while(m_opening.IsFalling)
		{
			float	progress = m_opening.FallingProgress;
			
			if (progress > (firstPlay ? startMoveCameraPersent : startMoveCameraPersent2))
			{
				startGameBlocked = false;
			}
			yield return null;
		}
		startGameBlocked = false;
	}

	///////////////////////////////////////////////////////////
	private void _UpdateLoadingParsent(float per)
	{
		// per is 0 to 1 and scales the meter's y; the text shows it as a whole percent, e.g. 0.57
		// gives "57".
		m_Meter.scale = new Vector2(1.0f, per);
		m_LoadingPercentText.SetText(((int)(per * 100.0f)).ToString());
	}

	private IEnumerator _ShowLoading()
	{
		if (loadingAsyncOperation == null)
			yield break;

		m_LoadingMeter.SetActive (true);
		m_LoadingString.SetActive(true);

		do
		{
			// Unity stops progress at 0.9 while activation is held, so +0.1 shows up to 99%, never
			// 100%.
			float	per = Mathf.Clamp(loadingAsyncOperation.progress + 0.1f, 0.0f, 0.99f);
			
			Debug.Log((per * 100.0f) + "%");

			_UpdateLoadingParsent(per);
			yield return new WaitForSeconds(0.0f);

		} while (!loadingAsyncOperation.isDone);

		m_LoadingMeter.SetActive (false);
		m_LoadingString.SetActive (false);
	}

	private void _DestoryTitleObject()
	{
		if(title != null)
		{
			Destroy(title.gameObject);
		}
	}

	/// <summary>
	/// The game camera starts offset in position and orthographic size and eases to where the scene
	/// placed it over time seconds.
	/// </summary>
	private IEnumerator StartGame(float time)
	{
		GameObject	uiCamera   = GameObject.Find("UICamera");
		GameObject	gameCamera = GameObject.Find("GameCamera");
		
		uiCamera.SetActive(false);
		if(titleCamera != null)
		{
			Destroy(titleCamera.gameObject);
		}
		
		Vector3	endPosition  = gameCamera.transform.position;
		// The game camera's current pose is the end point, so gameCameraMove and gameCameraSize
		// are offsets from it.
		Vector3	beginPosition= endPosition + (firstPlay ? gameCameraMove : gameCameraMove2);
		
		float	endCameraSize   = gameCamera.camera.orthographicSize;
		float	beginCameraSize = endCameraSize + (firstPlay ? gameCameraSize : gameCameraSize2);
		
		var	positionEaseFunction = Tween.GetEasingFunctionVector3(cameraPositionEase);
		var	sizeEaseFunction     = Tween.GetEasingFunction(cameraSizeEase);
		
		gameCamera.transform.position = beginPosition;
		gameCamera.camera.orthographicSize = beginCameraSize;
		
		while(startGameBlocked)
		{
			yield return null;
		}

		float	t = 0.0f;
		while(t < time)
		{
			t += Time.deltaTime;
			
			float	ratio = t / time;
			
			gameCamera.transform.position = positionEaseFunction(beginPosition, endPosition, ratio);
			gameCamera.camera.orthographicSize = sizeEaseFunction(beginCameraSize, endCameraSize, ratio);
			
			yield return null;
		}
		gameCamera.transform.position      = endPosition;
		gameCamera.camera.orthographicSize = endCameraSize;
		
		uiCamera.SetActive(true);
		
		// The UI camera opens at size 150 and springs elastically back to its own size over
		// uiFadeinTime.
		float		uiCameraSizeBegin = 150;
		float		uiCameraSizeEnd   = uiCamera.camera.orthographicSize;
		
		uiCamera.camera.orthographicSize = uiCameraSizeBegin;
		
		
		t = 0.0f;
		while(t < uiFadeinTime)
		{
			float		ratio = Mathf.Clamp01(t / uiFadeinTime);
			
			t += Time.deltaTime;
			uiCamera.camera.orthographicSize = Tween.easeOutElastic(uiCameraSizeBegin, uiCameraSizeEnd, ratio);
			
			yield return null;
		}
		uiCamera.camera.orthographicSize = uiCameraSizeEnd;
		
		
		// Touch input stays off from the start of LoadingStart until the UI has settled.
		TouchController.m_TouchableFlag = true;
		
		GameObject.Find("BgParent").GetComponentsInChildren<exSpriteBorder>(true)[0].renderCamera = uiCamera.camera;

		_DestoryTitleObject();
		
		QuitBootScene = true;
		// Ends the boot scene by destroying its objects and releasing the materials retained in
		// Awake.
		_Quit();
	}
	
	private void _Quit()
	{
		UnityEngine.Object.Destroy(this.Loading);
		UnityEngine.Object.Destroy(this.Opening);
		
		UnityEngine.Object.Destroy(NetWorkIcon);
		
		UnityEngine.Object.Destroy(m_AgreementDialog.gameObject);
		
		TextureManager.Releases(useMaterials);
		
		UnityEngine.Object.Destroy(gameObject);
	}
	
	///////////////////////////////////////////////////////////
	private	void _InactiveDialog()
	{
		string	[] defaultDialog = new string[]
		{
			"DialogAgreement",
			"DialogChargeProtection",
			"DialogConfig",
			"DialogFriend",
			"DialogNetworkError",
			"DialogNetworkNoConnection",
			"DialogOk",
			"DialogSerialInput",
			"DialogWebView"
		};
		
		foreach(var dialogName in defaultDialog)
		{
			GameObject	go = GameObject.Find(dialogName);
			if(go == null || go.activeSelf == false)
			{
				continue;
			}
			go.SetActive(false);
		}
		
		PanelManager.ResetStaticValues();
	}
	
	
	
	
	
	///////////////////////////////////////////////
	public void CheckTouch()
	{
		Ray ray = openingCamera.ScreenPointToRay (Input.mousePosition);
		RaycastHit hit;
		if (Physics.Raycast (ray, out hit)) {
			TouchPhase phase = TouchPhase.Canceled;
			Vector3 inputPosition = Vector3.zero;
			if (Input.touchCount > 0) {	// 実機
				phase = Input.GetTouch (0).phase;
				inputPosition = Input.GetTouch (0).position;
			} else if (Input.GetMouseButtonDown (0)) {	// エディタ（タッチ）
				phase = TouchPhase.Began;
				m_PrevInputPosition = Input.mousePosition;
			} else if (m_PrevInputPosition == Input.mousePosition && Input.GetMouseButton (0)) {	// エディタ（タッチ＋静止）
				phase = TouchPhase.Stationary;
				inputPosition = Input.mousePosition;
			} else if (m_PrevInputPosition != Input.mousePosition && Input.GetMouseButton (0)) {	// エディタ（タッチ＋移動）
				phase = TouchPhase.Moved;
				inputPosition = Input.mousePosition;
			} else if (Input.GetMouseButtonUp (0)) {	// エディタ（リリース）
				phase = TouchPhase.Ended;
			}
			
			// 押下開始
			if (phase == TouchPhase.Began) {
				ButtonManager button = hit.transform.GetComponent<ButtonManager> ();
				if (Input.touchCount > 0)
					m_PrevInputPosition = inputPosition;

				switch (hit.transform.tag)
                {
				    case "Button":
				    case "ScrollerButton":
					    if (button != null)
                        {
						    ButtonCheck (button, "Began", false);
					    }
					    break;
				    case "NonAnimButton":
					    if (button != null)
                        {
						    ButtonCheck (button, "Began", true);
					    }
					    break;
				    case "TransparentButton":
					    if (button != null)
                        {
						    button.OnTouchBeganCallBack ();
					    }
					    break;
				    case "UIObject":
					    break;
				    default:
					    break;
				}
			} else if (phase == TouchPhase.Ended) {	// リリース
				ButtonManager button = hit.transform.GetComponent<ButtonManager> ();
				
				switch (hit.transform.tag) {
				case "Button":
					if (button != null) {
						ButtonCheck (button, "Ended", false);
					}
					break;
				case "NonAnimButton":
					if (button != null) {
						ButtonCheck (button, "Ended", true);
					}
					break;
				// Unlike the other tags, no null check on the button here; ButtonCheck ignores a
				// null button.
				case "ScrollerButton":
					ButtonCheck (button, "Ended", false);
					break;
				case "TransparentButton":
					if (button != null) {
						button.OnTouchEndCallBack ();
					}
					break;
				default:
					break;
				}
			}
		}

	}

	public void ButtonCheck(ButtonManager button, string touchType, bool nonAnim = false)
	{
		if (button != null) {
			switch (touchType) {
			case "Began":
				if (button.MethodToInvoke != null) {
					button.OnTouchBeganCallBack ();
				}
				if (!nonAnim) {
					button.StartAnimation ("Press");
				}
				break;
			case "Moved":
				if (button.MethodToMoved != null) {
					button.OnTouchMoveCallBack ();
				}
				if (!nonAnim) {
					button.StartAnimation ("Release");
				}
				break;
			case "Ended":
				if (button.MethodToEnded != null) {
					button.OnTouchEndCallBack ();
				}
				if (!nonAnim) {
					button.StartAnimation ("Release");
				}
				break;
			default:
				break;
			}
		}
	}

	///////////////////////////////////////////////
	public	void CanInviteSccess()
	{
		FrindButtonOn ();
	}
	
	public void FrindButtonOn()
	{
		m_FriendButton.SetActive (true);
	}
	
	public void FrindButtonOff()
	{
		m_FriendButton.SetActive (false);
	}
}
