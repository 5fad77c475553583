using System.Collections.Generic;
using UnityEngine;

//--Dialog
//  |-Container
//    |-PlateObj
//    |-PlatePaper
//    |-PlateSeedObj
//    |-PlateRibbon
//    |-CloseButton
//    |-Title
//    |-GetText
//    |-PlateObj
//      |-Item_1
//      |-Item_2
//      |-Item_3
//      |-Item_4
//      |-Item_5
public class PresentGetDialog : PanelManager
{
    public TextMeshHelper m_ItemText;
    public TextMeshHelper m_GetText;   // 「おくりもの」or「おくりもの たくさん」

    public void SetItemText(List<PresentBoxDialog.AcceptedItem> itemInfoList)
    {
        string message = string.Empty;
        int limitNum = 0;

        // At most five entries are listed. Reaching five switches the heading to the "many" text,
        // even when exactly five were received.
        foreach(var item in itemInfoList)
        {
            // Each entry ends with a newline, including the last one.
            message += GetItemCountText(GameString.GetString (item.item.ToString(), false, true), item.count) + "\n";
            limitNum++;
            if (limitNum >= 5)
            {
                break;
            }
        }
        m_ItemText.SetText (message);
        if (limitNum >= 5)
        {
            m_GetText.SetTextByKeyString("PRESENT_GET_MANY", true);
        }
        else
        {
            m_GetText.SetTextByKeyString("PRESENT_GET_LITTLE", true);
        }
    }

    private string GetItemCountText(string itemText, int count)
    {
        // A count of one shows no suffix, and 3 gives " x3".
        var countText = count > 1 ? " x" + count.ToString() : string.Empty;
        return itemText + countText;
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

    protected override void FinishClose()
    {
        gameObject.SetActive (false);
    }
}
