using System;
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Central hub for the tutorial lines attached to this object. Game code reports player actions
/// through the static On... methods, and this controller forwards each one to the current step of
/// every line. It also owns the shared tutorial UI: the dialog, speech bubbles, ghost hand and
/// camera pans.
/// </summary>
public class TutorialController : MonoBehaviour
{
    /// <summary>
    /// Receives the speech object when a speech bubble finishes.
    /// </summary>
    public delegate void SpeechCallBack(GameObject obj);
    public static TutorialController sInstance;

    public Camera m_UICamera;
    public Transform m_TutoGhostHandParent;
    public exSprite m_TutoGhostHand;
    public exSprite m_CloseButton;
    public exSpriteBorder m_BgPaper;
    public TutorialBlackBackGround m_BgBlack;
    public GameObject m_ShopButton;
    public GameObject m_CatHouse;
    public GameObject m_OrderLineButton;
    public TextMeshHelper m_TutoDialogTitle;
    public TextMeshHelper m_TutoDialogComment;
    string m_OpenAnimation="OpenDialog";
    string m_CloseAnimation="CloseDialog";

    private bool m_MoveCameraFlag;
    private float m_MoveCameraDeltaTime;
    private float m_DefCoefficient = 1.0f;
    private float m_Coefficient;
    private Vector3 m_GameCameraNowPosition;
    private Vector3 m_GameCameraFromPosition;
    private Vector3 m_GameCameraToPosition;
    private float m_GameCameraFromSize;
    private float m_GameCameraToSize;
    private GameObject m_TargetArrowPrefab;
    private bool m_VisitorRunningFlag;
    public int m_AdvertiseLimitLevel = 5;
    public float m_AdvertiseZoomTime = 1.0f;
    public float m_AdvertiseZoomInterval = 1.0f;
    public float m_AdvertiseZoomPixel = 10;
    public int m_ShopScrollLvMax = 8;
    public GameObject m_VisitorCat;
    public GameObject m_SpeechCat;
    public GameObject m_SpeechNoBgCat;
    public GameObject m_SpeechAkindoCat;
    public GameObject m_SpeechVisitorCat;
    public GameObject m_animeCutPrefab;
    public GameObject m_animeSeedPrefab;
    public GameObject m_animeSeed2Prefab;
    public GameObject m_animeFeedstuffPrefab;
    public GameObject m_animeBeekeepingPrefab;
    public GameObject m_animeOrderPrefab;
    public GameObject m_animeBananaPrefab;
    public GameObject m_animeAddDecoPartsPrefab;
    public GameObject m_twiceCropPrefab;
    public GameObject m_feedstuff2Prefab;
    public GameObject m_bee2Prefab;
    public GameObject m_bakeryPrefab;
    public GameObject m_orderFormPrefab;

    private bool m_MoveToVisiterSetPointFlag;

    public bool UnlockedOpenPlayerShop = false;

	List<TutorialLine> m_tutorialLines = new List<TutorialLine>();

