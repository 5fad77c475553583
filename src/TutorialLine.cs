using System;
using UnityEngine;

/// <summary>
/// A line of tutorial steps, put on the TutorialController object. m_Steps names the steps in
/// order (step "Order" is the class Tutorial_Order). Steps the save marks as ended are skipped, so
/// the line resumes at the step where it stopped. The current step begins once StopTutorial is
/// off, no level-up is still to be shown, no object is held for placing and the step's CanStart
/// allows; when it finishes the line moves on, and after its last step it leaves TutorialController.
/// </summary>
public class TutorialLine : MonoBehaviour
{
    /// <summary>Holds every line back from beginning a step (set while boot and login bonus run).</summary>
    public static bool StopTutorial = false;

    public string[] m_Steps = { "Order", "AddCoinCat", "ExtendsOrder" };

    TutorialController m_Controller;
    int m_Index = -1;

    public TutorialBase CurrentTutorial { get; private set; }

    public static void ResetStaticValues()
    {
        StopTutorial = false;
    }

    /// <summary>Returns true when the line has a step to run; a finished line quits at once.</summary>
    public bool TutorialStart(TutorialController controller)
    {
        m_Controller = controller;
        SkipEnded();
        if (IsEnded())
        {
            TutorialController.QuitTutorialLine(this);
            return false;
        }
        TryBegin();
        return true;
    }

    public bool IsEnded()
    {
        return m_Index >= m_Steps.Length;
    }

    /// <summary>True unless the named step is in this line and not yet finished.</summary>
    public bool IsTutorialEnd(string tutorialName)
    {
        return Array.IndexOf(m_Steps, tutorialName) < 0 || TutorialSaveManager.IsTutorialEnd(tutorialName);
    }

    public void OnLevelUp()
    {
        TryBegin();
    }

    void Update()
    {
        if (m_Controller == null || IsEnded()) return;
        // Moving on here rather than inside Finish keeps the controller's loops over its lines
        // intact. A waiting step is also passed over when a save loaded later has ended it.
        if (CurrentTutorial.CurrentState != TutorialBase.State.RUNNING)
        {
            SkipEnded();
            if (IsEnded())
            {
                TutorialController.QuitTutorialLine(this);
                return;
            }
        }
        TryBegin();
    }

    void TryBegin()
    {
        // A step's dialog keeps the touch state it opens over, so none begins before the boot scene has quit (touch off).
        if (m_Controller == null || IsEnded() || StopTutorial || !BootController.QuitBootScene) return;
        // Nor while a level-up is still to be shown: its star not yet landed, or its dialog not yet opened.
        if (PlayerController.GetLvUpFlag() || PlayerController.GetDummyLevel() < PlayerController.GetLevel()) return;
        // Nor while an object is held for placing, until it is decided or put back, nor while a touch is down.
        if (TouchController.GetMovingModeFlag() || TouchController.GetTouchingFlag()) return;
        if (CurrentTutorial.CurrentState == TutorialBase.State.WAIT && CurrentTutorial.CanStart())
        {
            CurrentTutorial.Begin(m_Controller);
        }
    }

    /// <summary>Moves to the first step from here on that the save does not mark as ended.</summary>
    void SkipEnded()
    {
        int index = Math.Max(m_Index, 0);
        while (index < m_Steps.Length && TutorialSaveManager.IsTutorialEnd(m_Steps[index]))
        {
            index++;
        }
        if (index == m_Index) return;
        m_Index = index;
        CurrentTutorial = IsEnded() ? null
            : (TutorialBase)Activator.CreateInstance(Type.GetType("Tutorial_" + m_Steps[index]));
    }
}
