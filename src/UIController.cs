using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// UI root of the game scene. Dialogs are found by name or type in DialogList (filled by
/// AddToDialogList and by this root's own PanelManager children) and opened and closed through
/// PanelManager. The static members work without an instance (the boot scene has none); the
/// labels, popups and icons belong to the instance.
/// </summary>
public class UIController : MonoBehaviour
{
    public static UIController sInstance;
    public static List<GameObject> DialogList = new List<GameObject>();

    public Camera m_UICamera;

    // Counters
    public TextMeshHelper m_MoneyText;
    public TextMeshHelper m_RubyText;
    public TextMeshHelper m_LevelText;
    public TextMeshHelper m_CatCountText;
    public exSpriteBorder m_ExperienceMeter;
    public Transform m_MoneyCounter;
    public Transform m_RubyCounter;

    // Icons that flying items aim at
    public GameObject m_CoinIcon;
    public GameObject m_RubyIcon;
    public GameObject m_ShopIcon;
    public GameObject m_ExperienceGauge;
    public Transform m_ShutterIcon;

    public GameObject m_PresentIcon;
    public GameObject m_ShopBadge;
    public TextMeshHelper m_ShopBadgeText;
    public GameObject m_NetworkConnectPanel;

    // Popups
    public GameObject m_HarvestPopUp;
    public GameObject m_TreePopUp;
    public GameObject m_AnimalPopUp;
    public GameObject m_AXPopUp;
    public GameObject m_PickaxPopUp;
    public GameObject m_FacilityPopUp;
    public GrowMeter m_GrowMeter;
    public AssistButtons m_AssistButtons;

    // Effects
    public GameObject m_ClackerParticle;
    public GameObject m_ColorfulStarParticle;

    // Where each popup part was laid out, so a dragged part returns on the next open.
    Dictionary<Transform, Vector3> m_PartPositions = new Dictionary<Transform, Vector3>();
    int m_AnimalPopUpHouseId = -1;

    void Awake()
    {
        sInstance = this;
        foreach (PanelManager panel in GetComponentsInChildren<PanelManager>(true))
        {
            AddDialog(panel.gameObject);
        }
        AllPopUpClose();
        SetNetworkConnectPanel(false);
        if (m_ClackerParticle != null)
        {
            m_ClackerParticle.SetActive(false);
        }
    }

    /// <summary>
    /// The dialogs start hidden; this runs after every Awake, so each dialog has set itself up.
    /// One already opening (by another Start) stays.
    /// </summary>
    void Start()
    {
        foreach (PanelManager panel in GetComponentsInChildren<PanelManager>(true))
        {
            if (panel != PanelManager.m_CurrentPanel)
            {
                panel.gameObject.SetActive(false);
            }
        }
        SetPresentIconVisibility(false);
        ShopBadgeOff();
        if (PlayerController.sInstance != null)
        {
            SetMoney(false);
            SetRuby(false);
            SetLevel();
            SetExperience();
            SetCatCount();
        }
    }

    void OnDestroy()
    {
        if (sInstance == this)
        {
            sInstance = null;
        }
    }

    public static void ResetStaticValues()
    {
        sInstance = null;
        DialogList.Clear();
    }

    //--------------------------------------------------------------------------------
    // Dialogs
    //--------------------------------------------------------------------------------

    /// <summary>
    /// The latest scene's dialogs come first, so once the game scene is in, its copy of a dialog
    /// the boot scene also holds is the one found, even in the frame the boot scene ends.
    /// </summary>
    public static void AddDialog(GameObject dialog)
    {
        if (!DialogList.Contains(dialog))
        {
            DialogList.Insert(0, dialog);
        }
    }

    static PanelManager FindDialog(string dialogName)
    {
        foreach (GameObject dialog in DialogList)
        {
            if (dialog != null && dialog.name == dialogName)
            {
                return dialog.GetComponent<PanelManager>();
            }
        }
        GameObject found = GameObject.Find(dialogName);
        return found != null ? found.GetComponent<PanelManager>() : null;
    }

    public static T GetDialog<T>() where T : PanelManager
    {
        foreach (GameObject dialog in DialogList)
        {
            if (dialog != null)
            {
                T panel = dialog.GetComponent<T>();
                if (panel != null)
                {
                    return panel;
                }
            }
        }
        return null;
    }

