using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;


//--Dialog
//  |-Container
//    |-PlateObj
//    |-CloseButton
//    |-PrevButton
//    |-NextButton
//    |-TransitionText
//    |-NoItem
//    |-AcceptAllButton
//    |-Button_1
//    | |-MidBack_Top
//    | |-MidBack_Up_ball
//    | |-MidBack_Under
//    | |-MidBack_Under_ball
//    | |-StarObj_1
//    | |-StarObj_2
//    | |-PresentName
//    | |-PresentIcon
//    |  |-IconObj
//    |  |-Number
//    |-Button_2
//    | |-MidBack_Top
//    | |-MidBack_Up_ball
//    | |-MidBack_Under
//    | |-MidBack_Under_ball
//    | |-StarObj_1
//    | |-StarObj_2
//    | |-PresentName
//    | |-PresentIcon
//    |  |-IconObj
//    |  |-Number
//    |-Button_3
//    | |-MidBack_Top
//    | |-MidBack_Up_ball
//    | |-MidBack_Under
//    | |-MidBack_Under_ball
//    | |-StarObj_1
//    | |-StarObj_2
//    | |-PresentName
//    | |-PresentIcon
//    |  |-IconObj
//    |  |-Number
//    |-Button_4
//    | |-MidBack_Top
//    | |-MidBack_Up_ball
//    | |-MidBack_Under
//    | |-MidBack_Under_ball
//    | |-StarObj_1
//    | |-StarObj_2
//    | |-PresentName
//    | |-PresentIcon
//    |  |-IconObj
//    |  |-Number
//    |-Title
//    |-AcceptAllText
//    |-PresentEmptyText
//    |-PageText
public class PresentBoxDialog : PanelManager
{
    // プレゼントのタイプ
    public const int PRESENT_TYPE_GOLD    = 1;    // ルビー
    public const int PRESENT_TYPE_MONEY   = 2;    // ココメダル
    public const int PRESENT_TYPE_PRODUCT = 3;    // アイテム
    public const int PRESENT_TYPE_DECO    = 4;    // 家具

    // 受け取ったもの
    public class AcceptedItem
    {
        public int      type  { get; set; }    // 種別
        public ItemList item  { get; set; }    // アイテム
        public int      count { get; set; }    // 個数
    }

    public PresentListModel m_PresentList;
    public GameObject[] m_ButtonList;
    public GameObject m_AcceptAllButton;
    public GameObject m_PageNextButton;
    public GameObject m_PagePrevButton;
    public TextMeshHelper m_TitleText;
    public TextMeshHelper m_AcceptAllText;
    public TextMeshHelper m_EmptyText;
    public TextMeshHelper m_PageText;
    private int m_NowPageNum;
    private int m_MaxPageNum;

    public override void ButtonReleased(ButtonManager iButton)
    {
        // Gift buttons are matched by name and the loop breaks after the first match, so one
        // release sends one claim request.
        foreach (var target in Array.FindAll(m_ButtonList, c => c.name == iButton.name))
        {
            var id = target.GetComponent<PresentDetail>().m_PresentDetail.id.ToString ();
            WebRequest.sInstance.AcceptPresent (id, (PresentListModel result) =>
            {
                SetPresentData(result, true);
                SetPresentInfo(result);
                // The list is fetched again after the claim. That response is ignored here.
                WebRequest.sInstance.GetPresentList( (PresentListModel resultDummy) => { return; });
            });

            //２回回ることがないのでbreakしておく
            break;
        }

        switch (iButton.name)
        {
        // Claim-all uses the current list, or else the next presents from the last claim. If
        // neither exists, it only refetches and returns.
        case "AcceptMultiple":
            {
                var presentId = string.Empty;
                List<PresentDetailModel> presentList = null;
                if (m_PresentList.list != null)
                {
                    presentList = m_PresentList.list;
                }
                else if (m_PresentList.acceptList.nextPresents != null)
                {
                    presentList = m_PresentList.acceptList.nextPresents;
                }
                else
                {
                    WebRequest.sInstance.GetPresentList( (PresentListModel result) => { return; });
                    return;
                }

                foreach (var present in presentList)
                {
                    presentId = presentId + present.id + ",";
                }

                // The ids are joined with commas, so 3, 7 and 9 become "3,7,9". An empty list
                // sends an empty id string.
                presentId = presentId.TrimEnd(new Char[] { ',' });

                WebRequest.sInstance.AcceptPresent (presentId, (PresentListModel result) =>
                {
                    SetPresentData(result, true);
                    SetPresentInfo(result);
                    WebRequest.sInstance.GetPresentList( (PresentListModel resultDummy) => { return; });
                });
            }
            break;

        case "PageNext":
            // Paging wraps around: going past the last page returns to page 0, and going before
            // page 0 jumps to the last page.
            m_NowPageNum++;

            if (m_NowPageNum > m_MaxPageNum)
            {
                m_NowPageNum = 0;
            }
            SetPresentInfo();
            break;

        case "PagePrev":
            m_NowPageNum--;

            if (m_NowPageNum < 0)
            {
                m_NowPageNum = m_MaxPageNum;
            }
            SetPresentInfo();
            break;

        case "CloseButton": // close
            UIController.CloseDialog(name, null);
            break;
        }
    }
        
