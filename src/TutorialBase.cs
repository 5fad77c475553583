using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One step of a TutorialLine. The line creates it from its name (class Tutorial_&lt;Name&gt;),
/// begins it once CanStart allows, and moves on when the step calls Finish. TutorialController
/// hands the player's actions to the On... handlers while the step is RUNNING; a step overrides
/// the ones it waits for.
/// </summary>
public abstract class TutorialBase
{
    public enum State
    {
        WAIT,
        RUNNING,
        FINISHED,
    }

    // Running steps, for the static entry points that game code calls (e.g. Tutorial_AddCoinCat).
    static List<TutorialBase> s_Running = new List<TutorialBase>();

    protected TutorialController m_Controller;
    GameObject m_Anime;

    public State CurrentState { get; private set; }

    /// <summary>How far the running step has got; each step numbers its own stages.</summary>
    public int Progress { get; protected set; }

    /// <summary>The name that IsTutorialEnd and the save use: the class name after "Tutorial_".</summary>
    public string Name
    {
        get { return GetType().Name.Substring("Tutorial_".Length); }
    }

    public static void ResetStaticValues()
    {
        s_Running.Clear();
    }

    protected static T GetRunning<T>() where T : TutorialBase
    {
        foreach (TutorialBase step in s_Running)
        {
            if (step is T) return (T)step;
        }
        return null;
    }

    /// <summary>Whether the game is ready for this step to begin (polled while it waits).</summary>
    public virtual bool CanStart()
    {
        return true;
    }

    public void Begin(TutorialController controller)
    {
        m_Controller = controller;
        Progress = 0;
        CurrentState = State.RUNNING;
        s_Running.Add(this);
        OnBegin();
    }

    /// <summary>Sets up what the step shows when it begins (at Progress 0).</summary>
    protected virtual void OnBegin() { }

    /// <summary>Ends the step and records it; the line moves on to its next step.</summary>
    protected void Finish()
    {
        s_Running.Remove(this);
        CurrentState = State.FINISHED;
        TutorialSaveManager.SetTutorialEnd(Name);
    }

    /// <summary>True once the level shown (raised with its level-up dialog) has reached the item's unlock level.</summary>
    protected static bool IsUnlocked(ItemList item)
    {
        return PlayerController.GetDummyLevel() >= GameController.sInstance.m_ItemList.Param[(int)item].UnLockLevel;
    }

    /// <summary>
    /// Opens the tutorial dialog (title and text are string keys) with a copy of the prefab inside
    /// its paper (none for a step without a picture). A TutorialAnimeBase in it plays and shows the
    /// close button after one run; otherwise the close button shows at once.
    /// </summary>
    protected void OpenDialog(string title, string text, GameObject prefab)
    {
        m_Controller.SetDialog(title, text);
        if (prefab == null)
        {
            TutorialController.ActiveCloseButton();
            return;
        }
        m_Anime = (GameObject)Object.Instantiate(prefab);
        m_Anime.transform.parent = m_Controller.m_BgPaper.transform;
        m_Anime.transform.localPosition = new Vector3(0, 0, -1);
        TutorialAnimeBase anime = m_Anime.GetComponent<TutorialAnimeBase>();
        if (anime != null && anime.animation.clip != null)
        {
            anime.Play(this, anime.animation.clip.name);
        }
        else
        {
            TutorialController.ActiveCloseButton();
        }
    }

    /// <summary>Points the ghost hand at the object; with none it hides the hand.</summary>
    protected void PointAt(Component target)
    {
        if (target == null)
        {
            m_Controller.DeactiveGhostHand();
        }
        else
        {
            m_Controller.ActiveGhostHand(target.transform.position, "Tap");
        }
    }

    /// <summary>Clears what OpenDialog added, once the close button has closed the dialog.</summary>
    protected void ClearDialog()
    {
        m_Controller.m_CloseButton.gameObject.SetActive(false);
        if (m_Anime != null) Object.Destroy(m_Anime);
        m_Anime = null;
    }

    // Player actions, as TutorialController forwards them. A step ignores those it does not wait for.
    public virtual void OnCloseButtonOnPanel() { }
    public virtual void OnOpenShopDialog() { }
    public virtual void OnCloseShopDialog() { }
    public virtual void OnOpenShopTab(ShopType type) { }
    public virtual void OnShopButtonReleased(string buttonName, string name, bool purchase) { }
    public virtual void OnAssistButtonCancel(ObjectManager target) { }
    public virtual void OnAssistButtonDecide(ObjectManager target) { }
    public virtual void OnFinishBGOpen() { }
    public virtual void OnHarvest(FieldManager field) { }
    public virtual void OnTapField(FieldManager field) { }
    public virtual void OnPopUpOpen(Tutorial.PopupType type, string name) { }
    public virtual void OnPopUpClose(Tutorial.PopupType type) { }
    public virtual void OnSeed(FieldManager field, ItemList item) { }
    public virtual void OnTapPopupItem(string name) { }
    public virtual void OnOpenPlayerShop() { }
    public virtual void OnPreOpenPlayerShop() { }
    public virtual void OnTapOrderChara() { }
    public virtual void OnClearOrder() { }
    public virtual void OnCloseShopOrderDialog() { }
    public virtual void OnGrowth(AnimalManager animal) { }
    public virtual void OnGrowth(TreeManager tree) { }
    public virtual void OnFeed(AnimalManager animal) { }
    public virtual void OnCompletionItem(ItemList item) { }
    public virtual void OnBuildCompletion(Tutorial.BuildingType type) { }
    public virtual void OnTapButton(Tutorial.ButtonType type) { }
    public virtual void OnOrderShopFinishOpen(OrderShopCatManager cat) { }
    public virtual void OnFruitCut(ItemList item) { }
    public virtual void OnTreeGrowStart(TreeManager tree) { }
    public virtual void OnTapExtendField(ExtendFieldManager extend) { }
    public virtual void OnGetItem(ItemList itemType, int count) { }
    public virtual void OnGoCat(string type) { }
    public virtual void OnFinishOpenDialog(string name) { }
    public virtual void OnPurchaseNewCat(Character chara) { }
    public virtual void OnPurchaseObject(ObjectManager obj) { }
    public virtual void OnPushOkRubyDialog() { }
    public virtual void OnStartEffect() { }
    public virtual void OnStopEffect() { }
    public virtual void OnOpenObjectMoveAssist(GameObject obj) { }
}