    public static void OpenDialog(string dialogName)
    {
        PanelManager panel = FindDialog(dialogName);
        if (panel == null)
        {
            Debug.LogWarning("Dialog not found: " + dialogName);
            return;
        }
        panel.gameObject.SetActive(true);
        panel.PlayOpenAnimation("OpenDialog", panel);
    }

    /// <summary>Closes the dialog; onClosed runs after its close animation.</summary>
    public static void CloseDialog(string dialogName, Action onClosed = null)
    {
        PanelManager panel = FindDialog(dialogName);
        if (panel != null)
        {
            panel.PlayCloseAnimation("CloseDialog", onClosed);
        }
    }

    static void OpenDialog(PanelManager panel)
    {
        if (panel != null)
        {
            OpenDialog(panel.name);
        }
    }

    public static void OpenCautionDialog(CautionDialog.CautionType type, Dictionary<string, int> data = null)
    {
        CautionDialog dialog = GetDialog<CautionDialog>();
        if (dialog != null)
        {
            dialog.SetDialogType(type, data);
            OpenDialog(dialog);
        }
    }

    /// <summary>errorLog holds the error code then the message, as the server models give them.</summary>
    public static void OpenNetworkErrorDialog(List<string> errorLog = null)
    {
        NetworkErrorDialog dialog = GetDialog<NetworkErrorDialog>();
        if (dialog != null)
        {
            dialog.SetErrorText(errorLog);
            OpenDialog(dialog);
        }
    }

    public static void OpenNetworkNoConnection(string type)
    {
        NetworkNoConnectionDialog dialog = GetDialog<NetworkNoConnectionDialog>();
        if (dialog != null)
        {
            dialog.SetDialog(type);
            OpenDialog(dialog);
        }
    }

    /// <summary>
    /// Waits until no dialog is opening or closing, then opens the OK dialog with message; action
    /// runs once it has closed. The title is not shown by the OK dialog.
    /// </summary>
    public static IEnumerator OpenOkDialog(string title, string message, Action action = null, bool autoLineFeed = false)
    {
        while (PanelManager.GetState() != PanelState.NONE && PanelManager.GetState() != PanelState.OPENED)
        {
            yield return null;
        }
        OkDialog dialog = GetDialog<OkDialog>();
        if (dialog == null)
        {
            Debug.LogWarning("OK dialog not found: " + message);
            yield break;
        }
        dialog.SetMessage(message, autoLineFeed);
        dialog.SetAction(action);
        OpenDialog(dialog);
    }

    /// <summary>Runs OpenOkDialog on owner, or on the UI root (the boot controller in the boot scene).</summary>
    public static void OpenOkDialogStartCoroutine(string title, string message, Action action = null, MonoBehaviour owner = null, bool autoLineFeed = false)
    {
        if (owner == null)
        {
            owner = sInstance != null ? (MonoBehaviour)sInstance : BootController.sInstance;
        }
        if (owner == null)
        {
            Debug.LogWarning("No owner for the OK dialog: " + message);
            return;
        }
        owner.StartCoroutine(OpenOkDialog(title, message, action, autoLineFeed));
    }

    /// <summary>
    /// With a target (field, animal, tree, facility, order item ...) the dialog reads what it
    /// skips or buys from it; without one, type names the purchase (tools, coins).
    /// </summary>
    public static void OpenUseRubyDialog(int count, GameObject target, string type, int coinCount = 0)
    {
        UseRubyDialog dialog = GetDialog<UseRubyDialog>();
        if (dialog == null)
        {
            return;
        }
        if (target != null)
        {
            dialog.SetDialog(count, target, type);
        }
        else
        {
            dialog.SetDialog(count, type, coinCount);
        }
        OpenDialog(dialog);
    }

    public static void OpenWebView(string path)
    {
        WebViewDialog dialog = GetDialog<WebViewDialog>();
        if (dialog != null)
        {
            dialog.SetURL(path);
            OpenDialog(dialog);
        }
    }

    public static void OpenShopOrderDialog(OrderShopCatManager cat)
    {
        ShopOrderDialog dialog = GetDialog<ShopOrderDialog>();
        if (dialog != null)
        {
            // The order and cat being served: AddItem checks this order, the cleared cat leaves the line.
            ShopOrderManager.sInstance.SelectOrder(cat.m_OrderId);
            ShopLineManager.sInstance.m_SelectCat = cat;
            dialog.SetOrder(cat);
            OpenDialog(dialog);
        }
    }