    /// <summary>
    /// This applies a claim result. Rubies come from the server total, client-credited types are
    /// added locally, and accepted ids are recorded.
    /// </summary>
    public void SetPresentData(PresentListModel result, bool showAcceptDialog = false)
    {
        var acceptedItems = new List<AcceptedItem>();

        // 受取り情報あり
        if (result.acceptList != null)
        {
            // すでに受け取った分は表示しない
            foreach (var num in result.acceptList.typeAcceptedNumMap)
            {
                switch (num.type)
                {
                // Rubies are set from result.my.gold rather than added, and they are skipped when
                // my is null.
                case PRESENT_TYPE_GOLD:
                    if (result.my != null)
                    {
                        acceptedItems.Add(new AcceptedItem
                        {
                            type = num.type, item = ItemList.RUBY, count = num.num
                        });
                        PlayerController.UpdateRuby(result.my.gold);
                    }
                    break;

                default:
                    break;
                }
            }

            // Ids the server has accepted are dropped from the local pending set.
            foreach (var id in result.acceptList.acceptedIds)
            {
                PlayerController.RemovePresentId(id);
            }

            ItemListParam itemList = GameController.sInstance.m_ItemList;

            foreach (var num in result.acceptList.typeAcceptClientNumMap)
            {
                switch (num.type)
                {
                case PRESENT_TYPE_MONEY:
                    {
                        acceptedItems.Add(new AcceptedItem {
                            type = num.type, item = ItemList.COIN, count = num.num 
                        });
                        // Money is credited to both the real and the dummy total and then logged
                        // as a present.
                        PlayerController.AddMoney(num.num, false);
                        PlayerController.AddDummyMoney(num.num);
                        LogController.I.SendCoinLogData(0, num.num, "Present");
                    }
                    break;

                default:
                    // Types above 1000 carry an item object id. For example, type 1012 means
                    // object id 12.
                    if (num.type > 1000)
                    {
                        var itemId = num.type - 1000;
                        var id = ItemList.NONE;
                        // If several entries match, the last one wins. With no match the id stays
                        // NONE and the item is skipped.
                        foreach (var i in itemList.Param.Where(c => c.ObjectId == itemId).Select(c => c.ObjectName))
                        {
                            id = i;
                        }

                        //マスターにIDが存在していない場合（世代違いとかを考慮）
                        if (id != ItemList.NONE)
                        {
                            // Param is indexed by the enum value, so its order must follow
                            // ItemList.
                            switch (itemList.Param [(int)(id)].ShopType)
                            {
                            case ShopType.DECORATION:
                            case ShopType.SEASON:
                            case ShopType.NONSEASON:
                            {
                                acceptedItems.Add(
                                    new AcceptedItem { type = PRESENT_TYPE_DECO, item = id, count = num.num });

                                // Decorations are added one unit at a time, and each unit is also
                                // counted for shop level.
                                for (int i = 0; i < num.num; i++)
                                {
                                    PlayerController.AddBoxItemList(id, 1);
                                    ShopLevelController.AddYetCountItem(id, 1);
                                }
                                break;
                            }

                            default:
                            {
                                acceptedItems.Add(
                                    new AcceptedItem { type = PRESENT_TYPE_PRODUCT, item = id, count = num.num });
                                PlayerController.AddItemCount(id, num.num);
                                break;
                            }
                            }
                        }
                    }
                    break;
                }
            }

            // These ids are recorded so that SetPresentInfo hides presents that were already
            // claimed.
            foreach (var id in result.acceptList.acceptClientIds)
            {
                PlayerController.AddPresentId(id);
            }

            // The summary opens only on request, even when nothing was listed.
            if (showAcceptDialog)
            {
                UIController.OpenPresentGetDialog(acceptedItems);
            }
        }
    }