    /// <summary>
    /// Returns true when the list is empty, for example when SkipTutorial prevented any lines from
    /// being added.
    /// </summary>
    public static bool IsEnded()
    {
        foreach (TutorialLine line in TutorialController.sInstance.m_tutorialLines)
        {
            if (!line.IsEnded()) return false;
        }
        return true;
    }
    // Use this for initialization
    void Awake()
    {
        // On a friend's island no tutorial runs. The object is destroyed before sInstance is
        // assigned, so the static helpers keep their null checks and early returns.
        if (FriendIslandController.In()) {
            GameObject.Destroy(gameObject);
            return;
        }
        sInstance = this;
        m_BgPaper.gameObject.SetActive(false);
        // Only the title background and comment text stay active inside the dialog paper. Every
        // other child starts hidden and must be shown explicitly.
        string[] names = new string[] { "TitleBg", "CommentText" };
        foreach (Transform childTransform in m_BgPaper.gameObject.transform) {
            GameObject child = childTransform.gameObject;
            string name = child.name;
            if (Array.IndexOf(names, name) == -1)
            {
                child.SetActive(false);
            }
        }
		if (Property.debugMenu) gameObject.AddComponent<DebugMenu>();
    }
    // Use this for initialization
    void Start()
    {
        _TutorialStart();
    }
    void _TutorialStart() {
        if (Property.SkipTutorial) return;
		// Lines are found as components on this same GameObject, so adding a line means adding its
		// component here.
		m_tutorialLines.AddRange(GetComponents<TutorialLine>());
		bool isChildTutorialStarted = false;
		// Iterate over a copy, because a line's TutorialStart may call QuitTutorialLine and remove
		// itself from m_tutorialLines. Removing from the list while looping over it directly would
		// throw InvalidOperationException.
		List<TutorialLine> lines = new List<TutorialLine>(m_tutorialLines);
		foreach (TutorialLine line in lines)
		{
            // Uses |= rather than ||, so every line still gets TutorialStart even after an earlier
            // one returns true.
            isChildTutorialStarted |= line.TutorialStart(this);
        }
        // The shop button stays hidden only when no line started a tutorial and the player is at
        // level 2 or below. Any started line leaves it visible, so that tutorial can decide when
        // to show it.
        if (!isChildTutorialStarted && PlayerController.GetLevel() <= 2)
        {
            m_ShopButton.SetActive(false);
        }
        // The order form button stays hidden until every line reports "UnlockOrderFormButton" as
        // ended. With SkipTutorial set, this method returns earlier and the button is left as
        // placed in the scene.
        if (!IsTutorialEnd("UnlockOrderFormButton"))
        {
            m_OrderLineButton.SetActive(false);
        }
    }
    // Update is called once per frame
    void Update()
    {
        if (m_MoveCameraFlag)
        {
            // m_Coefficient scales progress per second. With 1.0 the pan takes one second, with
            // 2.0 it takes half a second, and with 0.5 it takes two seconds.
            m_MoveCameraDeltaTime += Time.deltaTime * m_Coefficient;
            // Clamping to exactly 1.0 is what lets the equality check below end the pan. Without
            // it the value would overshoot and the pan would never stop.
            if (m_MoveCameraDeltaTime >= 1.0f) m_MoveCameraDeltaTime = 1.0f;
            MoveCamera();
            // MoveCamera has already run with t = 1, so the camera sits exactly on the target
            // before the flag is cleared.
            if (m_MoveCameraDeltaTime == 1.0f)
            {
                m_MoveCameraFlag = false;
                m_MoveCameraDeltaTime = 0;
            }
            // Any touch while touching is allowed cancels the pan. The camera stays wherever it
            // had reached, and the player's drag takes over.
            if (TouchController.m_TouchableFlag && TouchController.GetTouchingFlag())
            {
                m_MoveCameraFlag = false;
                m_MoveCameraDeltaTime = 0;
            }
        }

        // The tutorial arrow on the shop button is hidden whenever a panel or the facility pop-up
        // is open, so it does not point through them. This is re-evaluated every frame, even when
        // no tutorial is running.
        TutorialArrowObject.ShowOnShopButton = !(PanelManager.IsVisible() || (UIController.sInstance.m_FacilityPopUp.activeSelf));
    }

    private void MoveCamera()
    {
        TouchController.sInstance.m_GameCamera.transform.position = Vector3.Lerp(m_GameCameraFromPosition, m_GameCameraToPosition, m_MoveCameraDeltaTime);
        TouchController.sInstance.m_GameCamera.orthographicSize = Mathf.Lerp(m_GameCameraFromSize, m_GameCameraToSize, m_MoveCameraDeltaTime);
        // The touch assist camera is kept at the same size as the game camera, so touches map onto
        // the same world area.
        TouchController.sInstance.m_TouchAssistCamera.orthographicSize = TouchController.sInstance.m_GameCamera.orthographicSize;
    }

    public void ButtonReleased(ButtonManager iButton)
    {
        switch (iButton.name)
        {
            // Closing the dialog plays the paper and black background close animations. Then every
            // line's current step is told, whatever its state, unlike the other event paths, which
            // only notify running steps.
            case "CloseButton":
                PanelManager p = m_BgPaper.GetComponent<PanelManager>();
                if (p != null)
                {
                    p.PlayCloseAnimation(m_CloseAnimation,null);
                }
                m_BgBlack.SetCloseAnima();
                foreach (TutorialLine line in m_tutorialLines)
                {
                    TutorialBase tuto = line.CurrentTutorial;
                    if (tuto != null)
                    {
                        tuto.OnCloseButtonOnPanel();
                    }
                }
                break;
        }
    }
	