    public static void OpenPasswordDialog(Action onSuccess)
    {
        PasswordDialog dialog = GetDialog<PasswordDialog>();
        if (dialog != null)
        {
            dialog.SetAction(onSuccess);
            OpenDialog(dialog);
        }
    }

    public static void OpenRockStarItemDialog(RockManager rockStar)
    {
        RockStarItemDialog dialog = GetDialog<RockStarItemDialog>();
        if (dialog != null)
        {
            // Opened first: SetItemInfo plays the children's animations, which needs them active.
            OpenDialog(dialog);
            dialog.SetItemInfo(rockStar);
        }
    }

    public static void OpenPresentGetDialog(List<PresentBoxDialog.AcceptedItem> items)
    {
        PresentGetDialog dialog = GetDialog<PresentGetDialog>();
        if (dialog != null)
        {
            dialog.SetItemText(items);
            OpenDialog(dialog);
        }
    }

    public static void OpenExtendFieldDialog(ExtendFieldManager manager)
    {
        ExtendFieldDialog dialog = GetDialog<ExtendFieldDialog>();
        if (dialog != null)
        {
            dialog.SetManager(manager);
            OpenDialog(dialog);
        }
    }

    /// <summary>Redraws the order line dialog when it is shown.</summary>
    public static void SetOrderLineList()
    {
        OrderLineDialog dialog = GetDialog<OrderLineDialog>();
        if (dialog != null && dialog.gameObject.activeSelf && ShopLineManager.sInstance != null)
        {
            dialog.SetOrderLineDialog(ShopLineManager.sInstance);
        }
    }

    /// <summary>Buttons of the game screen itself (not of a dialog) open their dialogs, none while an object is in hand
    /// (bought, taken from the box or lifted): it is decided, cancelled or put away first.</summary>
    public void ButtonReleased(ButtonManager iButton)
    {
        if (iButton.GetComponentInParent<PanelManager>() != null || TouchController.GetMovingModeFlag())
        {
            return;
        }
        switch (iButton.name)
        {
            case "ShopButton":
                OpenDialog(GetDialog<ShopDialog>());
                break;
            case "SiloButton":
                OpenDialog(GetDialog<SiloStrageDialog>());
                break;
            case "ConfigButton":
                OpenDialog(GetDialog<ConfigDialog>());
                break;
            case "FriendButton":
                OpenDialog(GetDialog<FriendDialog>());
                break;
            case "PresentButton":
                // As the settings' present box button: opened once the list is fetched, the network error dialog on a failure.
                WebRequest.sInstance.GetPresentList(result => OpenDialog(GetDialog<PresentBoxDialog>()), () => OpenNetworkErrorDialog(null));
                break;
            case "LevelButton":
                OpenDialog(GetDialog<ExperienceDialog>());
                break;
            case "ShopLevelButton":
                OpenDialog(GetDialog<ShopLevelDialog>());
                break;
            case "OrderLineButton":
                OpenDialog(GetDialog<OrderLineDialog>());
                break;
            case "NewsButton":
                NewsDialog news = GetDialog<NewsDialog>();
                if (news != null)
                {
                    news.SetURL("/help/news");
                    OpenDialog(news);
                }
                break;
            case "AddRubyButton":
                // Purchases pass the parental gate first; it opens the ruby shop when answered.
                ChargeProtectionDialog gate = GetDialog<ChargeProtectionDialog>();
                if (gate != null)
                {
                    gate.m_NextPanel = GetDialog<AddRubyDialog>();
                    OpenDialog(gate);
                }
                break;
            default:
                return;
        }
        // The dialog takes the touches from here: the seed popup and the field last tapped are let go, as a tap elsewhere
        // closes the popup (an item dragged in the dialog is not a seed for that field).
        AllPopUpClose();
        TouchController.sInstance.HitObj = null;
    }

    //--------------------------------------------------------------------------------
    // Counters
    //--------------------------------------------------------------------------------

    public static string GetItemCountText(int count)
    {
        return "x" + count.ToString();
    }

