/*
 * Shows a visiting cat's order as a memo, counts delivered items against it, and plays the
 * checkout and present effects before the dialog closes. SetOrder fills the memo from the cat and
 * the global order list and starts the opening animation. Opened then advances the start and clear
 * delays with one shared timer each update. SetClearAnimation grants the presents and arms the
 * clear delay. When that delay runs out, or CloseButton or TouchShopOrderButton cuts it short,
 * ShopOrderManager clears the order field. FinishClose destroys the spawned objects and resets the
 * flags, so the next SetOrder starts from a blank dialog.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class ShopOrderDialog : PanelManager
{
  #region class variable

  // 注文描画の動作
  public enum AnimationType
  {
    start,
    clear,
    tap,
    usual,
  }

  public exSprite[] m_CatBodySprite;

  // 顔のパーツ描画
  public exSprite m_CatEye;
  public exSprite m_OrderItemSprite;
  public Transform[] m_OrderSpriteBase;
  public TextMeshHelper[] m_OrderCountFont;
  public Transform[] m_OrderAddCounter;

  // 猫を取得
  public Transform m_VisitorCat;
  public Transform m_ClerkCat;
  public exSpriteBorder m_OrderMemoBorder;
  public Transform m_UnderLine;

  // 報酬の文字
  public TextMeshHelper m_MoneyCount;
  public TextMeshHelper m_ExpCount;
  public GameObject[] m_ItemCheckMark;
  const float m_GetAxRate = 0.025f;
  const float m_GetPickaxeRate = 0.025f;

  // 清算時の獲得金額
  public TextMeshHelper m_ClearMoneyAnimationFont;
  /// <summary>
  /// Set by SetCatLooks when the cat's OptionList contains "CUTEEYE", and read by SetVisitorCatFace
  /// to pick the matching eye sprite variant.
  /// </summary>
  private bool m_CuteEyeFlag = false;
  /// <summary>
  /// Reset to 4 seconds at each checkout and raised to 8 by SetClearAnimation when any present
  /// popup is spawned, so the popups get time to play before the dialog closes.
  /// </summary>
  private float m_ClearDelayTime = 4.0f;


  // 未選択時の猫の名前
  public string m_SelectCatName;

  // メモのタイトル
  public TextMeshHelper m_MemoTitle;
  public exSprite[] m_ShopItemSprite;
  public exSprite[] m_SoldOutItemSprite;
  // 品書きの個数を取得するScript
  public OrderUserItem[] m_ShopItemCount;
  public List<GameObject> m_UseItemObjList;
  /// <summary>
  /// Per-slot arrays sized to the four order slots (Order_0 to Order_3); SetOrderItemSprite fills
  /// m_NeedItemCount, and AddItemCount compares against it.
  /// </summary>
  private int[] m_ItemCount = new int[4];
  private int[] m_NeedItemCount = new int[4];

  // 納品用カゴのFlag
  public Transform m_KagoCollider;
  public Animation m_KagoAnimation;

  // 開店時のDelay
  public bool m_StartDelayFlag;

  // 清算時のDelay
  public bool m_ClearDelayFlag;

  // おさぼり時のDelay
  public bool m_ByeByeDelayFlag;
  /// <summary>
  /// One timer shared by the start delay and the clear delay. Both branches of Opened add deltaTime
  /// to it, and only the start branch zeroes it when it fires.
  /// </summary>
  private float m_DelayTimer;

  // 納品袋　Prefab
  public Transform m_BagPrefab;
  public int m_VoiceId;

  // 特殊プレゼント情報
  public GameObject m_SpecialItemInfo;
  public GameObject m_BonusMoney;
  public GameObject m_BonusExperience;
  public GameObject m_GetSpecialItemObj;
  public GameObject[] m_SpecialItemIcon;
  /// <summary>
  /// Holds the presents of the cat given to SetOrder, and SetClearAnimation grants from it. Entries
  /// whose ItemId is -1 are skipped wherever they are used.
  /// </summary>
  private List<OrderShopModel.SpecialPresent> m_SpecialItemList = new List<OrderShopModel.SpecialPresent>();
  /// <summary>
  /// Present popups spawned by SetClearAnimation. FinishClose pays any pending dummy money for each
  /// one and then destroys it.
  /// </summary>
  private List<GameObject> m_SpecialItems = new List<GameObject>();
  public Transform m_OrderListButton;
  #endregion

  protected override void StartOpen()
  {
    // モーダルにならない予定なので手動でレイヤを変更
    m_OrderListButton.localPosition = new Vector3(m_OrderListButton.localPosition.x, m_OrderListButton.localPosition.y, this.transform.localPosition.z - 5.0f);
    m_MemoTitle.SetTextByKeyString("NORMAL_MEMO_TITLE");
    // Bags left under the basket from a previous order are removed before the new one is shown.
    foreach (Transform iBag in m_KagoCollider)
    {
      UnityEngine.Object.Destroy(iBag.gameObject);
    }
  }

  //========================================================================
  // ＜Dialogのオーバーロード＞

  // Dialog開く
  protected override void Open()
  {
  }

  protected override void FinishOpen()
  {
    // The cat passed to the latest SetOrder is handed to the tutorial here, which is why SetOrder
    // stores it in a field.
    TutorialController.OnOrderShopFinishOpen(this.lastSetOrderCat);
    // Clearing this flag lets Opened resume the idle cat animations each update.
    OrderAddMoney.sInstance.m_AlreadyAddMoneyFlag = false;
    GameController.CameraFarOff();
  }

  protected override void Opened()
  {
    // CheckTouch runs first, so touches are handled before the delay timers advance in the same
    // update.
    CheckTouch();

    if (m_StartDelayFlag)
    {
      m_DelayTimer += Time.deltaTime;
      // The start delay lasts 1.5 seconds. The timer is zeroed here so the clear delay, which
      // shares it, starts counting from zero.
      if (m_DelayTimer >= 1.5f)
      {
        m_DelayTimer = 0;
        m_StartDelayFlag = false;
      }
    }

    if (m_ClearDelayFlag)
    {
      m_DelayTimer += Time.deltaTime;
      // When the clear delay reaches m_ClearDelayTime (4 s, or 8 s with presents), the order field
      // is cleared and the dialog closes itself. The flag stays set until FinishClose resets it.
      if (m_DelayTimer >= m_ClearDelayTime)
      {
        m_SelectCatName = string.Empty;
        ShopOrderManager.sInstance.ClearOrderFieldAction();
        UIController.CloseDialog(name);
      }
    }
    else
    {
      // Idle animations are paused while OrderAddMoney reports that money has already been added,
      // and they never run during the clear delay.
      if (!OrderAddMoney.sInstance.m_AlreadyAddMoneyFlag)
      {
        this.UsualAnimationCheck();
      }
    }

    // Called every update so the order-list button follows the bag count as bags are added or
    // removed.
    this.OrderListIconCheck();
  }

  // Dialog閉じる
  protected override void StartClose()
  {
    GameController.CameraFarOn();
  }

  // Dialogが閉じてApoの演出中
  protected override void Close()
  {
  }

  protected override void FinishClose()
  {
    // The "stop" pass rewinds every clear animation to time 0, so the next checkout plays it from
    // the start.
    StopClearAnimation();
    foreach (GameObject obj in this.m_UseItemObjList)
    {
      UnityEngine.Object.Destroy(obj);
    }
    foreach (Transform iBag in m_KagoCollider)
    {
      UnityEngine.Object.Destroy(iBag.gameObject);
    }

    foreach (exSprite __sprite in this.m_ShopItemSprite)
    {
      __sprite.GetComponent<OrderUserItem>().ResetItemParam();
    }

    // Item counts and the used-item list are reset together; SetOrder does the same in the same
    // order when a new cat is set.
    ShopOrderManager.sInstance.ResetItemCount();
    m_UseItemObjList.Clear();
    m_DelayTimer = 0.0f;
    m_StartDelayFlag = false;
    m_ClearDelayFlag = false;
    m_SelectCatName = string.Empty;

    OrderAddMoney.sInstance.ResetMoneyCounterPos();
    // The order-list button goes back to the default position stored on its ScreenPlacement,
    // undoing the z shift made in StartOpen.
    m_OrderListButton.position = m_OrderListButton.GetComponent<ScreenPlacement>().m_DefaultPosition;

    foreach (GameObject objs in this.m_SpecialItems)
    {
      // Money from a present popup is paid once, through AddDummyMoney, if it has not been added
      // yet; m_AddDummyMoneyFlag keeps it from being added twice. Null entries are skipped before
      // Destroy.
      if (objs != null && objs.GetComponent<UISpecialItemManager>().m_MoneyCount > 0 && !objs.GetComponent<UISpecialItemManager>().m_AddDummyMoneyFlag)
      {
        objs.GetComponent<UISpecialItemManager>().m_AddDummyMoneyFlag = true;
        PlayerController.AddDummyMoney(objs.GetComponent<UISpecialItemManager>().m_MoneyCount, true);
      }

      UnityEngine.Object.Destroy(objs);
    }

    // Restores the full-colour, clickable look that OrderListIconCheck may have dimmed while bags
    // were present.
    this.m_OrderListButton.GetComponent<exSprite>().color = Color.white;
    this.m_OrderListButton.FindChild("Icon").GetComponent<exSprite>().color = Color.white;
    this.m_OrderListButton.GetComponent<BoxCollider>().enabled = true;

    this.SetVisitorCatFace("Normal");

    // The object is deactivated before the bags are destroyed and the tutorial is told that the
    // dialog closed.
    this.gameObject.SetActive(false);

    foreach (Transform bag in this.m_BagPrefab)
    {
      UnityEngine.Object.Destroy(bag.gameObject);
    }

    TutorialController.OnCloseShopOrderDialog();
  }

  private void ResetDialog()
  {
  }

  //クリック等の判定 ---------------------------
  public void ButtonPressed(ButtonManager iButton)
  {
    switch (iButton.name)
    {
      // Pressing the special-item collider shows the present info popup; ButtonReleased hides it
      // again when the touch is released.
      case "SpecialItemCollider":
        m_SpecialItemInfo.SetActive(true);
        m_SpecialItemInfo.animation.Play("PopSpecialPresentInformation");
        break;
    }
  }

  public override void ButtonReleased(ButtonManager iButton)
  {
    switch (iButton.name)
    {
      case "SpecialItemCollider":
        m_SpecialItemInfo.SetActive(false);
        break;
      case "CloseButton":
        // Closing is blocked while the order tutorial runs. If a checkout is still counting down,
        // the money counter is added and the field cleared now, so closing early skips neither.
        if (!TutorialController.PlayingOrderTutorial())
        {
          if (m_ClearDelayFlag)
          {
            OrderAddMoney.sInstance.AddMoneyCounter();
            ShopOrderManager.sInstance.ClearOrderFieldAction();
            m_ClearDelayFlag = false;
          }

          m_SelectCatName = string.Empty;
          UIController.CloseDialog(name);
          m_SpecialItemInfo.SetActive(false);
        }

        break;
      case "Casher":
        iButton.animation.Play("Casher_tapAnimation");
        EL_Singleton<SoundManager>.GetInstance().Play(SoundManager.SE.Casher, -1);
        break;

      case "KagoCollider":
        m_KagoAnimation.Play("Kago_tapAnimation");
        EL_Singleton<SoundManager>.GetInstance().Play(SoundManager.SE.BasketTap, -1);
        break;
      case "ClerkCat":
        this.UIAnimation(AnimationType.tap.ToString(), iButton.transform, true);
        EL_Singleton<SoundManager>.GetInstance().Play(SoundManager.SE.CatVoice4, -1);
        break;
      case "Cat":

        this.UIAnimation(AnimationType.tap.ToString(), iButton.transform, true);
        int index = 0;
        // The cat's m_VoiceId is used as an offset into SoundManager.SE, so each cat plays its own
        // voice entry. With index 0, voice id 3 plays the enum value 3.
        EL_Singleton<SoundManager>.GetInstance().Play((SoundManager.SE)(index + this.m_VoiceId), -1);
        break;
      case "HurtButton":
        UIController.OpenDialog("DialogShopLevel");

        break;
    }
  }

  // ＜表示させる猫の種類をセットする＞
  OrderShopCatManager lastSetOrderCat; //TutorialControllerから呼ぶためのメンバ
  /// <summary>
  /// Fills the dialog for one cat: body colour and options, the four order slots from the order
  /// list entry m_OrderId, memo layout, rewards and present icons. It then starts the "start"
  /// animation and arms the start delay.
  /// </summary>
  public void SetOrder(OrderShopCatManager cat)
  {
    this.lastSetOrderCat = cat;
    Tutorial_ExtendsOrder.SetOrder(cat);
    // m_SelectCatName is set to the cat's object name and cleared again on close, so it is
    // non-empty only while an order is on screen.
    m_SelectCatName = cat.transform.name;
    OrderAddMoney.sInstance.ResetMoneyCounterPos();
    m_VoiceId = cat.m_VoiceId;

    foreach (exSprite __sprite in this.m_ShopItemSprite)
    {
      __sprite.GetComponent<OrderUserItem>().ResetItemParam();
    }

    ShopOrderManager.sInstance.ResetItemCount();
    m_UseItemObjList.Clear();

    Color bodyColor;
    // The same colour tints every body sprite here and the MABUTA option in SetCatLooks.
    bodyColor = cat.m_CatLooks.COROL;

    foreach (exSprite __bodySprite in m_CatBodySprite)
    {
      __bodySprite.color = bodyColor;
    }

    this.SetCatLooks(cat);

    m_SpecialItemList = cat.m_SpecialItemList;
    OrderList OrderList = GameController.sInstance.m_OrderList;
    int CatOrderId = cat.m_OrderId;
    int sliceNum = 0;

    // Each slot adds 1 to sliceNum when it holds an item other than NONE. Orders with items in
    // slots 0 and 1 and NONE in slots 2 and 3 give sliceNum 2.
    sliceNum += this.SetOrderItemSprite(0, OrderList.Param[CatOrderId].Order_0, OrderList.Param[CatOrderId].OrderCount_0) ? 1 : 0;
    sliceNum += this.SetOrderItemSprite(1, OrderList.Param[CatOrderId].Order_1, OrderList.Param[CatOrderId].OrderCount_1) ? 1 : 0;
    sliceNum += this.SetOrderItemSprite(2, OrderList.Param[CatOrderId].Order_2, OrderList.Param[CatOrderId].OrderCount_2) ? 1 : 0;
    sliceNum += this.SetOrderItemSprite(3, OrderList.Param[CatOrderId].Order_3, OrderList.Param[CatOrderId].OrderCount_3) ? 1 : 0;

    // Only presents with a real ItemId count here. Two or more make the memo border 40 units
    // taller in every layout below.
    int specialCount = 0;
    foreach (OrderShopModel.SpecialPresent item in cat.m_SpecialItemList)
    {
      if (item.ItemId != -1)
      {
        specialCount++;
      }
    }

    // The layout moves order bases 0 to sliceNum-1, so it lines up with the visible rows when the
    // filled slots come first. A sliceNum of 0 matches no case and leaves the positions unchanged.
    switch (sliceNum)
    {
      case 1:
        {
          m_OrderSpriteBase[0].localPosition = new Vector3(-100.0f, -180.0f, -2.0f);
          m_UnderLine.localPosition = new Vector3(0.0f, -300.0f, -0.1f);
          m_OrderMemoBorder.height = specialCount >= 2 ? 340.0f : 300.0f;
        }

        break;

      case 2:
        {
          m_OrderSpriteBase[0].localPosition = new Vector3(-100.0f, -130.0f, -2.0f);
          m_OrderSpriteBase[1].localPosition = new Vector3(-100.0f, -230.0f, -2.0f);
          m_UnderLine.localPosition = new Vector3(0.0f, -300.0f, -0.1f);
          m_OrderMemoBorder.height = specialCount >= 2 ? 340.0f : 300.0f;
        }

        break;

      case 3:
        {
          m_OrderSpriteBase[0].localPosition = new Vector3(-100.0f, -130.0f, -2.0f);
          m_OrderSpriteBase[1].localPosition = new Vector3(-100.0f, -210.0f, -2.0f);
          m_OrderSpriteBase[2].localPosition = new Vector3(-100.0f, -290.0f, -2.0f);
          m_UnderLine.localPosition = new Vector3(0.0f, -375.0f, -0.1f);
          // With three or four rows the underline drops to -375 and the memo grows from 300 to 350
          // (390 with two presents).
          m_OrderMemoBorder.height = specialCount >= 2 ? 390.0f : 350.0f;
        }

        break;

      case 4:
        {
          m_OrderSpriteBase[0].localPosition = new Vector3(-100.0f, -110.0f, -2.0f);
          m_OrderSpriteBase[1].localPosition = new Vector3(-100.0f, -180.0f, -2.0f);
          m_OrderSpriteBase[2].localPosition = new Vector3(-100.0f, -250.0f, -2.0f);
          m_OrderSpriteBase[3].localPosition = new Vector3(-100.0f, -320.0f, -2.0f);
          m_UnderLine.localPosition = new Vector3(0.0f, -375.0f, -0.1f);
          m_OrderMemoBorder.height = specialCount >= 2 ? 390.0f : 350.0f;
        }

        break;
    }

    for (int i = 0; i < this.m_ItemCount.Length; i++)
    {
      this.m_ItemCount[i] = 0;
    }

    // The money comes from ShopOrderManager and the experience from the order list row; both are
    // shown on the memo.
    int OrderMoney = ShopOrderManager.sInstance.GetOrderMoney();
    int OrderExp = OrderList.Param[CatOrderId].ExperiencePoint;
    SetMemoIncentiveCount(OrderMoney, OrderExp);

    for (int i = 0; i < this.m_SpecialItemIcon.Length; i++)
    {
      // Icon i is shown only when present i exists with a real ItemId. Icons stay hidden when
      // m_certainlyGetSpecialItem is set, because checkout then grants two fixed boxes instead.
      if (!OrderShopCatManager.m_certainlyGetSpecialItem && cat.m_SpecialItemList.Count > i && cat.m_SpecialItemList[i].ItemId != -1)
      {
        ItemList item = GameController.sInstance.m_ItemList.Param[cat.m_SpecialItemList[i].ItemId].ObjectName;
        this.m_SpecialItemIcon[i].gameObject.SetActive(true);
        Transform itemParent = this.m_SpecialItemIcon[i].transform.FindChild("Item");
        Transform itemCoinParent = this.m_SpecialItemIcon[i].transform.FindChild("Item_Coin");
        // Coin presents use the separate Item_Coin child; other items set their sprite on the Item
        // child.
        if (item == ItemList.COIN)
        {
          itemCoinParent.gameObject.SetActive(true);
          itemParent.gameObject.SetActive(false);
        }
        else
        {
          itemCoinParent.gameObject.SetActive(false);
          itemParent.GetComponent<ItemIconSprite>().SetSprite(item);
          itemParent.gameObject.SetActive(true);
        }

        foreach (Transform no in this.m_SpecialItemInfo.transform)
        {
          switch (no.name)
          {
            case "Hurt":
              {
                TextMeshHelper hurtCount = no.FindChild("Count").GetComponent<TextMeshHelper>();
                int shopLevel = ShopLevelController.GetShopLevel();
                // The popup shows the shop level plus one, so at shop level 4 it reads 5.
                shopLevel = shopLevel + 1;
                hurtCount.SetText(shopLevel.ToString());
                break;
              }

            case "Item_0":
              {
                // A single present sits centred at x 60; with two, Item_0 moves to -30 and Item_1
                // goes to 140. Count includes entries whose ItemId is -1.
                no.localPosition = (this.m_SpecialItemList.Count == 1) ? new Vector3(60.0f, 0f, -1.0f) : new Vector3(-30.0f, 0f, -1.0f);
                no.gameObject.SetActive(true);
                // Item_0 shows the first present and Item_1 the second, whichever icon this is.
                no.FindChild("ItemIcon").GetComponent<ItemIconSprite>().SetSprite(GameController.sInstance.m_ItemList.Param[cat.m_SpecialItemList[0].ItemId].ObjectName);
                no.FindChild("ItemCount").GetComponent<TextMeshHelper>().SetText(cat.m_SpecialItemList[0].ItemCount.ToString());

                break;
              }

            case "Item_1":
              {
                if (this.m_SpecialItemList.Count >= 2)
                {
                  no.localPosition = new Vector3(140.0f, 0f, -1.0f);
                  no.gameObject.SetActive(true);
                  no.FindChild("ItemIcon").GetComponent<ItemIconSprite>().SetSprite(GameController.sInstance.m_ItemList.Param[cat.m_SpecialItemList[1].ItemId].ObjectName);
                  no.FindChild("ItemCount").GetComponent<TextMeshHelper>().SetText(cat.m_SpecialItemList[1].ItemCount.ToString());
                }
                else
                {
                  no.gameObject.SetActive(false);
                }

                break;
              }

            case "Title":
              {
                no.GetComponent<TextMeshHelper>().SetTextByKeyString("SPECIAL_PRESENT_BONUS");
                break;
              }
          }
        }
      }
      else
      {
        this.m_SpecialItemIcon[i].gameObject.SetActive(false);
      }
    }

    this.UIAnimation("start", this.transform);
    m_StartDelayFlag = true;
  }

  /// <summary>
  /// Sets the memo reward texts and the checkout money text. The checkout text shrinks as the
  /// amount gets longer: 500 gets size 14, 5000 gets 12, 12345 gets 10 and 150000 gets 8.
  /// </summary>
  void SetMemoIncentiveCount(int baseMoney, int baseExp)
  {
    m_MoneyCount.SetText(baseMoney.ToString());
    m_ExpCount.SetText(baseExp.ToString());
    int fontSize = baseMoney > 99999 ? 8 : baseMoney > 9999 ? 10 : baseMoney > 999 ? 12 : 14;
    m_ClearMoneyAnimationFont.GetComponent<TextMesh>().characterSize = fontSize;
    m_ClearMoneyAnimationFont.SetText(baseMoney.ToString());
  }

  float m_MoneyTimer = 0.0f;
  /// <summary>
  /// Shows every child of the money bonus group fully opaque and restarts its fade timer.
  /// </summary>
  void MoneyBonusOnStart()
  {
    m_MoneyTimer = 0.0f;
    foreach (Transform item in m_BonusMoney.transform)
    {
      TextMeshHelper txt = item.GetComponent<TextMeshHelper>();
      if (txt != null) { txt.SetAlpha(1.0f); }
      exSprite spr = item.GetComponent<exSprite>();
      if (spr != null) { spr.color = Color.white; }
      item.gameObject.SetActive(true);
    }
  }
  void MoneyBonusOnUpdate()
  {
    m_MoneyTimer += Time.deltaTime;
    // Alpha stays unchanged for the first 0.7 s, then falls linearly from 1 to 0 over the next 0.3
    // s. At 0.85 s progress is (1 - 0.85) / 0.3 = 0.5.
    float progress = (1.0f - m_MoneyTimer) / 0.3f;
    if (m_MoneyTimer > 0.7f)
    {
      foreach (Transform item in m_BonusMoney.transform)
      {
        TextMeshHelper txt = item.GetComponent<TextMeshHelper>();
        if (txt != null) { txt.SetAlpha(progress); }
        exSprite spr = item.GetComponent<exSprite>();
        if (spr != null) { spr.color = new Color(1.0f, 1.0f, 1.0f, progress); }
      }
    }
  }
  void MoneyBonusOnCompleate(List<float> moneyList)
  {
    // moneyList supplies the from and to values for the count-up of the memo money text; the bonus
    // group is then hidden.
    UIController.SetCountText(m_MoneyCount, 10, moneyList[0], moneyList[1]);
    foreach (Transform item in m_BonusMoney.transform) { item.gameObject.SetActive(false); }
  }


  float m_ExpTimer = 0.0f;
  /// <summary>
  /// Mirrors MoneyBonusOnStart for the experience bonus group, with its own timer.
  /// </summary>
  void ExpBonusOnStart()
  {
    m_ExpTimer = 0.0f;
    foreach (Transform item in m_BonusExperience.transform)
    {
      TextMeshHelper txt = item.GetComponent<TextMeshHelper>();
      if (txt != null) { txt.SetAlpha(1.0f); }
      exSprite spr = item.GetComponent<exSprite>();
      if (spr != null) { spr.color = Color.white; }
      item.gameObject.SetActive(true);
    }
  }
  void ExpBonusOnUpdate()
  {
    m_ExpTimer += Time.deltaTime;
    // Same fade curve as the money bonus: opaque until 0.7 s, reaching zero alpha at 1.0 s.
    float progress = (1.0f - m_ExpTimer) / 0.3f;
    if (m_ExpTimer > 0.7f)
    {
      foreach (Transform item in m_BonusExperience.transform)
      {
        TextMeshHelper txt = item.GetComponent<TextMeshHelper>();
        if (txt != null) { txt.SetAlpha(progress); }
        exSprite spr = item.GetComponent<exSprite>();
        if (spr != null) { spr.color = new Color(1.0f, 1.0f, 1.0f, progress); }
      }
    }
  }
  void ExpBonusOnCompleate(List<float> expList)
  {
    UIController.SetCountText(m_ExpCount, 10, expList[0], expList[1]);
    foreach (Transform item in m_BonusExperience.transform) { item.gameObject.SetActive(false); }
  }

  void SetCatLooks(OrderShopCatManager cat)
  {
    // Only the "Options" and "Head" children of the visitor cat are touched. Each option is
    // enabled exactly when its name is in the cat's OptionList.
    foreach (Transform iChild in m_VisitorCat)
    {
      if (iChild.name == "Options")
      {
        foreach (Transform iOption in iChild)
        {
          if (cat.m_CatLooks.OptionList.Contains(iOption.name))
          {
            iOption.gameObject.SetActive(true);
            if (iOption.name == "MABUTA")
            {
              iOption.GetComponent<exSprite>().color = cat.m_CatLooks.COROL;
            }
            else if (iOption.name == "FLOWER_BASE")
            {
              iOption.GetComponent<exSprite>().color = cat.m_CatLooks.FlowerColor;
            }
          }
          else
          {
            iOption.gameObject.SetActive(false);
          }
        }
      }
      else if (iChild.name == "Head")
      {
        foreach (Transform iFace in iChild)
        {
          if (iFace.name == "Eye")
          {
            this.m_CuteEyeFlag = cat.m_CatLooks.OptionList.Contains("CUTEEYE");
            exSprite spr = iFace.GetComponent<exSprite>();
            // The eye sprite is looked up by name in its own atlas; the "CatE" variant is used
            // when the cat has the CUTEEYE option.
            int spriteIndex = this.m_CuteEyeFlag ? spr.atlas.GetIndexByName("order_catFaceNormalCatE") : spr.atlas.GetIndexByName("order_catFaceNormal");
            spr.SetSprite(spr.atlas, spriteIndex);
            break;
          }
        }
      }
    }
  }

  /// <summary>
  /// Plays "&lt;childName&gt;_&lt;type&gt;Animation" on every active descendant that has such a
  /// clip. The recursive call passes parentanimation as false, so only the top object ever has its
  /// own clip played. For "stop", objects without a "stop" clip are stopped and their clear clip is
  /// rewound.
  /// </summary>
  private void UIAnimation(string type, Transform parent, bool parentanimation = false)
  {
    // ApoがOpenするタイプのDialogの場合はフレームアニメーションさせると問題が出るのでスクリプト側で分岐
    if (parentanimation)
    {
      if (parent.GetComponent<Animation>() != null)
      {
        string str = parent.name + "_" + type + "Animation";
        if (parent.GetComponent<Animation>()[str] != null && parent.gameObject.activeSelf)
        {
          parent.GetComponent<Animation>().Play(str);
        }
      }
    }

    foreach (Transform item in parent)
    {
      if (item.GetComponent<Animation>() != null)
      {
        string str = item.name + "_" + type + "Animation";
        if (item.GetComponent<Animation>()[str] != null && item.gameObject.activeSelf)
        {
          item.GetComponent<Animation>().Play(str);
        }
        else if (type == "stop")
        {
          item.GetComponent<Animation>().Stop();
          if (item.GetComponent<Animation>()[item.name + "_clearAnimation"] != null)
          {
            item.GetComponent<Animation>()[item.name + "_clearAnimation"].time = 0.0f;
          }
        }
      }

      this.UIAnimation(type, item);
    }
  }

  //各注文箇所にあるSpriteを入れ替える ---------
  private bool SetOrderItemSprite(int orderNum, ItemList item, int needCount)
  {
    // The needed count is stored even for an empty slot, and both markers are hidden first, so a
    // slot never keeps a check mark from an earlier order.
    m_NeedItemCount[orderNum] = needCount;
    this.m_OrderAddCounter[orderNum].gameObject.SetActive(false);
    m_ItemCheckMark[orderNum].gameObject.SetActive(false);
    if (item != ItemList.NONE)
    {
      this.m_OrderSpriteBase[orderNum].gameObject.SetActive(true);
      m_OrderSpriteBase[orderNum].GetComponent<ItemIconSprite>().SetSprite(item);
      this.m_OrderCountFont[orderNum].SetText(needCount.ToString());
      this.m_OrderAddCounter[orderNum].gameObject.SetActive(false);
      // The shop item, shop sprite and sold-out sprite at the same index are bound to this slot,
      // so slot n of the memo and item n of the shop list always match.
      this.m_ShopItemCount[orderNum].SetItemParam(item, needCount, orderNum);
      this.m_ShopItemSprite[orderNum].GetComponent<ItemIconSprite>().SetSprite(item);
      m_ShopItemSprite[orderNum].transform.parent.gameObject.SetActive(true);
      m_SoldOutItemSprite[orderNum].GetComponent<ItemIconSprite>().SetSprite(item);
      return true;
    }
    else
    {
      this.m_OrderSpriteBase[orderNum].gameObject.SetActive(false);
      // An empty slot hides both its memo row and its shop item; the false result keeps it out of
      // sliceNum.
      m_ShopItemSprite[orderNum].transform.parent.gameObject.SetActive(false);
      return false;
    }
  }

  //お会計時専用のアニメーションを行う ---------
  public void SetClearAnimation()
  {
    // The happy face, the "clear" animations and the present grants start together. The close
    // waits until Opened's timer passes m_ClearDelayTime.
    SetVisitorCatFace("clear");
    this.UIAnimation("clear", this.transform);
    int i = 0;
    m_ClearDelayTime = 4.0f;
    foreach (OrderShopModel.SpecialPresent item in this.m_SpecialItemList)
    {
      // A set m_certainlyGetSpecialItem replaces the whole present list with two full boxes, one
      // season and one non-season, each with count 1. It is cleared and the loop ends on the first
      // entry. With an empty list the loop body never runs, so the flag stays set.
      if (OrderShopCatManager.m_certainlyGetSpecialItem)
      {
        for (int index = 0; index < 2; index++)
        {
          ItemList _item = index == 0 ? ItemList.BOX_SEASON_FULL : ItemList.BOX_NONSEASON_FULL;
          m_ClearDelayTime = 8.0f;
          GameObject popObj = (GameObject)Instantiate(m_GetSpecialItemObj);
          popObj.transform.parent = transform;
          popObj.transform.localPosition = Vector3.zero;
          popObj.GetComponent<UISpecialItemManager>().SetItem(_item, 1, index);

          this.m_SpecialItems.Add(popObj);
          this.AddPresent(_item, 1);
        }

        OrderShopCatManager.m_certainlyGetSpecialItem = false;

        break;
      }
      else if (item != null && item.ItemId != -1)
      {


        ItemList presentItem = GameController.sInstance.m_ItemList.Param[item.ItemId].ObjectName;
        int presentCount = item.ItemCount;

        m_ClearDelayTime = 8.0f;
        GameObject popObj = (GameObject)Instantiate(m_GetSpecialItemObj);
        popObj.transform.parent = transform;
        popObj.transform.localPosition = Vector3.zero;
        // i counts only the presents that were granted, so popups get consecutive indices even
        // when an entry with ItemId -1 sits between them.
        popObj.GetComponent<UISpecialItemManager>().SetItem(presentItem, presentCount, i);

        this.m_SpecialItems.Add(popObj);
        this.AddPresent(presentItem, presentCount);
        i++;
      }
    }

    m_ClearDelayFlag = true;
  }

  void AddPresent(ItemList item, int count)
  {
    switch (item)
    {
      // お金はオーダー終了時のお金取得演出を待って加算する
      case ItemList.COIN:
        PlayerController.AddMoney(count, false);
        break;
      // 箱はアイテムボックスに加算してもらう
      default:
        ItemListParam param = GameController.sInstance.m_ItemList;
        // An item counts as a box when any item list row with the same ObjectName belongs to the
        // DECORATION, SEASON or NONSEASON shop. Boxes are added one at a time, count times; other
        // items are added in a single call.
        bool isBoxItem = param.Param.Any(c => c.ObjectName == item && (c.ShopType == ShopType.DECORATION || c.ShopType == ShopType.SEASON || c.ShopType == ShopType.NONSEASON));
        if (isBoxItem)
        {
          for (int i = 0; i < count; i++)
          {
            PlayerController.AddBoxItemList(item, 1);
          }
        }
        else
        {
          PlayerController.AddItemCount(item, count);
        }
        break;
    }
  }

  public void StopClearAnimation()
  {
    this.UIAnimation("stop", this.transform);
  }

  /// <summary>
  /// Any type other than "clear" selects the normal face, so FinishClose's "Normal" and any unknown
  /// string give the same result.
  /// </summary>
  public void SetVisitorCatFace(string type)
  {
    int _index=0;
    switch(type)
    {
      case "clear":
        _index = this.m_CatEye.atlas.GetIndexByName(m_CuteEyeFlag ? "order_catFaceHappyCatE" : "order_catFaceHappy");
        break;
      default:
        _index =this.m_CatEye.atlas.GetIndexByName(m_CuteEyeFlag ?  "order_catFaceNormalCatE" : "order_catFaceNormal");
        break;
    }

    this.m_CatEye.SetSprite(this.m_CatEye.atlas, _index);
  }

  /// <summary>
  /// Updates one memo row as items are delivered; calls are ignored once checkout has started. With
  /// 3 needed, a count of 2 shows the counter with "2", and a count of 3 or more shows the check
  /// mark. A slot needing 0 hides both.
  /// </summary>
  public void AddItemCount(int orderNum, int count)
  {
        if (!m_ClearDelayFlag)
        {
            int needCount = m_NeedItemCount[orderNum];
            if (needCount != 0)
            {
                if (needCount > count)
                {
                    this.m_ItemCheckMark[orderNum].gameObject.SetActive(false);
                    this.m_OrderAddCounter[orderNum].gameObject.SetActive(true);
                    this.m_OrderAddCounter[orderNum].FindChild("Count").GetComponent<TextMeshHelper>().SetText(count.ToString());
                }
                else
                {
                    this.m_ItemCheckMark[orderNum].gameObject.SetActive(true);
                    this.m_OrderAddCounter[orderNum].gameObject.SetActive(false);
                }
            }
            else
            {
                this.m_ItemCheckMark[orderNum].gameObject.SetActive(false);
                this.m_OrderAddCounter[orderNum].gameObject.SetActive(false);
            }
        }
  }

  public void UsualAnimationCheck()
  {
    // Each cat gets its "usual" clip only when its own Animation is idle, so taps and checkout
    // clips are never cut off by the idle loop.
    if (!this.m_VisitorCat.animation.isPlaying)
    {
      this.UIAnimation(AnimationType.usual.ToString(), m_VisitorCat, true);
    }

    if (!this.m_ClerkCat.animation.isPlaying)
    {
      this.UIAnimation(AnimationType.usual.ToString(), m_ClerkCat, true);
    }
  }

  public void OrderListIconCheck()
  {
    // While any bag exists, the order-list button is drawn at half alpha and its collider is
    // disabled. When the last bag is gone it returns to white and can be clicked again.
    if (this.m_BagPrefab.childCount > 0)
    {
      var bColor = new Color(1.0f, 1.0f, 1.0f, 0.5f);
      this.m_OrderListButton.GetComponent<exSprite>().color = bColor;
      this.m_OrderListButton.FindChild("Icon").GetComponent<exSprite>().color = bColor;
      this.m_OrderListButton.GetComponent<BoxCollider>().enabled = false;
    }
    else
    {
      var wColor = Color.white;
      this.m_OrderListButton.GetComponent<exSprite>().color = wColor;
      this.m_OrderListButton.FindChild("Icon").GetComponent<exSprite>().color = wColor;
      this.m_OrderListButton.GetComponent<BoxCollider>().enabled = true;
    }
  }

  // オーダー画面が閉じていても問題なく実行。
  public void TouchShopOrderButton()
  {
    // Does the same early checkout as CloseButton without closing the dialog. When no clear delay
    // is pending, it does nothing.
    if (m_ClearDelayFlag)
    {
      OrderAddMoney.sInstance.AddMoneyCounter();
      ShopOrderManager.sInstance.ClearOrderFieldAction();
      m_ClearDelayFlag = false;
    }
  }
}
