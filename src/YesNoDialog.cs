using UnityEngine;

/// <summary>
/// はい,いいえダイアログ.
/// </summary>
public class YesNoDialog : PanelManager
{

    // 文字テキスト
    public TextMeshHelper Text;

    // はい,いいえ
    System.Action actionYes;
    System.Action actionNo;

    /// <summary>
    /// Cleared on every open so a Yes from an earlier showing never carries over; only ButtonOK
    /// sets it.
    /// </summary>
    bool isPressedYes;

    /// <summary>
    /// メッセージ.
    /// </summary>
    public void SetMessage(string message)
    {
        Text.text = message;
    }

    /// <summary>
    /// アクション設定.
    /// </summary>
    public void SetAction(System.Action actYes, System.Action actNo)
    {
        actionYes = actYes;
        actionNo = actNo;
    }



    protected override void StartOpen()
    {
        isPressedYes = false;
    }

    protected override void Open()
    {
    }

    protected override void FinishOpen()
    {
    }


    protected override void Opened()
    {
        CheckTouch();
    }

    protected override void StartClose()
    {
    }

    protected override void Close()
    {
    }

    /// <summary>
    /// The callback runs only after the close animation ends, so it may reopen this dialog safely;
    /// a null action is skipped.
    /// </summary>
    protected override void FinishClose()
    {
        base.gameObject.SetActive(false);
        if (!isPressedYes)
        {
            if (actionNo != null) actionNo();
        }
        else
        {
            if (actionYes != null) actionYes();
        }
        return;

    }

    public void ButtonPressed(ButtonManager iButton)
    {
    }

    /// <summary>
    /// Buttons are told apart by GameObject name; CloseButton and ButtonByeBye both count as No,
    /// and any other name does nothing.
    /// </summary>
    public override void ButtonReleased(ButtonManager iButton)
    {
        switch (iButton.name)
        {
            case "CloseButton":
                UIController.CloseDialog(base.name);
                break;

            case "ButtonOK":
                isPressedYes = true;
                UIController.CloseDialog(base.name);
                break;

            case "ButtonByeBye":
                UIController.CloseDialog(base.name);
                break;
        }
    }
}