    public static void SetMoney(bool sound)
    {
        if (sInstance == null)
        {
            return;
        }
        sInstance.m_MoneyText.SetText(PlayerController.GetDummyMoney().ToString());
        if (sound)
        {
            PlaySE(SoundManager.SE.CoinEnter2);
        }
    }

    public static void SetRuby(bool sound)
    {
        if (sInstance == null)
        {
            return;
        }
        sInstance.m_RubyText.SetText(PlayerController.GetRuby().ToString());
        if (sound)
        {
            PlaySE(SoundManager.SE.CoinEnter2);
        }
    }

    static void PlaySE(SoundManager.SE se)
    {
        SoundManager sound = EL_Singleton<SoundManager>.GetInstance();
        if (sound != null)
        {
            sound.Play(se, -1);
        }
    }

    public static void SetLevel()
    {
        if (sInstance != null)
        {
            sInstance.m_LevelText.SetText(PlayerController.GetDummyLevel().ToString());
        }
    }

    /// <summary>The gauge fills with the shown experience toward the next level.</summary>
    public static void SetExperience()
    {
        if (sInstance == null)
        {
            return;
        }
        int next = PlayerController.GetDummyNextLevelExperience();
        float rate = next > 0 ? Mathf.Clamp01((float)PlayerController.GetDummyExperience() / next) : 1f;
        sInstance.m_ExperienceMeter.scale = new Vector2(rate, 1f);
    }

    /// <summary>Free cats over all cats, e.g. "3/5".</summary>
    public static void SetCatCount()
    {
        if (sInstance != null)
        {
            sInstance.m_CatCountText.SetText(PlayerController.GetFreeCatCount() + "/" + PlayerController.GetAllCatCount());
        }
    }

    /// <summary>Counts the label up (or down) from from to to over the given number of frames.</summary>
    public static void SetCountText(TextMeshHelper text, int frames, float from, float to)
    {
        MonoBehaviour owner = sInstance != null ? (MonoBehaviour)sInstance : text;
        owner.StartCoroutine(CountText(text, Mathf.Max(1, frames), from, to));
    }

    static IEnumerator CountText(TextMeshHelper text, int frames, float from, float to)
    {
        for (int i = 1; i <= frames; i++)
        {
            text.SetText(((int)Mathf.Lerp(from, to, (float)i / frames)).ToString());
            yield return null;
        }
    }

    /// <summary>Puts the money and ruby counters at world depth z (in front of a dialog, or back to -10).</summary>
    public static void ForwardMoneyAndRuby(float z)
    {
        if (sInstance == null)
        {
            return;
        }
        foreach (Transform counter in new Transform[] { sInstance.m_MoneyCounter, sInstance.m_RubyCounter })
        {
            Vector3 pos = counter.position;
            counter.position = new Vector3(pos.x, pos.y, z);
        }
    }

    public static void SetNetworkConnectPanel(bool visible)
    {
        if (sInstance != null && sInstance.m_NetworkConnectPanel != null)
        {
            sInstance.m_NetworkConnectPanel.SetActive(visible);
        }
    }

    public static void SetPresentIconVisibility(bool visible)
    {
        if (sInstance != null)
        {
            sInstance.m_PresentIcon.SetActive(visible);
        }
    }

    /// <summary>Marks the shop button with the number of newly unlocked items.</summary>
    public static void ShopBadgeOn(int count)
    {
        if (sInstance != null)
        {
            sInstance.m_ShopBadge.SetActive(true);
            sInstance.m_ShopBadgeText.SetText(count.ToString());
        }
    }

    public static void ShopBadgeOff()
    {
        if (sInstance != null)
        {
            sInstance.m_ShopBadge.SetActive(false);
        }
    }

    //--------------------------------------------------------------------------------
    // Popups
    //--------------------------------------------------------------------------------

    /// <summary>Shows the popup at a screen point with all its parts back in place.</summary>
    void OpenPopUp(GameObject popUp, Vector3 screenPos, bool animate = true)
    {
        Vector3 world = m_UICamera.ScreenToWorldPoint(new Vector3(screenPos.x, screenPos.y, 0f));
        popUp.transform.position = new Vector3(world.x, world.y, popUp.transform.position.z);
        popUp.SetActive(true);
        foreach (Transform part in popUp.transform)
        {
            Vector3 home;
            if (m_PartPositions.TryGetValue(part, out home))
            {
                part.localPosition = home;
            }
            else
            {
                m_PartPositions[part] = part.localPosition;
            }
            part.gameObject.SetActive(true);
        }
        Animation anim = popUp.GetComponent<Animation>();
        if (animate && anim != null && anim["OpenPopUp"] != null)
        {
            anim.Play("OpenPopUp");
        }
    }