    protected override void StartOpen ()
    {
        m_TitleText.SetTextByKeyString("PRESENT_TITLE", true);
        m_AcceptAllText.SetTextByKeyString("PRESENT_ACCEPT_ALL", true);
        m_EmptyText.SetTextByKeyString("PRESENT_EMPTY", true);
        m_NowPageNum = 0;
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

    /// <summary>
    /// A null result keeps the list that was last stored.
    /// </summary>
    public void SetPresentInfo(PresentListModel result = null)
    {
        if (result != null)
        {
            m_PresentList = result;
        }

        foreach (var button in m_ButtonList)
        {
            button.SetActive(false);
        }

        var presentList = m_PresentList.list != null ? m_PresentList.list 
                        : m_PresentList.acceptList != null ? m_PresentList.acceptList.nextPresents 
                        : null;
        if (presentList != null && presentList.Count > 0)
        {
            var acceptedIds = PlayerController.GetPresentIds();
            // Presents whose ids are already recorded locally are filtered out before paging.
            presentList = presentList.Where(c => !acceptedIds.Contains(c.id)).ToList();
            m_NowPageNum = Mathf.Min(m_NowPageNum, m_ButtonList.Length > 0 ? Mathf.Max(0, presentList.Count - 1) / m_ButtonList.Length : 0);

            for (int i = 0; i < m_ButtonList.Length; i++)
            {
                // For example, page 2 with 4 buttons starts at index 8.
                var index = m_NowPageNum * m_ButtonList.Length + i;
                if (index >= presentList.Count)
                {
                    break;
                }

                var p = presentList [index];

                //アイテム種別の判定
                var type = ItemList.NONE;
                var valueNum = -1;
                // A numeric name identifies an item object id, which is then used to look up the
                // icon and name.
                if (int.TryParse(p.nm, out valueNum))
                {
                    var itemList = GameController.sInstance.m_ItemList;
                    foreach (var id in itemList.Param.Where(c => c.ObjectId == valueNum).Select(c => c.ObjectName))
                    {
                        type = id;
                    }
                }

                //アイテムの数
                var itemStr = string.Empty;
                switch (p.type)
                {
                case "gold":
                    type = ItemList.RUBY;
                    itemStr = String.Format("{0} x{1}", p.nm, p.count);
                        break;
                case "money":
                    type = ItemList.COIN;
                    itemStr = String.Format("{0}{1}", p.count, p.nm);
                        break;
                case "deco":
                case "product":
                {
                    var num = -1;
                    int.TryParse(p.count, out num);
                    // The count suffix is shown only when the count is above 1. A count that is
                    // not numeric shows no suffix.
                    var countStr = num > 1 ? " x" + p.count : string.Empty;
                    itemStr = GameString.GetString(type.ToString(), false, true) + countStr;
                    break;
                }

                default:
                    itemStr = p.nm;
                    break;
                }

                foreach (Transform child in m_ButtonList[i].transform)
                {
                    switch (child.name)
                    {
                        //アイテムの名前
                    case "PresentName":
                        // Names longer than 8 characters get a smaller character size.
                        if (itemStr.Length > 8)
                        {
                            child.GetComponent<TextMesh>().characterSize = 7;
                        }
                        else
                        {
                            child.GetComponent<TextMesh>().characterSize = 9;
                        }
                        child.GetComponent<TextMeshHelper>().SetText(itemStr);
                        break;

                    case "PresentDetail":
                        child.GetComponent<TextMeshHelper>().SetText(AutoLineFeed(p.text));
                        break;

                    case "PresentIcon":

                        if (type != ItemList.NONE)
                        {
                            child.gameObject.SetActive(true);
                            // Currency icons are drawn at 70 and items at 90.
                            if (type == ItemList.RUBY || type == ItemList.COIN)
                            {
                                child.GetComponent<ItemIconSprite>().SetSprite(type, new Vector2(70f, 70f));
                            }
                            else
                            {
                                child.GetComponent<ItemIconSprite>().SetSprite(type, new Vector2(90f, 90f));
                            }
                        }
                        else
                        {
                            child.gameObject.SetActive(false);
                        }

                        break;
                    }
                }

                m_ButtonList[i].GetComponent<PresentDetail>().m_PresentDetail = p;
                m_ButtonList [i].SetActive (true);
            }

            // After filtering the list may be empty, in which case the empty text shows instead.
            m_AcceptAllButton.SetActive(presentList.Count > 0);
            m_EmptyText.gameObject.SetActive(presentList.Count <= 0);

            // おくりもの前面ボタンは未受取があれば表示
            UIController.SetPresentIconVisibility(presentList.Count > 0);

            // For example, 9 presents and 4 buttons give a last page of 8/4 = 2. An empty list
            // gives 0.
            m_MaxPageNum = m_ButtonList.Length > 0 ? Mathf.Max(0, presentList.Count - 1) / m_ButtonList.Length : 0;
            // The page number is shown 1-based.
            m_PageText.SetText( GameString.GetString("PAGE", false, true) + " " + (m_NowPageNum + 1) );
        }
        else
        {
            m_AcceptAllButton.SetActive(false);
            m_EmptyText.gameObject.SetActive(true);

            UIController.SetPresentIconVisibility(false);

            m_PageText.SetText(GameString.GetString("PAGE", false, true) + " " + "1");
        }
    }

    private string AutoLineFeed(string text)
    {
        if (Property.IsEN())
        {
            return TextWrap.WrapEnglishText(text, 18, "\n");
        }

        // The same break rule as the OK dialog applies, at 12 characters. For example, 30
        // characters get breaks at 12 and 25.
        int lengthMax = 12;
        for (var no = 1; text.Length >= (lengthMax * no) + ((no - 1) * "\n".Length); no++)
        {
            text = text.Insert(lengthMax * no + ((no - 1) * "\n".Length), "\n");
        }
        return text;
    }
}
