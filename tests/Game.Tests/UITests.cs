/*
 * Each test builds a fresh OK dialog in the constructor, and Dispose clears the static panel and
 * UI state again, so no test sees another's panels. Frames are advanced with a bounded loop.
 * Exceptions raised inside the loop are captured through an event and asserted absent at the end
 * of each test.
 */
using System;
using UnityEngine;
using Xunit;

// One OK dialog with its close button, opened and closed through UIController, PanelManager and
// ButtonManager while the frame loop runs.
[Collection("Engine")]
public class UITests : IDisposable
{
    readonly GameObject m_DialogObj;
    readonly OkDialog m_Dialog;
    readonly ButtonManager m_CloseButton;
    /// <summary>
    /// Holds the last exception reported by EngineLoop.ExceptionThrown; it stays null unless a
    /// frame throws.
    /// </summary>
    Exception m_Thrown;

    public UITests()
    {
        EngineLoop.Reset();
        PanelManager.ResetStaticValues();
        UIController.ResetStaticValues();
        // Subscribed after the resets and removed in Dispose, so a handler from a finished test
        // never writes into a later instance.
        EngineLoop.ExceptionThrown += _OnThrown;

        m_DialogObj = new GameObject("DialogOk");
        m_Dialog = m_DialogObj.AddComponent<OkDialog>();
        m_CloseButton = new GameObject("CloseButton").AddComponent<ButtonManager>();
        // Parenting places the button under the dialog, whose ButtonReleased handles the release.
        m_CloseButton.transform.parent = m_DialogObj.transform;
        UIController.AddDialog(m_DialogObj);
        // Registered, then deactivated, so the dialog becomes visible only through OpenDialog.
        m_DialogObj.SetActive(false);
    }

    public void Dispose()
    {
        EngineLoop.ExceptionThrown -= _OnThrown;
        PanelManager.ResetStaticValues();
        UIController.ResetStaticValues();
    }

    void _OnThrown(Exception e)
    {
        m_Thrown = e;
    }

    /// <summary>
    /// Steps at most 30 frames and stops as soon as done returns true. It returns quietly on
    /// timeout, which is why callers assert the condition afterwards.
    /// </summary>
    static void StepUntil(Func<bool> done)
    {
        for (int i = 0; i < 30 && !done(); i++)
        {
            EngineLoop.Step();
        }
    }

    [Fact]
    public void OpenDialogThenCloseButtonReleaseClosesIt()
    {
        bool closedCallback = false;
        m_Dialog.SetAction(() => closedCallback = true);

        UIController.OpenDialog("DialogOk");
        Assert.True(m_DialogObj.activeSelf);
        // OpenDialog makes the panel current immediately, before any frame, but OPENED is only
        // reached after stepping.
        Assert.Same(m_Dialog, PanelManager.m_CurrentPanel);
        Assert.True(PanelManager.IsVisible());

        StepUntil(() => PanelManager.GetState() == PanelState.OPENED);
        Assert.Equal(PanelState.OPENED, PanelManager.GetState());
        Assert.Same(m_Dialog, UIController.GetDialog<OkDialog>());

        // The dialog's ButtonReleased switches on the button's name and closes it.
        m_CloseButton.OnTouchEndCallBack();
        StepUntil(() => !PanelManager.IsVisible());

        Assert.False(PanelManager.IsVisible());
        Assert.Equal(PanelState.NONE, PanelManager.GetState());
        Assert.False(m_DialogObj.activeSelf);
        Assert.True(closedCallback);
        Assert.Null(m_Thrown);
    }

    [Fact]
    public void DialogOpenedOverAnotherReturnsToIt()
    {
        GameObject otherObj = new GameObject("DialogExperience");
        ExperienceDialog other = otherObj.AddComponent<ExperienceDialog>();
        UIController.AddDialog(otherObj);

        UIController.OpenDialog("DialogExperience");
        StepUntil(() => PanelManager.GetState() == PanelState.OPENED);
        UIController.OpenDialog("DialogOk");
        StepUntil(() => PanelManager.m_CurrentPanel == m_Dialog && PanelManager.GetState() == PanelState.OPENED);
        // The experience dialog waits on the old-panel list while OK is on top. Closing OK
        // restores it as current and OPENED and empties the list.
        Assert.Single(PanelManager.m_OldPanelList);

        m_CloseButton.OnTouchEndCallBack();
        StepUntil(() => PanelManager.m_CurrentPanel != m_Dialog);

        Assert.Same(other, PanelManager.m_CurrentPanel);
        Assert.Equal(PanelState.OPENED, PanelManager.GetState());
        Assert.Empty(PanelManager.m_OldPanelList);
        Assert.Null(m_Thrown);
    }
}