    static void ClosePopUp(GameObject popUp)
    {
        if (popUp != null)
        {
            popUp.SetActive(false);
        }
    }

    /// <summary>Hides every part of the popup except the one being dragged.</summary>
    static void PartActiveNon(GameObject popUp, GameObject keep)
    {
        foreach (Transform part in popUp.transform)
        {
            if (part.gameObject != keep)
            {
                part.gameObject.SetActive(false);
            }
        }
    }

    public static void HarvestPopUpOpen(Vector3 screenPos)
    {
        sInstance.OpenPopUp(sInstance.m_HarvestPopUp, screenPos);
        // Only the seeds unlocked at the player's level are offered.
        HarvestPopUpHelper helper = sInstance.m_HarvestPopUp.GetComponent<HarvestPopUpHelper>();
        if (helper != null)
        {
            helper.SetUI();
        }
    }

    public static void HarvestPopUpClose()
    {
        ClosePopUp(sInstance.m_HarvestPopUp);
    }

    public static void HarvestPopUpPartActiveNon(GameObject keep)
    {
        PartActiveNon(sInstance.m_HarvestPopUp, keep);
    }

    public static void TreePopUpOpen(Vector3 screenPos)
    {
        sInstance.OpenPopUp(sInstance.m_TreePopUp, screenPos);
    }

    public static void TreePopUpClose()
    {
        ClosePopUp(sInstance.m_TreePopUp);
    }

    public static void TreePopUpPartActiveNon(GameObject keep)
    {
        PartActiveNon(sInstance.m_TreePopUp, keep);
    }

    /// <summary>
    /// Feeding popup of animal house houseId; reopening it for the house already shown does not
    /// replay the open animation.
    /// </summary>
    public static void AnimalPopUpOpen(Vector3 screenPos, bool animate, int houseId, GameObject house)
    {
        bool sameHouse = sInstance.m_AnimalPopUp.activeSelf && sInstance.m_AnimalPopUpHouseId == houseId;
        sInstance.m_AnimalPopUpHouseId = houseId;
        sInstance.OpenPopUp(sInstance.m_AnimalPopUp, screenPos, animate && !sameHouse);
        // The popup offers the food of the house tapped, or of the tapped animal's house.
        AnimalManager animal = house.GetComponent<AnimalManager>();
        DomesticAnimalManager pen = animal != null ? animal.m_Parent.GetComponent<DomesticAnimalManager>() : house.GetComponent<DomesticAnimalManager>();
        foreach (ItemIconSprite icon in sInstance.m_AnimalPopUp.GetComponentsInChildren<ItemIconSprite>())
        {
            icon.SetSprite(AnimalManager.GetFood(pen.m_GrowItem));
        }
    }

    public static void AnimalPopUpClose()
    {
        ClosePopUp(sInstance.m_AnimalPopUp);
    }

    public static void AnimalPopUpPartActiveNon(GameObject keep)
    {
        PartActiveNon(sInstance.m_AnimalPopUp, keep);
    }

    public static void AXPopUpOpen(Vector3 screenPos)
    {
        sInstance.OpenPopUp(sInstance.m_AXPopUp, screenPos);
    }

    public static void AXPopUpClose()
    {
        ClosePopUp(sInstance.m_AXPopUp);
    }

    public static void PickaxPopUpOpen(Vector3 screenPos)
    {
        sInstance.OpenPopUp(sInstance.m_PickaxPopUp, screenPos);
    }

    public static void PickaxPopUpClose()
    {
        ClosePopUp(sInstance.m_PickaxPopUp);
    }

    public static void AllPopUpClose()
    {
        if (sInstance == null)
        {
            return;
        }
        ClosePopUp(sInstance.m_HarvestPopUp);
        ClosePopUp(sInstance.m_TreePopUp);
        ClosePopUp(sInstance.m_AnimalPopUp);
        ClosePopUp(sInstance.m_AXPopUp);
        ClosePopUp(sInstance.m_PickaxPopUp);
        if (sInstance.m_GrowMeter != null)
        {
            sInstance.m_GrowMeter.Close();
        }
    }

