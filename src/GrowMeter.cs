using UnityEngine;

/// <summary>
/// Popup over a growing field, animal, tree, building or field extension: remaining time and a
/// meter of the elapsed share, with a button that skips the wait for rubies. It hides itself when
/// the wait is over. The target stays readable (UseRubyDialog reads it) after the popup hides.
/// </summary>
public class GrowMeter : MonoBehaviour
{
    public static GrowMeter sInstans;

    public exSpriteBorder m_Meter;
    public TextMeshHelper m_Timer;
    public GameObject m_SkipButton;
    public TextMeshHelper m_RubyCount;

    public FieldManager Farm { get; private set; }
    public AnimalManager Animal { get; private set; }
    public TreeManager Tree { get; private set; }
    public ProcessingFacilityManager Facility { get; private set; }
    public ExtendFieldManager ExtendField { get; private set; }

    Component m_Target;

    void Awake()
    {
        sInstans = this;
    }

    public void Open(Component target, Vector3 uiPos, string animalState)
    {
        m_Target = target;
        Farm = target as FieldManager;
        Animal = target as AnimalManager;
        Tree = target as TreeManager;
        Facility = target as ProcessingFacilityManager;
        ExtendField = target as ExtendFieldManager;
        sInstans = this;
        transform.position = uiPos;
        gameObject.SetActive(true);
        // An animal can only be hurried while it is eating or producing (WAIT or GROWING).
        m_SkipButton.SetActive(animalState == null || animalState == AnimalManager.AnimalState.WAIT.ToString() || animalState == AnimalManager.AnimalState.GROWING.ToString());
        Refresh();
    }

    public void Close()
    {
        gameObject.SetActive(false);
    }

    void Update()
    {
        Refresh();
    }

    /// <summary>Seconds left and the elapsed share (0 to 1) of the target's wait.</summary>
    void GetProgress(out int remain, out float rate)
    {
        float total = 1f, done = 0f;
        if (Farm != null)
        {
            total = Farm.m_GrowTime;
            done = Farm.m_FixedTime;
        }
        else if (Animal != null)
        {
            total = Animal.GrowTime;
            // A finished animal's time stops at its grow time: its wait is over.
            done = Animal.m_State == AnimalManager.AnimalState.FINISH ? total + 1f : Animal.m_FixedTime;
        }
        else if (Tree != null)
        {
            total = Tree.m_GrowTime;
            // A ripe tree's time is set back to 0: its wait is over.
            done = Tree.m_State == TreeManager.TreeState.FINISH ? total + 1f : Tree.m_FixedTime;
        }
        else if (Facility != null)
        {
            total = Facility.m_BuildingTime;
            // A built facility's time is set back to 0: its wait is over.
            done = Facility.IsBuilding ? Facility.m_BuildingFixedTime : total + 1f;
        }
        else if (ExtendField != null)
        {
            total = ExtendField.GetExtendTime();
            done = total - ExtendField.GetDiffTime();
        }
        remain = (int)(total - done);
        rate = total > 0 ? Mathf.Clamp01(done / total) : 1f;
    }

    void Refresh()
    {
        if (m_Target == null)
        {
            Close();
            return;
        }
        int remain;
        float rate;
        GetProgress(out remain, out rate);
        if (remain < 0)
        {
            Close();
            return;
        }
        m_Timer.SetText(GameController.sInstance.ConvertTimer(remain));
        m_Meter.scale = new Vector2(rate, 1f);
        m_RubyCount.SetText(GameController.getShortageRubyCount(remain).ToString());
    }

    public void ButtonReleased(ButtonManager iButton)
    {
        if (iButton.gameObject != m_SkipButton || m_Target == null)
        {
            return;
        }
        int remain;
        float rate;
        GetProgress(out remain, out rate);
        Close();
        UIController.OpenUseRubyDialog(GameController.getShortageRubyCount(remain), m_Target.gameObject, "skiptime");
    }
}