    public void ActiveShopButton()
    {
        m_ShopButton.SetActive(true);
    }

    public bool IsActivedShopButton()
    {
        return m_ShopButton.activeSelf;
    }

    public void ActiveOrderLineButton()
	{
		m_OrderLineButton.SetActive(true);
    }

    /// <summary>
    /// Closes all pop-ups first so nothing covers the point being shown, then pans at the default
    /// speed.
    /// </summary>
    public void SetMoveCamera(Vector3 position, float cameraSize = -1)
    {
        UIController.AllPopUpClose();
        SetMoveCameraWithCoefficient(position, m_DefCoefficient, cameraSize);
    }

    public void SetMoveCameraWithCoefficient(Vector3 position, float coefficient, float cameraSize = -1)
    {
        Camera gameCamera = TouchController.sInstance.m_GameCamera;
        // Captures the start from the camera's current position, so a new call made mid-pan
        // continues smoothly from where the camera is.
        m_GameCameraNowPosition = gameCamera.transform.position;
        m_GameCameraFromPosition = m_GameCameraNowPosition;
        // Keeps the camera's own depth, so only x and y move. A target with a different z would
        // otherwise pull the camera off its plane.
        position.z = m_GameCameraNowPosition.z;
        // From and to sizes are set equal, so the pan keeps the current zoom and only moves the
        // position.
        m_GameCameraFromSize = m_GameCameraToSize = gameCamera.orthographicSize;
        m_GameCameraToPosition = position;
        m_Coefficient = coefficient;
        m_MoveCameraFlag = true;
    }

    public void SetSpeech(GameObject prefab, SpeechCallBack callback,string SpeechId,float delay=0f)
    {
        // The bubble is placed one unit nearer on z than this object, so it draws in front of it.
        Vector3 pos = transform.localPosition;
        GameObject speechObj = (GameObject)GameObject.Instantiate(prefab);
        speechObj.transform.localPosition = new Vector3(pos.x, pos.y, pos.z - 1);
        SpeechManager manager = speechObj.GetComponent<SpeechManager>();
        // SpeechManager is expected on the prefab. The callback receives the speech object when
        // the bubble is done.
        manager.SetParam(callback, SpeechId, m_UICamera, delay);
    }

    public void DeactiveGhostHand()
    {
		m_TutoGhostHandParent.gameObject.SetActive(false);
		m_TutoGhostHand.gameObject.SetActive(false);
    }

    /// <summary>
    /// The parent carries the position and the child sprite plays the animation. Both must be
    /// active for the hand to appear.
    /// </summary>
    public void ActiveGhostHand(Vector3 pos, string animation_name)
    {
		m_TutoGhostHandParent.transform.position = pos;
		m_TutoGhostHandParent.gameObject.SetActive(true);
		m_TutoGhostHand.gameObject.SetActive(true);
		m_TutoGhostHand.animation.Play(animation_name);
    }

