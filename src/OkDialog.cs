using System;
using UnityEngine;

public class OkDialog : PanelManager
{
    public TextMeshHelper Text;
    private Action action;

    public void SetMessage (string message, bool autoLineFeed)
    {
        Text.text = autoLineFeed ? AutoLineFeed(message) : message;
    }

    public void SetAction (Action act)
    {
        action = act;
    }

    public override void ButtonReleased(ButtonManager iButton)
    {
        switch (iButton.name)
        {
            case "CloseButton": // close
                UIController.CloseDialog(name, null);
                break;
        }
    }

    protected override void Open()
    {
    }

    protected override void FinishOpen()
    {
    }

    protected override void Opened()
    {
        CheckTouch ();
    }

    protected override void StartClose()
    {
    }

    protected override void Close()
    {
    }

    /// <summary>
    /// The dialog is hidden first and the callback runs afterwards. A null callback is skipped.
    /// </summary>
    protected override void FinishClose()
    {
        gameObject.SetActive (false);
        if (action != null)
        {
            action.Invoke ();
        }
    }

    private string AutoLineFeed (string text)
    {
        if (Property.IsEN ())
        {
            return TextWrap.WrapEnglishText (text, 30, "\n");
        }

        int lengthMax = 20;
        // Non-English text gets a break every 20 characters, and each inserted newline shifts
        // later positions by one. For example, 45 characters get breaks at 20 and 41.
        for (var no = 1; text.Length >= (lengthMax * no) + ((no - 1) * "\n".Length); no++)
        {
            text = text.Insert (lengthMax * no + ((no - 1) * "\n".Length), "\n");
        }
        return text;
    }
}