    // The grow meter, placed at a UI-camera world position.
    public static void GrowMeterActiveOn(FieldManager field, Vector3 uiPos)
    {
        sInstance.m_GrowMeter.Open(field, uiPos, null);
    }

    public static void GrowMeterActiveOn(AnimalManager animal, Vector3 uiPos, string state)
    {
        sInstance.m_GrowMeter.Open(animal, uiPos, state);
    }

    public static void GrowMeterActiveOn(TreeManager tree, Vector3 uiPos)
    {
        sInstance.m_GrowMeter.Open(tree, uiPos, null);
    }

    public static void GrowMeterActiveOn(ProcessingFacilityManager facility, Vector3 uiPos)
    {
        sInstance.m_GrowMeter.Open(facility, uiPos, null);
    }

    public static void GrowMeterActiveOn(ExtendFieldManager extendField, Vector3 uiPos)
    {
        sInstance.m_GrowMeter.Open(extendField, uiPos, null);
    }

    //--------------------------------------------------------------------------------
    // Facility menu, shutter, move assist
    //--------------------------------------------------------------------------------

    static ProcessingFacilityUI2 FacilityUI()
    {
        return sInstance != null && sInstance.m_FacilityPopUp != null ? sInstance.m_FacilityPopUp.GetComponent<ProcessingFacilityUI2>() : null;
    }

    /// <summary>Opens the facility menu for facility.</summary>
    public static void SetFacility(ProcessingFacilityManager facility)
    {
        AllPopUpClose();
        sInstance.m_FacilityPopUp.SetActive(true);
        FacilityUI().OpenUI(facility);
    }

    /// <summary>Redraws the reserve slots when the menu shown is this facility's.</summary>
    public static void SetFacilityReserve(List<ItemList> items, ProcessingFacilityManager facility)
    {
        if (IsOpenProcessingFacilityUI() && FacilityUI().m_FacilityManager == facility)
        {
            FacilityUI().SetReserveSpace(items);
        }
    }

    public static void CloseFasility()
    {
        if (IsOpenProcessingFacilityUI())
        {
            FacilityUI().CloseUI();
        }
    }

    public static bool IsOpenProcessingFacilityUI()
    {
        return sInstance != null && sInstance.m_FacilityPopUp != null && sInstance.m_FacilityPopUp.activeSelf;
    }

    /// <summary>Closes the item shutter, sliding when slide is true, at once otherwise.</summary>
    public static void CloseShutter(bool slide)
    {
        if (ShutterParentManager.sInstance != null)
        {
            ShutterParentManager.sInstance.Close(slide);
        }
    }

    public static void OpenObjectMoveAssistButtons(Vector3 position, int sideDiamond, GameObject target, bool purchaseFlag)
    {
        sInstance.m_AssistButtons.Open(position, sideDiamond, target, purchaseFlag);
    }

    public static void MoveObjectMoveAssistButtons(Vector3 position)
    {
        sInstance.m_AssistButtons.Move(position);
    }

    public static void CloseObjectMoveAssistButtons()
    {
        sInstance.m_AssistButtons.Close();
    }

    //--------------------------------------------------------------------------------
    // Effects
    //--------------------------------------------------------------------------------

    public void ShowClackerParticle()
    {
        m_ClackerParticle.SetActive(true);
    }

    public void HideClackerParticle()
    {
        m_ClackerParticle.SetActive(false);
    }

    /// <summary>A copy of prefab under parent at localOffset, destroyed after lifeTime seconds.</summary>
    public static void InstantiateParticle(GameObject prefab, Transform parent, Vector3 localOffset, float lifeTime)
    {
        GameObject particle = (GameObject)Instantiate(prefab);
        particle.transform.parent = parent;
        particle.transform.localPosition = localOffset;
        particle.SetActive(true);
        Destroy(particle, lifeTime);
    }

    /// <summary>Shows sprite index of atlas scaled so its longer side is size units.</summary>
    public void SetSpriteAutoScale(exSprite sprite, int index, float size, exAtlas atlas)
    {
        sprite.SetSprite(atlas, index, false);
        float longer = Mathf.Max(sprite.width, sprite.height);
        float scale = longer > 0 ? size / longer : 1f;
        sprite.scale = new Vector2(scale, scale);
    }
}