    /// <summary>
    /// Title and text are lookup keys, not displayed text.
    /// </summary>
    public void SetDialog(string title, string text)
    {
        m_BgBlack.SetOpenAnima();
        m_BgPaper.gameObject.SetActive(true);

        m_TutoDialogTitle.SetTextByKeyString(title, true);
        m_TutoDialogComment.SetTextByKeyString(text, true);
        PanelManager p = m_BgPaper.GetComponent<PanelManager>();
        if (p != null)
        {
            p.PlayOpenAnimation(m_OpenAnimation, p);
        }
    }
    /// <summary>
    /// Static and null-safe, so steps can call it even when no controller exists.
    /// </summary>
    public static void ActiveCloseButton()
    {
        if (sInstance == null) return;
        GameObject obj = sInstance.m_CloseButton.gameObject;
        obj.SetActive(true);
        obj.animation.Play("NextBtnAnimation");
    }
    public static bool IsTutorialEnd(string tutorialName)
    {
        // With no controller present, every tutorial counts as ended, so features gated on a
        // tutorial are not locked.
        if (sInstance == null) return true;
		// A tutorial counts as ended only if every line agrees. With an empty list the result
		// stays true.
		bool result = true;
		foreach (TutorialLine line in sInstance.m_tutorialLines)
		{
			result &= line.IsTutorialEnd(tutorialName);
		}
        return result;
    }
	/// <summary>
	/// Once removed, a line no longer receives events and no longer counts in IsTutorialEnd or
	/// IsEnded.
	/// </summary>
	public static void QuitTutorialLine(TutorialLine line)
	{
		if (sInstance == null) return;
		sInstance.m_tutorialLines.Remove(line);
	}
	/// <summary>
	/// Every event forwarder below follows the same rule. It does nothing without a controller, and
	/// only a line's current step in the RUNNING state receives the event. Finished, waiting or
	/// absent steps ignore it.
	/// </summary>
	public static void OnOpenShopDialog()
	{
		if (sInstance == null) return;
		foreach (TutorialLine line in sInstance.m_tutorialLines)
		{
			TutorialBase tuto = line.CurrentTutorial;
			if (tuto != null && tuto.CurrentState == TutorialBase.State.RUNNING)
			{
				tuto.OnOpenShopDialog();
			}
		}
    }
    public static void OnCloseShopDialog()
    {
        if (sInstance == null) return;
        foreach (TutorialLine line in sInstance.m_tutorialLines)
        {
            TutorialBase tuto = line.CurrentTutorial;
            if (tuto != null && tuto.CurrentState == TutorialBase.State.RUNNING)
            {
                tuto.OnCloseShopDialog();
            }
        }
    }
    public static void OnOpenShopTab(ShopType type)
	{
		if (sInstance == null) return;
		foreach (TutorialLine line in sInstance.m_tutorialLines)
		{
			TutorialBase tuto = line.CurrentTutorial;
			if (tuto != null && tuto.CurrentState == TutorialBase.State.RUNNING)
			{
				tuto.OnOpenShopTab(type);
			}
		}
	}
    public static void OnShopButtonReleased(string buttonName, string name, bool purchase)
	{
		if (sInstance == null) return;
		foreach (TutorialLine line in sInstance.m_tutorialLines)
		{
			TutorialBase tuto = line.CurrentTutorial;
			if (tuto != null && tuto.CurrentState == TutorialBase.State.RUNNING)
			{
				tuto.OnShopButtonReleased(buttonName, name, purchase);
			}
		}
	}
	public static void OnAssistButtonCancel(ObjectManager target)
	{
		if (sInstance == null) return;
		foreach (TutorialLine line in sInstance.m_tutorialLines)
		{
			TutorialBase tuto = line.CurrentTutorial;
			if (tuto != null && tuto.CurrentState == TutorialBase.State.RUNNING)
			{
				tuto.OnAssistButtonCancel(target);
			}
		}
    }
    public static void OnAssistButtonDecide(ObjectManager target)
    {
        if (sInstance == null) return;
        foreach (TutorialLine line in sInstance.m_tutorialLines)
        {
            TutorialBase tuto = line.CurrentTutorial;
            if (tuto != null && tuto.CurrentState == TutorialBase.State.RUNNING)
            {
                tuto.OnAssistButtonDecide(target);
            }
        }
    }
    /// <summary>
    /// Level-up goes to every line itself rather than to its current step, so a line can start or
    /// advance a step even when none is running.
    /// </summary>
    public static void OnLevelUp()
    {
        if (sInstance == null) return;
        foreach (TutorialLine line in sInstance.m_tutorialLines)
        {
            line.OnLevelUp();
        }
    }
    public static void OnFinishBGOpen() 
    {
        if (sInstance == null) return;
        foreach (TutorialLine line in sInstance.m_tutorialLines)
        {
            TutorialBase tuto = line.CurrentTutorial;
            if (tuto != null && tuto.CurrentState == TutorialBase.State.RUNNING)
            {
                tuto.OnFinishBGOpen();
            }
        }
	}
	public static void OnHarvest(FieldManager field)
	{
		if (sInstance == null) return;
		foreach (TutorialLine line in sInstance.m_tutorialLines)
		{
			TutorialBase tuto = line.CurrentTutorial;
			if (tuto != null && tuto.CurrentState == TutorialBase.State.RUNNING)
			{
				tuto.OnHarvest(field);
			}
		}
    }
    public static void OnTapField(FieldManager field)
    {
        if (sInstance == null) return;
        foreach (TutorialLine line in sInstance.m_tutorialLines)
        {
            TutorialBase tuto = line.CurrentTutorial;
            if (tuto != null && tuto.CurrentState == TutorialBase.State.RUNNING)
            {
                tuto.OnTapField(field);
            }
        }
    }
    public static void OnPopUpOpen(Tutorial.PopupType type, string name)
    {
        if (sInstance == null) return;
        foreach (TutorialLine line in sInstance.m_tutorialLines)
        {
            TutorialBase tuto = line.CurrentTutorial;
            if (tuto != null && tuto.CurrentState == TutorialBase.State.RUNNING)
            {
                tuto.OnPopUpOpen(type, name);
            }
        }
    }
    public static void OnPopUpClose(Tutorial.PopupType type)
    {
        if (sInstance == null) return;
        foreach (TutorialLine line in sInstance.m_tutorialLines)
        {
            TutorialBase tuto = line.CurrentTutorial;
            if (tuto != null && tuto.CurrentState == TutorialBase.State.RUNNING)
            {
                tuto.OnPopUpClose(type);
            }
        }
    }
    public static void OnSeed(FieldManager field, ItemList item)
    {
        if (sInstance == null) return;
        foreach (TutorialLine line in sInstance.m_tutorialLines)
        {
            TutorialBase tuto = line.CurrentTutorial;
            if (tuto != null && tuto.CurrentState == TutorialBase.State.RUNNING)
            {
                tuto.OnSeed(field, item);
            }
        }
    }
    public static void OnTapPopupItem(string name)
    {
        if (sInstance == null) return;
        foreach (TutorialLine line in sInstance.m_tutorialLines)
        {
            TutorialBase tuto = line.CurrentTutorial;
            if (tuto != null && tuto.CurrentState == TutorialBase.State.RUNNING)
            {
                tuto.OnTapPopupItem(name);
            }
        }
    }
    public static void OnOpenPlayerShop()
    {
        if (sInstance == null) return;
        foreach (TutorialLine line in sInstance.m_tutorialLines)
        {
            TutorialBase tuto = line.CurrentTutorial;
            if (tuto != null && tuto.CurrentState == TutorialBase.State.RUNNING)
            {
                tuto.OnOpenPlayerShop();
            }
        }
    }
    public static void OnPreOpenPlayerShop()
    {
        if (sInstance == null) return;
        foreach (TutorialLine line in sInstance.m_tutorialLines)
        {
            TutorialBase tuto = line.CurrentTutorial;
            if (tuto != null && tuto.CurrentState == TutorialBase.State.RUNNING)
            {
                tuto.OnPreOpenPlayerShop();
            }
        }
    }
    public static void OnTapOrderChara()
    {
        if (sInstance == null) return;
        foreach (TutorialLine line in sInstance.m_tutorialLines)
        {
            TutorialBase tuto = line.CurrentTutorial;
            if (tuto != null && tuto.CurrentState == TutorialBase.State.RUNNING)
            {
                tuto.OnTapOrderChara();
            }
        }
    }
    public static void OnClearOrder()
    {
        if (sInstance == null) return;
        foreach (TutorialLine line in sInstance.m_tutorialLines)
        {
            TutorialBase tuto = line.CurrentTutorial;
            if (tuto != null && tuto.CurrentState == TutorialBase.State.RUNNING)
            {
                tuto.OnClearOrder();
            }
        }
    }
    public static void OnCloseShopOrderDialog()
    {
        if (sInstance == null) return;
        foreach (TutorialLine line in sInstance.m_tutorialLines)
        {
            TutorialBase tuto = line.CurrentTutorial;
            if (tuto != null && tuto.CurrentState == TutorialBase.State.RUNNING)
            {
                tuto.OnCloseShopOrderDialog();
            }
        }
    }
    public static void OnGrowth(AnimalManager animal)
    {
        if (sInstance == null) return;
        foreach (TutorialLine line in sInstance.m_tutorialLines)
        {
            TutorialBase tuto = line.CurrentTutorial;
            if (tuto != null && tuto.CurrentState == TutorialBase.State.RUNNING)
            {
                tuto.OnGrowth(animal);
            }
        }
    }
    public static void OnGrowth(TreeManager tree)
    {
        if (sInstance == null) return;
        foreach (TutorialLine line in sInstance.m_tutorialLines)
        {
            TutorialBase tuto = line.CurrentTutorial;
            if (tuto != null && tuto.CurrentState == TutorialBase.State.RUNNING)
            {
                tuto.OnGrowth(tree);
            }
        }
    }
    public static void OnFeed(AnimalManager animal)
    {
        if (sInstance == null) return;
        foreach (TutorialLine line in sInstance.m_tutorialLines)
        {
            TutorialBase tuto = line.CurrentTutorial;
            if (tuto != null && tuto.CurrentState == TutorialBase.State.RUNNING)
            {
                tuto.OnFeed(animal);
            }
        }
    }
    public static void OnCompletionItem(ItemList item)
    {
        if (sInstance == null) return;
        foreach (TutorialLine line in sInstance.m_tutorialLines)
        {
            TutorialBase tuto = line.CurrentTutorial;
            if (tuto != null && tuto.CurrentState == TutorialBase.State.RUNNING)
            {
                tuto.OnCompletionItem(item);
            }
        }
    }
    public static void OnBuildCompletion(Tutorial.BuildingType type)
    {
        if (sInstance == null) return;
        foreach (TutorialLine line in sInstance.m_tutorialLines)
        {
            TutorialBase tuto = line.CurrentTutorial;
            if (tuto != null && tuto.CurrentState == TutorialBase.State.RUNNING)
            {
                tuto.OnBuildCompletion(type);
            }
        }
    }
    public static void OnTapButton(Tutorial.ButtonType type)
    {
        if (sInstance == null) return;
        foreach (TutorialLine line in sInstance.m_tutorialLines)
        {
            TutorialBase tuto = line.CurrentTutorial;
            if (tuto != null && tuto.CurrentState == TutorialBase.State.RUNNING)
            {
                tuto.OnTapButton(type);
            }
        }
    }
    public static void OnOrderShopFinishOpen(OrderShopCatManager cat)
    {
        if (sInstance == null) return;
        foreach (TutorialLine line in sInstance.m_tutorialLines)
        {
            TutorialBase tuto = line.CurrentTutorial;
            if (tuto != null && tuto.CurrentState == TutorialBase.State.RUNNING)
            {
                tuto.OnOrderShopFinishOpen(cat);
            }
        }
    }
    public static void OnFruitCut(ItemList item)
    {
        if (sInstance == null) return;
        foreach (TutorialLine line in sInstance.m_tutorialLines)
        {
            TutorialBase tuto = line.CurrentTutorial;
            if (tuto != null && tuto.CurrentState == TutorialBase.State.RUNNING)
            {
                tuto.OnFruitCut(item);
            }
        }
    }
    public static void OnTreeGrowStart(TreeManager tree)
    {
        if (sInstance == null) return;
        foreach (TutorialLine line in sInstance.m_tutorialLines)
        {
            TutorialBase tuto = line.CurrentTutorial;
            if (tuto != null && tuto.CurrentState == TutorialBase.State.RUNNING)
            {
                tuto.OnTreeGrowStart(tree);
            }
        }
    }
    public static void OnTapExtendField(ExtendFieldManager extend)
    {
        if (sInstance == null) return;
        foreach (TutorialLine line in sInstance.m_tutorialLines)
        {
            TutorialBase tuto = line.CurrentTutorial;
            if (tuto != null && tuto.CurrentState == TutorialBase.State.RUNNING)
            {
                tuto.OnTapExtendField(extend);
            }
        }
    }
    public static void OnGetItem(ItemList itemType, int count)
    {
        if (sInstance == null) return;
        foreach (TutorialLine line in sInstance.m_tutorialLines)
        {
            TutorialBase tuto = line.CurrentTutorial;
            if (tuto != null && tuto.CurrentState == TutorialBase.State.RUNNING)
            {
                tuto.OnGetItem(itemType, count);
            }
        }
    }
    public static void OnGoCat(string type)
    {
        if (sInstance == null) return;
        foreach (TutorialLine line in sInstance.m_tutorialLines)
        {
            TutorialBase tuto = line.CurrentTutorial;
            if (tuto != null && tuto.CurrentState == TutorialBase.State.RUNNING)
            {
                tuto.OnGoCat(type);
            }
        }
    }
    public static void OnFinishOpenDialog(string name)
    {
        if (sInstance == null) return;
        foreach (TutorialLine line in sInstance.m_tutorialLines)
        {
            TutorialBase tuto = line.CurrentTutorial;
            if (tuto != null && tuto.CurrentState == TutorialBase.State.RUNNING)
            {
                tuto.OnFinishOpenDialog(name);
            }
        }
    }
    public static void OnPurchaseNewCat(Character chara)
    {
        if (sInstance == null) return;
        foreach (TutorialLine line in sInstance.m_tutorialLines)
        {
            TutorialBase tuto = line.CurrentTutorial;
            if (tuto != null && tuto.CurrentState == TutorialBase.State.RUNNING)
            {
                tuto.OnPurchaseNewCat(chara);
            }
        }
    }
    public static void OnPurchaseObject(ObjectManager obj)
    {
        if (sInstance == null) return;
        foreach (TutorialLine line in sInstance.m_tutorialLines)
        {
            TutorialBase tuto = line.CurrentTutorial;
            if (tuto != null && tuto.CurrentState == TutorialBase.State.RUNNING)
            {
                tuto.OnPurchaseObject(obj);
            }
        }
    }
    public static void OnPushOkRubyDialog()
    {
        if (sInstance == null) return;
        foreach (TutorialLine line in sInstance.m_tutorialLines)
        {
            TutorialBase tuto = line.CurrentTutorial;
            if (tuto != null && tuto.CurrentState == TutorialBase.State.RUNNING)
            {
                tuto.OnPushOkRubyDialog();
            }
        }
    }
    public static void OnStartEffect()
    {
        if (sInstance == null) return;
        foreach (TutorialLine line in sInstance.m_tutorialLines)
        {
            TutorialBase tuto = line.CurrentTutorial;
            if (tuto != null && tuto.CurrentState == TutorialBase.State.RUNNING)
            {
                tuto.OnStartEffect();
            }
        }
    }
    public static void OnStopEffect()
    {
        if (sInstance == null) return;
        foreach (TutorialLine line in sInstance.m_tutorialLines)
        {
            TutorialBase tuto = line.CurrentTutorial;
            if (tuto != null && tuto.CurrentState == TutorialBase.State.RUNNING)
            {
                tuto.OnStopEffect();
            }
        }
    }
    public static void OnOpenObjectMoveAssist(GameObject obj)
    {
        if (sInstance == null) return;
        foreach (TutorialLine line in sInstance.m_tutorialLines)
        {
            TutorialBase tuto = line.CurrentTutorial;
            if (tuto != null && tuto.CurrentState == TutorialBase.State.RUNNING)
            {
                tuto.OnOpenObjectMoveAssist(obj);
            }
        }
    }
    /// <summary>
    /// Recorded through the save manager rather than on any line.
    /// </summary>
    public static void CatByebye()
    {
        TutorialSaveManager.SetCatByebye();
    }

    /// <summary>
    /// First makes sure at least one of the two order tutorials is still open. Lines are then
    /// checked in list order, and the first line whose current tutorial is an order tutorial
    /// decides the result.
    /// </summary>
    public static bool PlayingOrderTutorial()
    {
        if (IsTutorialEnd("Order") && IsTutorialEnd("ExtendsOrder")) return false;

        foreach (TutorialLine line in sInstance.m_tutorialLines)
        {
            var orderTutorial = line.CurrentTutorial as Tutorial_Order;
            if (orderTutorial != null)
            {
                // The order tutorial counts as playing through progress 8. At progress 9 or later
                // this returns false.
                return orderTutorial.Progress <= 8;
            }

            var extendOrderTutorial = line.CurrentTutorial as Tutorial_ExtendsOrder;
            if (extendOrderTutorial != null)
            {
                // The extended order tutorial counts as playing only at exactly progress 1.
                return extendOrderTutorial.Progress == 1;
            }
        }

        return false;
    }
}
