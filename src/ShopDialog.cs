using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ShopDialog : PanelManager
{
	public static ShopDialog sInstance;
	private Vector3 m_InitMousePos;
	private bool m_isButtonPressed;
	public GameObject m_BuildingShelf0;
	public GameObject m_BuildingShelf1;
	public GameObject m_BuildingShelf2;
	public GameObject m_AnimalShelf0;
	public GameObject m_AnimalShelf1;
	public GameObject m_NyankoShelf;
	public GameObject m_TreeShelf;
	public GameObject m_DecoPartShelf;
	public GameObject m_DecoPartShelfBase;
	public GameObject m_SeasonShelf;
	public GameObject m_SeasonShelfBase;
	public TextMeshHelper m_BuildingLabelText;
	public TextMeshHelper m_AnimalLabelText;
	public TextMeshHelper m_NyankoLabelText;
	public TextMeshHelper m_TreeLabelText;
	public TextMeshHelper m_DecaPartLabelText;
	public TextMeshHelper m_ReccomendLabelText;
	private Vector3[] m_ShelfPosition1 = new Vector3[]
	{
		new Vector3(0f, 0f, -1f)
	};
	private Vector3[] m_ShelfPosition2 = new Vector3[]
	{
		new Vector3(-120f, 0f, -1f),
		new Vector3(120f, 0f, -1f)
	};
	private Vector3[] m_ShelfPosition3 = new Vector3[]
	{
		new Vector3(-300f, 0f, -1f),
		new Vector3(0f, 0f, -1f),
		new Vector3(300f, 0f, -1f)
	};
	private Vector3[] m_ShelfPosition4 = new Vector3[]
	{
		new Vector3(-360f, 0f, -1f),
		new Vector3(-120f, 0f, -1f),
		new Vector3(120f, 0f, -1f),
		new Vector3(360f, 0f, -1f)
	};
	public GameObject[] m_Shelfs = new GameObject[7];
	private List<ShopItemManager> m_BuildingShelf0List = new List<ShopItemManager>();
	private List<ShopItemManager> m_BuildingShelf1List = new List<ShopItemManager>();
	private List<ShopItemManager> m_BuildingShelf2List = new List<ShopItemManager>();
	private List<ShopItemManager> m_AnimalShelf0List = new List<ShopItemManager>();
	private List<ShopItemManager> m_AnimalShelf1List = new List<ShopItemManager>();
	private List<ShopItemManager> m_NyankoShelfList = new List<ShopItemManager>();
	private List<ShopItemManager> m_TreeShelfList = new List<ShopItemManager>();
	private List<ShopItemManager> m_DecoPartShelfList = new List<ShopItemManager>();
	private List<Transform> m_DecoShelfList = new List<Transform>();
	private List<ShopItemManager> m_SeasonPartShelfList = new List<ShopItemManager>();
	private List<Transform> m_SeasonShelfList = new List<Transform>();
	private ItemList m_NextUnlockBuilding = ItemList.NONE;
	private ItemList m_NextUnlockAnimal = ItemList.NONE;
	private ItemList m_NextUnlockShack = ItemList.NONE;
	private ItemList m_NextUnlockTree = ItemList.NONE;
	private ItemList m_NowDisplayNextBuilding = ItemList.NONE;
	private ItemList m_NowDisplayNextAnimal = ItemList.NONE;
	private ItemList m_NowDisplayNextShack = ItemList.NONE;
	private ItemList m_NowDisplayNextTree = ItemList.NONE;
	private ShopItemManager m_NowDisplayNextBuildingShopManager;
	private ShopItemManager m_NowDisplayNextAnimalShopManager;
	private ShopItemManager m_NowDisplayNextShackShopManager;
	private ShopItemManager m_NowDisplayNextTreeShopManager;
	private List<ItemList> m_LockDecoList = new List<ItemList>();
	private List<ItemList> m_DisplayDecoList = new List<ItemList>();
	private List<ShopItemManager> m_LockDecoShopManagerList = new List<ShopItemManager>();
	private int m_DecoPartCount;
	private int m_SeasonCount;
	private Transform m_TargetDecoShelf;
	private Transform m_TargetSeasonShelf;
	private int m_ShelfCount;
	public GameObject[] m_ItemLists = new GameObject[9];
	public Transform m_ShopItemList;
	public ShopItemManager m_ShopItemObj;
	public List<ShopItemManager> m_CurrentShopItems = new List<ShopItemManager>();
	public exSpriteBorder[] m_Tabs = new exSpriteBorder[5];
	public TextMeshHelper[] m_TabsCountFont = new TextMeshHelper[5];
	public GameObject[] m_TabsBadge = new GameObject[5];
	public GameObject m_BoxLists;
	public exSpriteBorder m_BoxTab;
	public static bool m_BuyExtendShop;
	public int m_NyankoPrice;
	public GameObject m_CloseButton;
	public ShopItemManager m_ShopItem;
	public Transform m_ShopItemBox;
	public GameObject m_GetItem;
	private HashSet<ItemList> m_soldOutItemList = new HashSet<ItemList>();
	private ItemList m_LastBuilding = ItemList.CAKEOVEN;
	private ItemList m_LastAnimal = ItemList.PIG;
	private ItemList m_LastShack = ItemList.PIGPEN;
	private ItemList m_LastTree = ItemList.CACAO;
	private bool m_PurchaseFlag;
	private ItemList m_SelectItem;
	public ShopAkindo m_AkindoSpeech;
	private bool m_AkindoSpeechFlag;
	private ItemList m_LostItem;
	private Vector3 scrollPosition = Vector3.zero;

	/// <summary>
	/// The flag is static, so it outlives the dialog and has to be cleared by hand on reset.
	/// </summary>
	public static void ResetStaticValues()
	{
		m_BuyExtendShop = false;
	}

	private void Awake()
	{
		sInstance = this;
	}

	public static void SetNextOpenTab(ShopType tab)
	{
		if (sInstance == null)
		{
			return;
		}
		if (tab != ShopType.BOX)
		{
		}
	}

	/// <summary>
	/// The order of these steps matters. NextObjectDestroy drops the preview of anything that has
	/// just unlocked before SetShopLineItemList adds the real item. Otherwise both would take a
	/// slot on the same shelf.
	/// </summary>
	protected override void StartOpen()
	{
		TouchController.SetRubyRubyPurchaseFlag(false);
		UIController.ForwardMoneyAndRuby(base.transform.position.z - 10f);
		UISet();
		NextObjectDestroy();
		// This builds the sold-out set that DecoUISet reads below, so it must run before that
		// call.
		ShopLineItemCountCheck();
		NonSeasonDecoDestroy();
		SetShopLineItemList();
		// NextCheck fills the m_NextUnlock fields, and SetNextUnlock reads them, so NextCheck has
		// to come first.
		NextCheck();
		SetNextUnlock();
		// SetShelf runs after every list is filled, because it stacks only the shelves that ended
		// up holding items.
		SetShelf();
		DecoUISet();
		AkindoSpeechOff();
		TutorialController.OnOpenShopDialog();
		m_BuyExtendShop = false;
		UIController.ShopBadgeOff();
		// Restores the scroll offset that FinishClose saved, so reopening the shop shows the same
		// spot.
		m_ScrollObj.transform.localPosition = scrollPosition;
	}

	protected override void Open()
	{
	}

	/// <summary>
	/// Looks at only the first 10 item entries. Among those that are neither on the field nor held,
	/// and are within the dummy level, it picks the one with the lowest unlock level. The merchant
	/// then offers that item. If nothing qualifies, m_LostItem stays NONE and no speech opens.
	/// </summary>
	protected override void FinishOpen()
	{
		GameController.CameraFarOff();
		m_LostItem = ItemList.NONE;
		int lowestUnlockLevel = 10000;
		ItemListParam itemList = GameController.sInstance.m_ItemList;
		for (int i = 0; i < 10; i++)
		{
			// The strict less-than means that on a tie in unlock level, the earliest entry wins.
			if (GameController.GetFieldItemCount(itemList.Param[i].ObjectName) == 0 && PlayerController.GetItemCount(itemList.Param[i].ObjectName) == 0 && itemList.Param[i].UnLockLevel <= PlayerController.GetDummyLevel() && itemList.Param[i].UnLockLevel < lowestUnlockLevel)
			{
				m_LostItem = itemList.Param[i].ObjectName;
				lowestUnlockLevel = itemList.Param[i].UnLockLevel;
			}
		}
		if (m_LostItem != ItemList.NONE)
		{
			m_AkindoSpeech.gameObject.SetActive(true);
			m_AkindoSpeechFlag = true;
			switch (m_LostItem)
			{
			// These two items are offered as a present rather than a purchase.
			case ItemList.WHEAT:
			case ItemList.ASTRAGALUS:
				m_AkindoSpeech.SetUI(m_LostItem, AkindoShopType.Present);
				break;
			default:
				m_AkindoSpeech.SetUI(m_LostItem, AkindoShopType.Purchase);
				break;
			}
		}
	}

	protected override void Opened()
	{
		CheckTouch();
		// Per-frame scrolling and limit checks pause while the merchant speech is showing.
		if (!m_AkindoSpeechFlag)
		{
			UpdateReverb();
			OverLimitCheck();
		}
	}

	protected override void StartClose()
	{
		GameController.CameraFarOn();
		// Clears the "new" mark on every unlocked line item once the player has seen the shop.
		foreach (ItemList listeItemList in PlayerController.GetUnlockedShopLineItemList())
		{
			PlayerController.RemoveNewShopItemList(listeItemList);
		}
	}

	protected override void Close()
	{
	}

	protected override void FinishClose()
	{
		UIController.ForwardMoneyAndRuby(-10f);
		TutorialController.OnCloseShopDialog();
		// Saves the scroll offset here so that StartOpen can restore it on the next open.
		scrollPosition = m_ScrollObj.transform.localPosition;
	}

	/// <summary>
	/// Any button name not listed below is taken to be an item icon, and its parent must carry a
	/// ShopItemManager. Tutorial hooks receive m_PurchaseFlag, or reposited for taking an item out of
	/// the box.
	/// </summary>
	public override void ButtonReleased(ButtonManager iButton)
	{
		ItemListParam itemList = GameController.sInstance.m_ItemList;
		bool reposited = false;
		m_PurchaseFlag = false;
		switch (iButton.name)
		{
		case "CatParent":
		{
			Akindo akindo = iButton.GetComponent<Akindo>();
			if (akindo != null)
			{
				akindo.TapAction();
			}
			EL_Singleton<SoundManager>.GetInstance().Play(SoundManager.SE.CatVoice1, -1);
			break;
		}
		case "CloseButton":
			// The close button first dismisses an open merchant speech. It closes the dialog only
			// when no speech is showing.
			if (m_IsAkindoSpeechOpen())
			{
				AkindoSpeechOff();
			}
			else
			{
				UIController.CloseDialog(base.name, null);
			}
			break;
		case "NonPurchaseButton":
			AkindoSpeechOff();
			break;
		case "PurchaseButton":
		{
			ItemList targetItem = m_SelectItem;
			// PURCHASE with no selected icon means the player is confirming the item the merchant
			// offered on open.
			if (m_SelectItem == ItemList.NONE && m_LostItem != ItemList.NONE)
			{
				targetItem = m_LostItem;
			}
			switch (targetItem.ToString())
			{
			case "NYANKO":
				// AddMoney with false reports whether the coins cover the price. Only on success
				// is the dummy balance charged as well.
				if (PlayerController.AddMoney(-GameController.GetPrice(ItemList.NYANKO), false))
				{
					PlayerController.AddDummyMoney(-GameController.GetPrice(ItemList.NYANKO), true);
					// A purchase that costs nothing is not logged or tracked.
					if (GameController.GetPrice(ItemList.NYANKO) != 0)
					{
						LogController.I.SendCoinLogData(0, GameController.GetPrice(ItemList.NYANKO), targetItem.ToString(), null);
						Native.TrackPageView("/USECOIN/" + targetItem.ToString());
					}
					GameController.sInstance.NyankoPurchase();
					UIController.CloseDialog(base.name, null);
					m_PurchaseFlag = true;
				}
				else
				{
					// The shortage dialog shows the missing amount as a positive number. For
					// example, 300 coins against a price of 500 shows 200.
					int lostMoney = PlayerController.GetMoney() - GameController.GetPrice(ItemList.NYANKO);
					Dictionary<string, int> cautionParams = new Dictionary<string, int>();
					cautionParams.Add("LostMoney", Mathf.Abs(lostMoney));
					UIController.OpenCautionDialog(CautionDialog.CautionType.SHORTAGE_MONEY, cautionParams);
				}
				PlayerController.RemoveNewShopItemList(ItemList.NYANKO);
				break;
			case "EXTENDSHOP":
				if (PlayerController.AddMoney(-GameController.GetPrice(ItemList.EXTENDSHOP), false))
				{
					PlayerController.AddDummyMoney(-GameController.GetPrice(ItemList.EXTENDSHOP), true);
					if (GameController.GetPrice(ItemList.EXTENDSHOP) != 0)
					{
						LogController.I.SendCoinLogData(0, GameController.GetPrice(ItemList.EXTENDSHOP), targetItem.ToString(), null);
						Native.TrackPageView("/USECOIN/" + targetItem.ToString());
					}
					ShopLevelController.AddShopLevel();
					GameController.sInstance.ShopExtendPurchase();
					UIController.CloseDialog(base.name, null);
					m_BuyExtendShop = true;
					m_PurchaseFlag = true;
				}
				else
				{
					int lostMoney = PlayerController.GetMoney() - GameController.GetPrice(ItemList.EXTENDSHOP);
					Dictionary<string, int> cautionParams = new Dictionary<string, int>();
					cautionParams.Add("LostMoney", Mathf.Abs(lostMoney));
					UIController.OpenCautionDialog(CautionDialog.CautionType.SHORTAGE_MONEY, cautionParams);
				}
				break;
			case "CHICKEN":
			case "BEE":
			case "COW":
			case "PIG":
			{
				ItemList animal = ItemList.NONE;
				ItemList house = ItemList.NONE;
				int houseCount = 0;
				switch (targetItem.ToString())
				{
				case "CHICKEN":
					animal = ItemList.CHICKEN;
					house = ItemList.CHICKENCOOP;
					houseCount = GameController.sInstance.m_ChickenCoopBox.transform.childCount;
					break;
				case "BEE":
					animal = ItemList.BEE;
					house = ItemList.APIARY;
					houseCount = GameController.sInstance.m_ApiaryBox.transform.childCount;
					break;
				case "COW":
					animal = ItemList.COW;
					house = ItemList.COWPASTURE;
					houseCount = GameController.sInstance.m_CowPastureBox.transform.childCount;
					break;
				case "PIG":
					animal = ItemList.PIG;
					house = ItemList.PIGPEN;
					houseCount = GameController.sInstance.m_PigPenBox.transform.childCount;
					break;
				}
				// An animal can only be bought when at least one of its houses exists. Otherwise
				// the caution dialog names both the animal and the house it needs.
				if (houseCount > 0)
				{
					if (PlayerController.AddMoney(-GameController.AnimalPrice(animal), false))
					{
						PlayerController.AddDummyMoney(-GameController.AnimalPrice(animal), true);
						if (GameController.AnimalPrice(animal) != 0)
						{
							LogController.I.SendCoinLogData(0, GameController.AnimalPrice(animal), animal.ToString(), null);
							Native.TrackPageView("/USECOIN/" + targetItem.ToString());
						}
						GameController.sInstance.AnimalPurchase(targetItem.ToString());
						UIController.CloseDialog(base.name, null);
						m_PurchaseFlag = true;
					}
					else
					{
						int lostMoney = PlayerController.GetMoney() - GameController.AnimalPrice(animal);
						Dictionary<string, int> cautionParams = new Dictionary<string, int>();
						cautionParams.Add("LostMoney", Mathf.Abs(lostMoney));
						UIController.OpenCautionDialog(CautionDialog.CautionType.SHORTAGE_MONEY, cautionParams);
					}
				}
				else
				{
					Dictionary<string, int> cautionParams = new Dictionary<string, int>();
					cautionParams.Add("AnimalId", (int)animal);
					cautionParams.Add("HouseId", (int)house);
					UIController.OpenCautionDialog(CautionDialog.CautionType.EMPTY_ANIMAL_HOUSE, cautionParams);
				}
				PlayerController.RemoveNewShopItemList(animal);
				break;
			}
			default:
			{
				int price = GameController.GetPrice(targetItem);
				// Silo items are charged here and add 3 units straight away. Each unit gets its
				// own fly-in icon, with a random offset of up to ±100 and a depth of i so the
				// icons stack.
				if (itemList.Param[(int)targetItem].IsSiloItem)
				{
					if (PlayerController.AddMoney(-price, false))
					{
						PlayerController.AddDummyMoney(-price, true);
						if (price != 0)
						{
							LogController.I.SendCoinLogData(0, price, targetItem.ToString(), null);
							Native.TrackPageView("/USECOIN/" + targetItem.ToString());
						}
						PlayerController.AddItemCount(targetItem, 3);
						for (int i = 0; i < 3; i++)
						{
							GameObject icon = (GameObject)UnityEngine.Object.Instantiate(m_GetItem);
							icon.transform.parent = UIController.sInstance.m_ShutterIcon;
							icon.transform.position = TouchController.sInstance.m_UICamera.transform.position;
							float offsetX = UnityEngine.Random.Range(-100f, 100f);
							float offsetY = UnityEngine.Random.Range(-100f, 100f);
							icon.transform.localPosition = new Vector3(icon.transform.localPosition.x + offsetX, icon.transform.localPosition.y + offsetY, 1f * (float)i);
							icon.GetComponent<UIGetItemAnimation>().SetItemSprite(targetItem);
							m_PurchaseFlag = true;
						}
						EL_Singleton<SoundManager>.GetInstance().Play(SoundManager.SE.Casher, -1);
						UIController.CloseDialog(base.name, null);
					}
					else
					{
						int lostMoney = PlayerController.GetMoney() - price;
						Dictionary<string, int> cautionParams = new Dictionary<string, int>();
						cautionParams.Add("LostMoney", Mathf.Abs(lostMoney));
						UIController.OpenCautionDialog(CautionDialog.CautionType.SHORTAGE_MONEY, cautionParams);
					}
				}
				else if (itemList.Param[(int)targetItem].ShopType == ShopType.BUILDING && targetItem.ToString() != "FIELD")
				{
					if (PlayerController.GetMoney() >= price && PlayerController.GetFreeCatCount() > 0)
					{
						GameController.sInstance.ItemPurchase(targetItem, false);
						UIController.CloseDialog(base.name, null);
						m_PurchaseFlag = true;
					}
					else if (PlayerController.GetMoney() < price)
					{
						int lostMoney = PlayerController.GetMoney() - price;
						Dictionary<string, int> cautionParams = new Dictionary<string, int>();
						cautionParams.Add("LostMoney", Mathf.Abs(lostMoney));
						UIController.OpenCautionDialog(CautionDialog.CautionType.SHORTAGE_MONEY, cautionParams);
					}
					else if (PlayerController.GetFreeCatCount() < 1)
					{
						// If cats can still be bought, the player is told to buy one. Otherwise
						// the player is told to wait.
						if (PlayerController.CheckShopLineItem(ItemList.NYANKO))
						{
							UIController.OpenCautionDialog(CautionDialog.CautionType.EMPTY_CATS_BUY, null);
						}
						else
						{
							UIController.OpenCautionDialog(CautionDialog.CautionType.EMPTY_CATS_WAIT, null);
						}
					}
				}
				else if ((itemList.Param[(int)targetItem].ShopType == ShopType.DECORATION || itemList.Param[(int)targetItem].ShopType == ShopType.SEASON || itemList.Param[(int)targetItem].ShopType == ShopType.NONSEASON) && PlayerController.InBox(itemList.Param[(int)targetItem].ObjectName))
				{
					GameController.sInstance.ItemReposit(targetItem);
					UIController.CloseDialog(base.name, null);
					reposited = true;
				}
				else if (price == -1)
				{
					GameController.sInstance.ItemPurchase(targetItem, true);
					m_PurchaseFlag = true;
					UIController.CloseDialog(base.name, null);
				}
				else if (PlayerController.GetMoney() >= price)
				{
					GameController.sInstance.ItemPurchase(targetItem, false);
					m_PurchaseFlag = true;
					UIController.CloseDialog(base.name, null);
				}
				else
				{
					int lostMoney = PlayerController.GetMoney() - price;
					Dictionary<string, int> cautionParams = new Dictionary<string, int>();
					cautionParams.Add("LostMoney", Mathf.Abs(lostMoney));
					UIController.OpenCautionDialog(CautionDialog.CautionType.SHORTAGE_MONEY, cautionParams);
				}
				break;
			}
			}
			PlayerController.RemoveNewShopItemList(targetItem);
			break;
		}
		default:
			m_SelectItem = iButton.transform.parent.GetComponent<ShopItemManager>().m_ItemList;
			m_AkindoSpeech.gameObject.SetActive(true);
			m_AkindoSpeech.SetUI(m_SelectItem, AkindoShopType.Purchase);
			m_AkindoSpeechFlag = true;
			break;
		}
		// Resets any press scaling on the button, whichever branch ran.
		iButton.transform.localScale = Vector3.one;
		TutorialController.OnShopButtonReleased(iButton.name, m_SelectItem.ToString(), m_PurchaseFlag || reposited);
	}

	/// <summary>
	/// Rebuilds the sold-out set from scratch each time the shop opens. Item types not listed in
	/// the switch are never marked sold out here.
	/// </summary>
	private void ShopLineItemCountCheck()
	{
		m_soldOutItemList.Clear();
		foreach (ItemList listeItemList in PlayerController.GetUnlockedShopLineItemList())
		{
			switch (listeItemList)
			{
			case ItemList.FIELD:
				// Fields are sold out once the number placed reaches the allowance. For example,
				// an allowance of 6 with 6 placed gives 0, which counts as sold out.
				if (FieldCount() - GameController.sInstance.m_FieldBox.transform.childCount <= 0)
				{
					m_soldOutItemList.Add(listeItemList);
				}
				break;
			case ItemList.CHICKEN:
			case ItemList.BEE:
			case ItemList.COW:
			case ItemList.PIG:
				SetAnimal(listeItemList);
				break;
			case ItemList.CHICKENCOOP:
			case ItemList.APIARY:
			case ItemList.COWPASTURE:
			case ItemList.PIGPEN:
				SetShedAnimals(listeItemList);
				break;
			case ItemList.FEEDMILL:
			case ItemList.BAKERY:
			case ItemList.DAIRY:
			case ItemList.FRYER:
			case ItemList.SMOKING:
			case ItemList.GRILL:
			case ItemList.BLENDER:
			case ItemList.POT:
			case ItemList.ICECREAMMAKER:
			case ItemList.KITCHEN:
			case ItemList.CAKEOVEN:
				SetFacility(listeItemList);
				break;
			case ItemList.NYANKO:
				// The cat line is sold out once the player owns as many cats as the level allows.
				if (NyankoCount() <= PlayerController.GetAllCatCount())
				{
					m_soldOutItemList.Add(listeItemList);
				}
				break;
			}
		}
	}

	/// <summary>
	/// Stacks active shelves downward 350 units apart, in this order: the fixed shelves, then the
	/// seasonal shelves, then the decoration shelves. It then sets the scroll limit from the shelf
	/// count.
	/// </summary>
	public void SetShelf()
	{
		int shelfCount = 0;
		for (int i = 0; i < m_Shelfs.Length; i++)
		{
			m_Shelfs[i].SetActive(false);
		}
		m_DecoPartShelf.SetActive(false);
		m_SeasonShelf.SetActive(false);
		if (m_BuildingShelf0List.Count > 0)
		{
			m_BuildingShelf0.SetActive(true);
		}
		if (m_BuildingShelf1List.Count > 0)
		{
			m_BuildingShelf1.SetActive(true);
		}
		if (m_BuildingShelf2List.Count > 0)
		{
			m_BuildingShelf2.SetActive(true);
		}
		if (m_AnimalShelf0List.Count > 0)
		{
			m_AnimalShelf0.SetActive(true);
		}
		if (m_AnimalShelf1List.Count > 0)
		{
			m_AnimalShelf1.SetActive(true);
		}
		if (m_TreeShelfList.Count > 0)
		{
			m_TreeShelf.SetActive(true);
		}
		if (m_NyankoShelfList.Count > 0)
		{
			m_NyankoShelf.SetActive(true);
		}
		if (m_DecoPartShelfList.Count > 0)
		{
			m_DecoPartShelf.SetActive(true);
		}
		if (m_SeasonPartShelfList.Count > 0)
		{
			m_SeasonShelf.SetActive(true);
		}
		// This reads activeSelf, so the fixed shelves must have been toggled above before this
		// pass.
		for (int j = 0; j < m_Shelfs.Length; j++)
		{
			if (m_Shelfs[j].activeSelf)
			{
				m_Shelfs[j].transform.localPosition = new Vector3(-100f, -350f * (float)shelfCount, -1f);
				shelfCount++;
			}
		}
		for (int k = 0; k < m_SeasonShelfList.Count; k++)
		{
			m_SeasonShelfList[k].transform.localPosition = new Vector3(-100f, -350f * (float)shelfCount, -1f);
			m_SeasonShelfList[k].transform.localScale = Vector3.one;
			shelfCount++;
		}
		for (int l = 0; l < m_DecoShelfList.Count; l++)
		{
			m_DecoShelfList[l].transform.localPosition = new Vector3(-100f, -350f * (float)shelfCount, -1f);
			m_DecoShelfList[l].transform.localScale = Vector3.one;
			shelfCount++;
		}
		float scrollLimit;
		// Two shelves fit without scrolling, and each further shelf adds 350. For example, 5
		// shelves give 3 × 350 + 50 = 1100, while 0 or 1 shelf gives 50.
		if (shelfCount >= 2)
		{
			scrollLimit = (float)(shelfCount - 2) * 350f + 50f;
		}
		else
		{
			scrollLimit = 50f;
		}
		SetLimit(scrollLimit);
	}

	private void UISet()
	{
		m_BuildingLabelText.SetTextByKeyString("SHOP_LABEL_BUILDING");
		m_AnimalLabelText.SetTextByKeyString("SHOP_LABEL_ANIMAL");
		m_NyankoLabelText.SetTextByKeyString("SHOP_LABEL_NYANKO");
		m_TreeLabelText.SetTextByKeyString("SHOP_LABEL_TREE");
		m_DecaPartLabelText.SetTextByKeyString("SHOP_LABEL_DECOPART");
		m_ReccomendLabelText.SetTextByKeyString("SHOP_LABEL_RECOMMEND");
	}

	/// <summary>
	/// Removes shelf entries for non-seasonal items that are no longer in the box, then repacks the
	/// seasonal shelves.
	/// </summary>
	private void NonSeasonDecoDestroy()
	{
		bool flag = false;
		ItemListParam itemList = GameController.sInstance.m_ItemList;
		for (int i = 0; i < m_CurrentShopItems.Count; i++)
		{
			ShopItemManager shopItemManager = m_CurrentShopItems[i];
			if (shopItemManager == null)
			{
				continue;
			}
			if (itemList.Param[(int)shopItemManager.m_ItemList].ShopType == ShopType.NONSEASON && !PlayerController.InBox(shopItemManager.m_ItemList))
			{
				m_LockDecoShopManagerList.Remove(shopItemManager);
				m_DisplayDecoList.Remove(m_CurrentShopItems[i].m_ItemList);
				m_CurrentShopItems.Remove(m_CurrentShopItems[i]);
				m_SeasonPartShelfList.Remove(shopItemManager);
				shopItemManager.Destroy();
				m_SeasonCount--;
				// m_SeasonCount is the slot on the current four-slot shelf. Stepping back from 0
				// wraps it to 3, the last slot of the previous shelf.
				if (m_SeasonCount == -1)
				{
					m_SeasonCount = 3;
				}
				flag = true;
				// The item was removed from m_CurrentShopItems, so index i now holds the next item
				// and must be checked again.
				i--;
			}
		}
		if (flag)
		{
			StartOverSeasonShelfSet();
		}
	}

	/// <summary>
	/// Locked decoration previews whose item is now unlocked become normal shop items. They are
	/// moved to row height 0 and dropped from the locked lists. After that, every shown item is
	/// refreshed for sold-out state and box count.
	/// </summary>
	private void DecoUISet()
	{
		List<ShopItemManager> iRemoveList = new List<ShopItemManager>();
		for (int i = 0; i < m_LockDecoShopManagerList.Count; i++)
		{
			if (PlayerController.GetUnlockedShopLineItemList().Contains(m_LockDecoShopManagerList[i].m_ItemList))
			{
				if (m_LockDecoShopManagerList[i] == null)
				{
					continue;
				}
				m_LockDecoShopManagerList[i].SetUI();
				m_LockDecoShopManagerList[i].transform.localScale = Vector3.one;
				ButtonManager component = m_LockDecoShopManagerList[i].m_ItemIcon.GetComponent<ButtonManager>();
				if (component != null)
				{
					component.CallBackClass = base.gameObject;
				}
				if (!m_CurrentShopItems.Contains(m_LockDecoShopManagerList[i]))
				{
					m_CurrentShopItems.Add(m_LockDecoShopManagerList[i]);
				}
				m_LockDecoShopManagerList[i].transform.localPosition = new Vector3(m_LockDecoShopManagerList[i].transform.localPosition.x, 0f, m_LockDecoShopManagerList[i].transform.localPosition.z);
				iRemoveList.Add(m_LockDecoShopManagerList[i]);
				m_DisplayDecoList.Remove(m_LockDecoShopManagerList[i].m_ItemList);
			}
			// Box items that are unlocked show as held with their count. Box items that are still
			// locked keep the locked look but show their count.
			if (PlayerController.InBox(m_LockDecoShopManagerList[i].m_ItemList) && PlayerController.GetUnlockedShopLineItemList().Contains(m_LockDecoShopManagerList[i].m_ItemList))
			{
				m_LockDecoShopManagerList[i].Hold(PlayerController.GetCountInBox(m_LockDecoShopManagerList[i].m_ItemList));
			}
			else if (PlayerController.InBox(m_LockDecoShopManagerList[i].m_ItemList) && !PlayerController.GetUnlockedShopLineItemList().Contains(m_LockDecoShopManagerList[i].m_ItemList))
			{
				m_LockDecoShopManagerList[i].NextOpen(PlayerController.GetCountInBox(m_LockDecoShopManagerList[i].m_ItemList));
			}
		}
		// Removal is done after the loop because the loop indexes into m_LockDecoShopManagerList.
		for (int num = 0; num < iRemoveList.Count; num++)
		{
			m_LockDecoShopManagerList.Remove(iRemoveList[num]);
		}
		for (int j = 0; j < m_CurrentShopItems.Count; j++)
		{
			ShopItemManager shopItemManager = m_CurrentShopItems[j];
			if (shopItemManager == null)
			{
				continue;
			}
			shopItemManager.SetUI();
			if (m_soldOutItemList.Contains(shopItemManager.m_ItemList))
			{
				shopItemManager.SoldOut();
			}
			if (PlayerController.InBox(shopItemManager.m_ItemList))
			{
				shopItemManager.Hold(PlayerController.GetCountInBox(shopItemManager.m_ItemList));
			}
		}
		StartOverDecoShelfSet();
	}

	/// <summary>
	/// Repacks decoration items four per shelf. Ungrouped unlocked items come first, sorted. Next
	/// come the grouped sets, in the fixed order bed, chair, fence, tulip, cushion, rose, bench,
	/// hydrangea and mushroom. Locked previews, sorted, go last.
	/// </summary>
	private void StartOverDecoShelfSet()
	{
		ItemListParam itemList = GameController.sInstance.m_ItemList;
		List<ShopItemManager> unlocked = new List<ShopItemManager>();
		List<ShopItemManager> locked = new List<ShopItemManager>();
		List<ShopItemManager> second = new List<ShopItemManager>();
		List<ShopItemManager> beds = new List<ShopItemManager>();
		List<ShopItemManager> chairs = new List<ShopItemManager>();
		List<ShopItemManager> fences = new List<ShopItemManager>();
		List<ShopItemManager> tulips = new List<ShopItemManager>();
		List<ShopItemManager> cushions = new List<ShopItemManager>();
		List<ShopItemManager> roses = new List<ShopItemManager>();
		List<ShopItemManager> benches = new List<ShopItemManager>();
		List<ShopItemManager> hydrangeas = new List<ShopItemManager>();
		List<ShopItemManager> mushrooms = new List<ShopItemManager>();
		List<ShopItemManager> iRemoveList = new List<ShopItemManager>();
		for (int i = 0; i < m_DecoPartShelfList.Count; i++)
		{
			if (m_CurrentShopItems.Contains(m_DecoPartShelfList[i]))
			{
				unlocked.Add(m_DecoPartShelfList[i]);
				if (itemList.Param[(int)m_DecoPartShelfList[i].m_ItemList].DecoType == DecoType.BED)
				{
					beds.Add(m_DecoPartShelfList[i]);
					iRemoveList.Add(m_DecoPartShelfList[i]);
				}
				else if (itemList.Param[(int)m_DecoPartShelfList[i].m_ItemList].DecoType == DecoType.CHAIR)
				{
					chairs.Add(m_DecoPartShelfList[i]);
					iRemoveList.Add(m_DecoPartShelfList[i]);
				}
				else if (itemList.Param[(int)m_DecoPartShelfList[i].m_ItemList].DecoType == DecoType.FENCE)
				{
					fences.Add(m_DecoPartShelfList[i]);
					iRemoveList.Add(m_DecoPartShelfList[i]);
				}
				else if (itemList.Param[(int)m_DecoPartShelfList[i].m_ItemList].DecoType == DecoType.TULIP)
				{
					tulips.Add(m_DecoPartShelfList[i]);
					iRemoveList.Add(m_DecoPartShelfList[i]);
				}
				else if (itemList.Param[(int)m_DecoPartShelfList[i].m_ItemList].DecoType == DecoType.CUSHION)
				{
					cushions.Add(m_DecoPartShelfList[i]);
					iRemoveList.Add(m_DecoPartShelfList[i]);
				}
				else if (itemList.Param[(int)m_DecoPartShelfList[i].m_ItemList].DecoType == DecoType.ROSE)
				{
					roses.Add(m_DecoPartShelfList[i]);
					iRemoveList.Add(m_DecoPartShelfList[i]);
				}
				else if (itemList.Param[(int)m_DecoPartShelfList[i].m_ItemList].DecoType == DecoType.BENCH)
				{
					benches.Add(m_DecoPartShelfList[i]);
					iRemoveList.Add(m_DecoPartShelfList[i]);
				}
				else if (itemList.Param[(int)m_DecoPartShelfList[i].m_ItemList].DecoType == DecoType.HYDRANGEA)
				{
					hydrangeas.Add(m_DecoPartShelfList[i]);
					iRemoveList.Add(m_DecoPartShelfList[i]);
				}
				else if (itemList.Param[(int)m_DecoPartShelfList[i].m_ItemList].DecoType == DecoType.MUSHROOM)
				{
					mushrooms.Add(m_DecoPartShelfList[i]);
					iRemoveList.Add(m_DecoPartShelfList[i]);
				}
			}
			else if (m_LockDecoShopManagerList.Contains(m_DecoPartShelfList[i]))
			{
				locked.Add(m_DecoPartShelfList[i]);
			}
		}
		// Grouped items were added to unlocked and to their group, so they are taken out of unlocked here
		// to avoid placing them twice.
		for (int j = 0; j < iRemoveList.Count; j++)
		{
			unlocked.Remove(iRemoveList[j]);
		}
		unlocked.Sort(new ShopItemManagerCompare());
		locked.Sort(new ShopItemManagerCompare());
		unlocked.AddRange(beds);
		unlocked.AddRange(chairs);
		unlocked.AddRange(fences);
		unlocked.AddRange(tulips);
		unlocked.AddRange(cushions);
		unlocked.AddRange(roses);
		unlocked.AddRange(benches);
		unlocked.AddRange(hydrangeas);
		unlocked.AddRange(mushrooms);
		unlocked.AddRange(locked);
		int slot = 0;
		int shelfIndex = 0;
		// slot runs from 0 to 3. After slot 3 the next item moves on to the next shelf, so
		// item k lands on shelf k / 4 in slot k % 4. This needs enough shelves in m_DecoShelfList.
		for (int k = 0; k < unlocked.Count; k++)
		{
			if (slot < 3)
			{
				unlocked[k].transform.parent = m_DecoShelfList[shelfIndex];
				unlocked[k].transform.localPosition = m_ShelfPosition4[slot];
			}
			else if (slot == 3)
			{
				unlocked[k].transform.parent = m_DecoShelfList[shelfIndex];
				unlocked[k].transform.localPosition = m_ShelfPosition4[slot];
				shelfIndex++;
			}
			slot++;
			if (slot >= 4)
			{
				slot = 0;
			}
			unlocked[k].transform.localScale = Vector3.one;
		}
	}

	private void SetField(ItemList field)
	{
		if (FieldCount() - GameController.sInstance.m_FieldBox.transform.childCount <= 0)
		{
			m_soldOutItemList.Add(field);
		}
	}

	/// <summary>
	/// Sums how many of each animal house the levels up to and including the current one allow. The
	/// chicken coop starts with 1 free and the others start at 0. A house type is sold out when the
	/// placed count reaches its allowance.
	/// </summary>
	private void SetShedAnimals(ItemList shed)
	{
		int coopMax = 1;
		int apiaryMax = 0;
		int pastureMax = 0;
		int pigPenMax = 0;
		int level = PlayerController.GetLevel();
		LevelController levelController = GameController.sInstance.m_LevelController;
		// The bound is level + 1, so Param[level] is included along with every level below it.
		for (int i = 0; i < level + 1; i++)
		{
			if (levelController.Param[i].LevelUnLockItem_0 == ItemList.CHICKENCOOP)
			{
				coopMax += levelController.Param[i].LevelUnLockItemCount_0;
			}
			else if (levelController.Param[i].LevelUnLockItem_0 == ItemList.APIARY)
			{
				apiaryMax += levelController.Param[i].LevelUnLockItemCount_0;
			}
			else if (levelController.Param[i].LevelUnLockItem_0 == ItemList.COWPASTURE)
			{
				pastureMax += levelController.Param[i].LevelUnLockItemCount_0;
			}
			else if (levelController.Param[i].LevelUnLockItem_0 == ItemList.PIGPEN)
			{
				pigPenMax += levelController.Param[i].LevelUnLockItemCount_0;
			}
			if (levelController.Param[i].LevelUnLockItem_1 == ItemList.CHICKENCOOP)
			{
				coopMax += levelController.Param[i].LevelUnLockItemCount_1;
			}
			else if (levelController.Param[i].LevelUnLockItem_1 == ItemList.APIARY)
			{
				apiaryMax += levelController.Param[i].LevelUnLockItemCount_1;
			}
			else if (levelController.Param[i].LevelUnLockItem_1 == ItemList.COWPASTURE)
			{
				pastureMax += levelController.Param[i].LevelUnLockItemCount_1;
			}
			else if (levelController.Param[i].LevelUnLockItem_1 == ItemList.PIGPEN)
			{
				pigPenMax += levelController.Param[i].LevelUnLockItemCount_1;
			}
			if (levelController.Param[i].LevelUnLockItem_2 == ItemList.CHICKENCOOP)
			{
				coopMax += levelController.Param[i].LevelUnLockItemCount_2;
			}
			else if (levelController.Param[i].LevelUnLockItem_2 == ItemList.APIARY)
			{
				apiaryMax += levelController.Param[i].LevelUnLockItemCount_2;
			}
			else if (levelController.Param[i].LevelUnLockItem_2 == ItemList.COWPASTURE)
			{
				pastureMax += levelController.Param[i].LevelUnLockItemCount_2;
			}
			else if (levelController.Param[i].LevelUnLockItem_2 == ItemList.PIGPEN)
			{
				pigPenMax += levelController.Param[i].LevelUnLockItemCount_2;
			}
			if (levelController.Param[i].LevelUnLockItem_3 == ItemList.CHICKENCOOP)
			{
				coopMax += levelController.Param[i].LevelUnLockItemCount_3;
			}
			else if (levelController.Param[i].LevelUnLockItem_3 == ItemList.APIARY)
			{
				apiaryMax += levelController.Param[i].LevelUnLockItemCount_3;
			}
			else if (levelController.Param[i].LevelUnLockItem_3 == ItemList.COWPASTURE)
			{
				pastureMax += levelController.Param[i].LevelUnLockItemCount_3;
			}
			else if (levelController.Param[i].LevelUnLockItem_3 == ItemList.PIGPEN)
			{
				pigPenMax += levelController.Param[i].LevelUnLockItemCount_3;
			}
			if (levelController.Param[i].LevelUnLockItem_4 == ItemList.CHICKENCOOP)
			{
				coopMax += levelController.Param[i].LevelUnLockItemCount_4;
			}
			else if (levelController.Param[i].LevelUnLockItem_4 == ItemList.APIARY)
			{
				apiaryMax += levelController.Param[i].LevelUnLockItemCount_4;
			}
			else if (levelController.Param[i].LevelUnLockItem_4 == ItemList.COWPASTURE)
			{
				pastureMax += levelController.Param[i].LevelUnLockItemCount_4;
			}
			else if (levelController.Param[i].LevelUnLockItem_4 == ItemList.PIGPEN)
			{
				pigPenMax += levelController.Param[i].LevelUnLockItemCount_4;
			}
			if (levelController.Param[i].LevelUnLockItem_5 == ItemList.CHICKENCOOP)
			{
				coopMax += levelController.Param[i].LevelUnLockItemCount_5;
			}
			else if (levelController.Param[i].LevelUnLockItem_5 == ItemList.APIARY)
			{
				apiaryMax += levelController.Param[i].LevelUnLockItemCount_5;
			}
			else if (levelController.Param[i].LevelUnLockItem_5 == ItemList.COWPASTURE)
			{
				pastureMax += levelController.Param[i].LevelUnLockItemCount_5;
			}
			else if (levelController.Param[i].LevelUnLockItem_5 == ItemList.PIGPEN)
			{
				pigPenMax += levelController.Param[i].LevelUnLockItemCount_5;
			}
		}
		if (coopMax - GameController.sInstance.m_ChickenCoopBox.transform.childCount <= 0)
		{
			m_soldOutItemList.Add(ItemList.CHICKENCOOP);
		}
		if (apiaryMax - GameController.sInstance.m_ApiaryBox.transform.childCount <= 0)
		{
			m_soldOutItemList.Add(ItemList.APIARY);
		}
		if (pastureMax - GameController.sInstance.m_CowPastureBox.transform.childCount <= 0)
		{
			m_soldOutItemList.Add(ItemList.COWPASTURE);
		}
		if (pigPenMax - GameController.sInstance.m_PigPenBox.transform.childCount <= 0)
		{
			m_soldOutItemList.Add(ItemList.PIGPEN);
		}
	}

	/// <summary>
	/// A facility is sold out as soon as one child of the facility box has the same name as it.
	/// </summary>
	private void SetFacility(ItemList facility)
	{
		string facilityName = facility.ToString();
		foreach (Transform tmFacilityChild in GameController.sInstance.m_FacilityBox.transform)
		{
			if (tmFacilityChild.name == facilityName)
			{
				m_soldOutItemList.Add(facility);
			}
		}
	}

	/// <summary>
	/// An animal is sold out only when houses exist and every house is full. With no house, it
	/// stays buyable, and the purchase path then explains that a house is needed.
	/// </summary>
	private void SetAnimal(ItemList animal)
	{
		bool soldOut = true;
		switch (animal.ToString())
		{
		case "CHICKEN":
			if (GameController.sInstance.m_ChickenCoopBox.transform.childCount == 0)
			{
				soldOut = false;
				break;
			}
			foreach (Transform house in GameController.sInstance.m_ChickenCoopBox.transform)
			{
				DomesticAnimalManager animalManager = house.GetComponent<DomesticAnimalManager>();
				if (animalManager != null && animalManager.m_AnimalMax[(int)animalManager.m_AnimalType] - animalManager.CheckCurrentActiveAnimal() > 0)
				{
					soldOut = false;
				}
			}
			break;
		case "BEE":
			if (GameController.sInstance.m_ApiaryBox.transform.childCount == 0)
			{
				soldOut = false;
				break;
			}
			foreach (Transform house in GameController.sInstance.m_ApiaryBox.transform)
			{
				DomesticAnimalManager animalManager = house.GetComponent<DomesticAnimalManager>();
				if (animalManager != null && animalManager.m_AnimalMax[(int)animalManager.m_AnimalType] - animalManager.CheckCurrentActiveAnimal() > 0)
				{
					soldOut = false;
				}
			}
			break;
		case "COW":
			if (GameController.sInstance.m_CowPastureBox.transform.childCount == 0)
			{
				soldOut = false;
				break;
			}
			foreach (Transform house in GameController.sInstance.m_CowPastureBox.transform)
			{
				DomesticAnimalManager animalManager = house.GetComponent<DomesticAnimalManager>();
				if (animalManager != null && animalManager.m_AnimalMax[(int)animalManager.m_AnimalType] - animalManager.CheckCurrentActiveAnimal() > 0)
				{
					soldOut = false;
				}
			}
			break;
		case "PIG":
			if (GameController.sInstance.m_PigPenBox.transform.childCount == 0)
			{
				soldOut = false;
				break;
			}
			foreach (Transform house in GameController.sInstance.m_PigPenBox.transform)
			{
				DomesticAnimalManager animalManager = house.GetComponent<DomesticAnimalManager>();
				if (animalManager != null && animalManager.m_AnimalMax[(int)animalManager.m_AnimalType] - animalManager.CheckCurrentActiveAnimal() > 0)
				{
					soldOut = false;
				}
			}
			break;
		}
		if (soldOut)
		{
			m_soldOutItemList.Add(animal);
		}
	}

	/// <summary>
	/// Four fields are free, plus the field counts granted by each level up to and including the
	/// current one.
	/// </summary>
	private int FieldCount()
	{
		int count = 4;
		int level = PlayerController.GetLevel();
		LevelController levelController = GameController.sInstance.m_LevelController;
		for (int i = 0; i < level + 1; i++)
		{
			if (levelController.Param[i].LevelUnLockItem_0 == ItemList.FIELD)
			{
				count += levelController.Param[i].LevelUnLockItemCount_0;
			}
			if (levelController.Param[i].LevelUnLockItem_1 == ItemList.FIELD)
			{
				count += levelController.Param[i].LevelUnLockItemCount_1;
			}
			if (levelController.Param[i].LevelUnLockItem_2 == ItemList.FIELD)
			{
				count += levelController.Param[i].LevelUnLockItemCount_2;
			}
			if (levelController.Param[i].LevelUnLockItem_3 == ItemList.FIELD)
			{
				count += levelController.Param[i].LevelUnLockItemCount_3;
			}
			if (levelController.Param[i].LevelUnLockItem_4 == ItemList.FIELD)
			{
				count += levelController.Param[i].LevelUnLockItemCount_4;
			}
			if (levelController.Param[i].LevelUnLockItem_5 == ItemList.FIELD)
			{
				count += levelController.Param[i].LevelUnLockItemCount_5;
			}
		}
		return count;
	}

	/// <summary>
	/// Three cats are free, plus one for each slot that unlocks a cat up to the current level. The
	/// slot's count value is not used here.
	/// </summary>
	public int NyankoCount()
	{
		int count = 3;
		int level = PlayerController.GetLevel();
		LevelController levelController = GameController.sInstance.m_LevelController;
		for (int i = 0; i < level + 1; i++)
		{
			if (levelController.Param[i].LevelUnLockItem_0 == ItemList.NYANKO)
			{
				count++;
			}
			if (levelController.Param[i].LevelUnLockItem_1 == ItemList.NYANKO)
			{
				count++;
			}
			if (levelController.Param[i].LevelUnLockItem_2 == ItemList.NYANKO)
			{
				count++;
			}
			if (levelController.Param[i].LevelUnLockItem_3 == ItemList.NYANKO)
			{
				count++;
			}
			if (levelController.Param[i].LevelUnLockItem_4 == ItemList.NYANKO)
			{
				count++;
			}
			if (levelController.Param[i].LevelUnLockItem_5 == ItemList.NYANKO)
			{
				count++;
			}
		}
		return count;
	}

	/// <summary>
	/// Adds a shop entry for every unlocked line item that is not already shown. Non-seasonal items
	/// appear only while they are in the box. Decorations already shown as locked previews are
	/// skipped, because DecoUISet converts those in place.
	/// </summary>
	public void SetShopLineItemList()
	{
		ShopItemManager shopItemManager = null;
		ItemListParam itemList = GameController.sInstance.m_ItemList;
		HashSet<ItemList> unlockedShopLineItemList = PlayerController.GetUnlockedShopLineItemList();
		foreach (ItemList item in unlockedShopLineItemList)
		{
			bool flag = false;
			for (int j = 0; j < m_CurrentShopItems.Count; j++)
			{
				if (item == m_CurrentShopItems[j].m_ItemList)
				{
					flag = true;
					break;
				}
			}
			if (itemList.Param[(int)item].ShopType == ShopType.NONSEASON)
			{
				if (!PlayerController.InBox(item))
				{
					flag = true;
				}
				if (m_DisplayDecoList.Contains(item))
				{
					flag = true;
				}
			}
			if (itemList.Param[(int)item].ShopType == ShopType.DECORATION && m_DisplayDecoList.Contains(item))
			{
				flag = true;
			}
			if (flag)
			{
				continue;
			}
			shopItemManager = (ShopItemManager)UnityEngine.Object.Instantiate(sInstance.m_ShopItemObj);
			shopItemManager.name = item.ToString();
			shopItemManager.m_ItemList = item;
			shopItemManager.SetUI();
			switch (itemList.Param[(int)shopItemManager.m_ItemList].ShopType)
			{
			case ShopType.BUILDING:
				// Buildings fill up to three shelves of four. Animals fill two shelves of four,
				// trees one shelf of three, and cats one slot. An item that finds no free slot
				// stays unparented.
				if (m_BuildingShelf0List.Count < 4)
				{
					m_BuildingShelf0.SetActive(true);
					shopItemManager.transform.parent = m_BuildingShelf0.transform;
					shopItemManager.transform.localPosition = m_ShelfPosition4[m_BuildingShelf0List.Count];
					m_BuildingShelf0List.Add(shopItemManager);
				}
				else if (m_BuildingShelf1List.Count < 4)
				{
					m_BuildingShelf1.SetActive(true);
					shopItemManager.transform.parent = m_BuildingShelf1.transform;
					shopItemManager.transform.localPosition = m_ShelfPosition4[m_BuildingShelf1List.Count];
					m_BuildingShelf1List.Add(shopItemManager);
				}
				else if (m_BuildingShelf2List.Count < 4)
				{
					m_BuildingShelf2.SetActive(true);
					shopItemManager.transform.parent = m_BuildingShelf2.transform;
					shopItemManager.transform.localPosition = m_ShelfPosition4[m_BuildingShelf2List.Count];
					m_BuildingShelf2List.Add(shopItemManager);
				}
				break;
			case ShopType.ANIMAL:
				if (m_AnimalShelf0List.Count < 4)
				{
					m_AnimalShelf0.SetActive(true);
					shopItemManager.transform.parent = m_AnimalShelf0.transform;
					shopItemManager.transform.localPosition = m_ShelfPosition4[m_AnimalShelf0List.Count];
					m_AnimalShelf0List.Add(shopItemManager);
				}
				else if (m_AnimalShelf1List.Count < 4)
				{
					m_AnimalShelf1.SetActive(true);
					shopItemManager.transform.parent = m_AnimalShelf1.transform;
					shopItemManager.transform.localPosition = m_ShelfPosition4[m_AnimalShelf1List.Count];
					m_AnimalShelf1List.Add(shopItemManager);
				}
				break;
			case ShopType.TREE:
				if (m_TreeShelfList.Count < 3)
				{
					m_TreeShelf.SetActive(true);
					shopItemManager.transform.parent = m_TreeShelf.transform;
					shopItemManager.transform.localPosition = m_ShelfPosition3[m_TreeShelfList.Count];
					m_TreeShelfList.Add(shopItemManager);
				}
				break;
			case ShopType.NYANKO:
				if (m_NyankoShelfList.Count < 1)
				{
					m_NyankoShelf.SetActive(true);
					shopItemManager.transform.parent = m_NyankoShelf.transform;
					shopItemManager.transform.localPosition = m_ShelfPosition1[m_NyankoShelfList.Count];
					m_NyankoShelfList.Add(shopItemManager);
				}
				break;
			case ShopType.DECORATION:
				DecoShelfSet(shopItemManager);
				break;
			case ShopType.SEASON:
				SeasonShelfSet(shopItemManager);
				break;
			case ShopType.NONSEASON:
				if (PlayerController.InBox(itemList.Param[(int)item].ObjectName))
				{
					SeasonShelfSet(shopItemManager);
				}
				break;
			case ShopType.CROP:
				// Crops are never sold here. The fresh copy is destroyed, and the check below
				// skips wiring it up.
				UnityEngine.Object.Destroy(shopItemManager.gameObject);
				break;
			}
			if (!(shopItemManager == null) && itemList.Param[(int)item].ShopType != ShopType.CROP)
			{
				shopItemManager.transform.localScale = Vector3.one;
				ButtonManager component = shopItemManager.m_ItemIcon.GetComponent<ButtonManager>();
				ButtonManager component2 = shopItemManager.m_ExtendShop.GetComponent<ButtonManager>();
				if (component != null)
				{
					component.CallBackClass = base.gameObject;
				}
				if (component2 != null)
				{
					component2.CallBackClass = base.gameObject;
				}
				if (!m_CurrentShopItems.Contains(shopItemManager))
				{
					m_CurrentShopItems.Add(shopItemManager);
				}
			}
		}
	}

	/// <summary>
	/// Places one locked preview each for the next building, animal, house and tree. A preview is
	/// placed only when the target differs from the one already shown, so reopening the shop does
	/// not duplicate it.
	/// </summary>
	private void SetNextUnlock()
	{
		ShopItemManager shopItemManager = null;
		ShopItemManager shopItemManager2 = null;
		ShopItemManager shopItemManager3 = null;
		ShopItemManager shopItemManager4 = null;
		ItemListParam itemList = GameController.sInstance.m_ItemList;
		if (m_NextUnlockBuilding != ItemList.NONE && m_NowDisplayNextBuilding != m_NextUnlockBuilding)
		{
			shopItemManager = (ShopItemManager)UnityEngine.Object.Instantiate(sInstance.m_ShopItemObj);
			shopItemManager.name = m_NextUnlockBuilding.ToString();
			shopItemManager.m_ItemList = m_NextUnlockBuilding;
			shopItemManager.SetUI();
			shopItemManager.NextOpen();
			m_NowDisplayNextBuilding = m_NextUnlockBuilding;
			m_NowDisplayNextBuildingShopManager = shopItemManager;
			ItemList itemList2 = shopItemManager.m_ItemList;
			ShopType shopType = itemList.Param[(int)itemList2].ShopType;
			if (m_BuildingShelf0List.Count < 4)
			{
				m_BuildingShelf0.SetActive(true);
				shopItemManager.transform.parent = m_BuildingShelf0.transform;
				shopItemManager.transform.localPosition = m_ShelfPosition4[m_BuildingShelf0List.Count];
				m_BuildingShelf0List.Add(shopItemManager);
			}
			else if (m_BuildingShelf1List.Count < 4)
			{
				m_BuildingShelf1.SetActive(true);
				shopItemManager.transform.parent = m_BuildingShelf1.transform;
				shopItemManager.transform.localPosition = m_ShelfPosition4[m_BuildingShelf1List.Count];
				m_BuildingShelf1List.Add(shopItemManager);
			}
			else if (m_BuildingShelf2List.Count < 4)
			{
				m_BuildingShelf2.SetActive(true);
				shopItemManager.transform.parent = m_BuildingShelf2.transform;
				shopItemManager.transform.localPosition = m_ShelfPosition4[m_BuildingShelf2List.Count];
				m_BuildingShelf2List.Add(shopItemManager);
			}
			shopItemManager.transform.localScale = Vector3.one;
		}
		if (m_NextUnlockAnimal != ItemList.NONE && m_NowDisplayNextAnimal != m_NextUnlockAnimal)
		{
			shopItemManager2 = (ShopItemManager)UnityEngine.Object.Instantiate(sInstance.m_ShopItemObj);
			shopItemManager2.name = m_NextUnlockAnimal.ToString();
			shopItemManager2.m_ItemList = m_NextUnlockAnimal;
			shopItemManager2.SetUI();
			shopItemManager2.NextOpen();
			m_NowDisplayNextAnimal = m_NextUnlockAnimal;
			m_NowDisplayNextAnimalShopManager = shopItemManager2;
			if (m_AnimalShelf0List.Count < 4)
			{
				m_AnimalShelf0.SetActive(true);
				shopItemManager2.transform.parent = m_AnimalShelf0.transform;
				shopItemManager2.transform.localPosition = m_ShelfPosition4[m_AnimalShelf0List.Count];
				m_AnimalShelf0List.Add(shopItemManager2);
			}
			else if (m_AnimalShelf1List.Count < 4)
			{
				m_AnimalShelf1.SetActive(true);
				shopItemManager2.transform.parent = m_AnimalShelf1.transform;
				shopItemManager2.transform.localPosition = m_ShelfPosition4[m_AnimalShelf1List.Count];
				m_AnimalShelf1List.Add(shopItemManager2);
			}
			shopItemManager2.transform.localScale = Vector3.one;
		}
		if (m_NextUnlockShack != ItemList.NONE && m_NowDisplayNextShack != m_NextUnlockShack)
		{
			shopItemManager3 = (ShopItemManager)UnityEngine.Object.Instantiate(sInstance.m_ShopItemObj);
			shopItemManager3.name = m_NextUnlockShack.ToString();
			shopItemManager3.m_ItemList = m_NextUnlockShack;
			shopItemManager3.SetUI();
			shopItemManager3.NextOpen();
			m_NowDisplayNextShack = m_NextUnlockShack;
			m_NowDisplayNextShackShopManager = shopItemManager3;
			if (m_AnimalShelf0List.Count < 4)
			{
				m_AnimalShelf0.SetActive(true);
				shopItemManager3.transform.parent = m_AnimalShelf0.transform;
				shopItemManager3.transform.localPosition = m_ShelfPosition4[m_AnimalShelf0List.Count];
				m_AnimalShelf0List.Add(shopItemManager3);
			}
			else if (m_AnimalShelf1List.Count < 4)
			{
				m_AnimalShelf1.SetActive(true);
				shopItemManager3.transform.parent = m_AnimalShelf1.transform;
				shopItemManager3.transform.localPosition = m_ShelfPosition4[m_AnimalShelf1List.Count];
				m_AnimalShelf1List.Add(shopItemManager3);
			}
			shopItemManager3.transform.localScale = Vector3.one;
		}
		if (m_NextUnlockTree != ItemList.NONE && m_NowDisplayNextTree != m_NextUnlockTree)
		{
			shopItemManager4 = (ShopItemManager)UnityEngine.Object.Instantiate(sInstance.m_ShopItemObj);
			shopItemManager4.name = m_NextUnlockTree.ToString();
			shopItemManager4.m_ItemList = m_NextUnlockTree;
			shopItemManager4.SetUI();
			shopItemManager4.NextOpen();
			m_NowDisplayNextTree = m_NextUnlockTree;
			m_NowDisplayNextTreeShopManager = shopItemManager4;
			if (m_TreeShelfList.Count < 3)
			{
				m_TreeShelf.SetActive(true);
				shopItemManager4.transform.parent = m_TreeShelf.transform;
				shopItemManager4.transform.localPosition = m_ShelfPosition3[m_TreeShelfList.Count];
				m_TreeShelfList.Add(shopItemManager4);
			}
			shopItemManager4.transform.localScale = Vector3.one;
		}
	}

	/// <summary>
	/// The first four decorations go on the built-in shelf. Each further group of four gets a new
	/// shelf instance under the scroll object. m_DecoPartCount tracks the slot from 0 to 3 and
	/// wraps back to 0.
	/// </summary>
	private void DecoShelfSet(ShopItemManager item)
	{
		if (m_DecoPartShelfList.Count < 4)
		{
			item.transform.parent = m_DecoPartShelf.transform;
			item.transform.localPosition = m_ShelfPosition4[m_DecoPartShelfList.Count];
			if (m_DecoPartShelfList.Count == 0)
			{
				m_DecoShelfList.Add(m_DecoPartShelf.transform);
			}
		}
		else if (m_DecoPartCount == 0)
		{
			GameObject shelf = (GameObject)UnityEngine.Object.Instantiate(m_DecoPartShelfBase);
			m_DecoShelfList.Add(shelf.transform);
			shelf.transform.parent = m_ScrollObj.transform;
			m_TargetDecoShelf = shelf.transform;
			item.transform.parent = m_TargetDecoShelf.transform;
			item.transform.localPosition = m_ShelfPosition4[m_DecoPartCount];
		}
		else if (m_DecoPartCount < 4)
		{
			item.transform.parent = m_TargetDecoShelf.transform;
			item.transform.localPosition = m_ShelfPosition4[m_DecoPartCount];
		}
		m_DecoPartCount++;
		if (m_DecoPartCount >= 4)
		{
			m_DecoPartCount = 0;
		}
		if (!m_DecoPartShelfList.Contains(item))
		{
			m_DecoPartShelfList.Add(item);
		}
		item.transform.localScale = Vector3.one;
		// This check has no effect.
		if (!PlayerController.GetUnlockedShopLineItemList().Contains(item.m_ItemList))
		{
		}
	}

	/// <summary>
	/// Follows the same four-per-shelf rule as DecoShelfSet, for seasonal items.
	/// </summary>
	private void SeasonShelfSet(ShopItemManager item)
	{
		if (m_SeasonPartShelfList.Count < 4)
		{
			item.transform.parent = m_SeasonShelf.transform;
			item.transform.localPosition = m_ShelfPosition4[m_SeasonPartShelfList.Count];
			if (m_SeasonPartShelfList.Count == 0)
			{
				m_SeasonShelfList.Add(m_SeasonShelf.transform);
			}
		}
		else if (m_SeasonCount == 0)
		{
			GameObject shelf = (GameObject)UnityEngine.Object.Instantiate(m_SeasonShelfBase);
			m_SeasonShelfList.Add(shelf.transform);
			shelf.transform.parent = m_ScrollObj.transform;
			m_TargetSeasonShelf = shelf.transform;
			item.transform.parent = m_TargetSeasonShelf.transform;
			item.transform.localPosition = m_ShelfPosition4[m_SeasonCount];
		}
		else if (m_SeasonCount < 4)
		{
			// After the target reference is lost, the last seasonal shelf is used as the target.
			if (m_TargetSeasonShelf == null)
			{
				m_TargetSeasonShelf = m_SeasonShelfList[m_SeasonShelfList.Count - 1];
			}
			item.transform.parent = m_TargetSeasonShelf.transform;
			item.transform.localPosition = m_ShelfPosition4[m_SeasonCount];
		}
		m_SeasonCount++;
		if (m_SeasonCount >= 4)
		{
			m_SeasonCount = 0;
		}
		m_SeasonPartShelfList.Add(item);
		item.transform.localScale = Vector3.one;
	}

	/// <summary>
	/// Lays seasonal items out again four per shelf, item k on shelf k / 4. It then destroys one
	/// emptied shelf, the last one found with no children.
	/// </summary>
	private void StartOverSeasonShelfSet()
	{
		int slot = 0;
		int shelfIndex = 0;
		for (int i = 0; i < m_SeasonPartShelfList.Count; i++)
		{
			if (slot < 3)
			{
				m_SeasonPartShelfList[i].transform.parent = m_SeasonShelfList[shelfIndex];
				m_SeasonPartShelfList[i].transform.localPosition = m_ShelfPosition4[slot];
			}
			else if (slot == 3)
			{
				m_SeasonPartShelfList[i].transform.parent = m_SeasonShelfList[shelfIndex];
				m_SeasonPartShelfList[i].transform.localPosition = m_ShelfPosition4[slot];
				shelfIndex++;
			}
			slot++;
			if (slot >= 4)
			{
				slot = 0;
			}
			m_SeasonPartShelfList[i].transform.localScale = Vector3.one;
		}
		Transform emptyShelf = null;
		for (int j = 0; j < m_SeasonShelfList.Count; j++)
		{
			if (m_SeasonShelfList[j].childCount == 0)
			{
				emptyShelf = m_SeasonShelfList[j];
			}
		}
		if (emptyShelf != null)
		{
			m_SeasonShelfList.Remove(emptyShelf);
			UnityEngine.Object.Destroy(emptyShelf.gameObject);
		}
	}

	private void AkindoSpeechOff()
	{
		m_SelectItem = ItemList.NONE;
		m_AkindoSpeech.gameObject.SetActive(false);
		m_AkindoSpeechFlag = false;
	}

	/// <summary>
	/// Clamps the scroll between the lowest active shelf plus 300 and the highest active shelf. The
	/// lower bound never passes the upper. Only active children whose name contains "Shelf" are
	/// counted, and the result is also stored for reuse.
	/// </summary>
	public void SetScrollPosition(float yPosition)
	{
		Transform scroll = m_ScrollObj.transform;
		float minY = float.MaxValue;
		float maxY = float.MinValue;
		foreach (Transform item in scroll)
		{
			if (!item.gameObject.activeSelf || item.name.IndexOf("Shelf") == -1)
			{
				continue;
			}
			Vector3 localPosition = item.localPosition;
			float y = localPosition.y;
			minY = Mathf.Min(y, minY);
			maxY = Mathf.Max(y, maxY);
		}
		minY = Mathf.Min(minY + 300f, maxY);
		Vector3 localPosition2 = scroll.localPosition;
		localPosition2.y = 0f - Mathf.Clamp(yPosition, minY, maxY);
		scroll.localPosition = (scrollPosition = localPosition2);
	}

	public void NextCheck()
	{
		ItemListParam itemList = GameController.sInstance.m_ItemList;
		// Next-unlock previews start at level 10. Each one runs only while some unlock of that
		// kind is still ahead, judged by the item that unlocks last.
		if (PlayerController.GetLevel() >= 10)
		{
			if (PlayerController.GetLevel() < itemList.Param[(int)m_LastBuilding].UnLockLevel)
			{
				NextBuildingCheck();
			}
			if (PlayerController.GetLevel() < itemList.Param[(int)m_LastAnimal].UnLockLevel)
			{
				NextAnimalCheck();
			}
			if (PlayerController.GetLevel() < itemList.Param[(int)m_LastTree].UnLockLevel)
			{
				NextTreeCheck();
			}
		}
		UnlockDecoCreate();
	}

	/// <summary>
	/// Scans upward from the next level for the first building unlock, looking at most 100 levels
	/// ahead. In each level only the first non-NONE slot is examined, so later slots in the same
	/// level are not seen.
	/// </summary>
	public void NextBuildingCheck()
	{
		int level = PlayerController.GetLevel();
		bool searching = true;
		int levelOffset = 1;
		LevelController levelController = GameController.sInstance.m_LevelController;
		ItemListParam itemList = GameController.sInstance.m_ItemList;
		while (searching)
		{
			if (levelController.Param[level + levelOffset].LevelUnLockItem_0 != ItemList.NONE)
			{
				if (itemList.Param[(int)levelController.Param[level + levelOffset].LevelUnLockItem_0].ShopType == ShopType.BUILDING)
				{
					m_NextUnlockBuilding = levelController.Param[level + levelOffset].LevelUnLockItem_0;
					searching = false;
				}
			}
			else if (levelController.Param[level + levelOffset].LevelUnLockItem_1 != ItemList.NONE)
			{
				if (itemList.Param[(int)levelController.Param[level + levelOffset].LevelUnLockItem_1].ShopType == ShopType.BUILDING)
				{
					m_NextUnlockBuilding = levelController.Param[level + levelOffset].LevelUnLockItem_1;
					searching = false;
				}
			}
			else if (levelController.Param[level + levelOffset].LevelUnLockItem_2 != ItemList.NONE)
			{
				if (itemList.Param[(int)levelController.Param[level + levelOffset].LevelUnLockItem_2].ShopType == ShopType.BUILDING)
				{
					m_NextUnlockBuilding = levelController.Param[level + levelOffset].LevelUnLockItem_2;
					searching = false;
				}
			}
			else if (levelController.Param[level + levelOffset].LevelUnLockItem_3 != ItemList.NONE)
			{
				if (itemList.Param[(int)levelController.Param[level + levelOffset].LevelUnLockItem_3].ShopType == ShopType.BUILDING)
				{
					m_NextUnlockBuilding = levelController.Param[level + levelOffset].LevelUnLockItem_3;
					searching = false;
				}
			}
			else if (levelController.Param[level + levelOffset].LevelUnLockItem_4 != ItemList.NONE)
			{
				if (itemList.Param[(int)levelController.Param[level + levelOffset].LevelUnLockItem_4].ShopType == ShopType.BUILDING)
				{
					m_NextUnlockBuilding = levelController.Param[level + levelOffset].LevelUnLockItem_4;
					searching = false;
				}
			}
			else if (levelController.Param[level + levelOffset].LevelUnLockItem_5 != ItemList.NONE && itemList.Param[(int)levelController.Param[level + levelOffset].LevelUnLockItem_5].ShopType == ShopType.BUILDING)
			{
				m_NextUnlockBuilding = levelController.Param[level + levelOffset].LevelUnLockItem_5;
				searching = false;
			}
			levelOffset++;
			if (levelOffset > 100)
			{
				searching = false;
			}
		}
	}

	/// <summary>
	/// Same scan for animals. Whichever of an animal or its house is found, both get previewed as a
	/// pair.
	/// </summary>
	public void NextAnimalCheck()
	{
		int level = PlayerController.GetLevel();
		bool searching = true;
		int levelOffset = 1;
		ItemList nextItem = ItemList.NONE;
		LevelController levelController = GameController.sInstance.m_LevelController;
		ItemListParam itemList = GameController.sInstance.m_ItemList;
		while (searching)
		{
			if (levelController.Param[level + levelOffset].LevelUnLockItem_0 != ItemList.NONE)
			{
				if (itemList.Param[(int)levelController.Param[level + levelOffset].LevelUnLockItem_0].ShopType == ShopType.ANIMAL)
				{
					nextItem = levelController.Param[level + levelOffset].LevelUnLockItem_0;
					searching = false;
				}
			}
			else if (levelController.Param[level + levelOffset].LevelUnLockItem_1 != ItemList.NONE)
			{
				if (itemList.Param[(int)levelController.Param[level + levelOffset].LevelUnLockItem_1].ShopType == ShopType.ANIMAL)
				{
					nextItem = levelController.Param[level + levelOffset].LevelUnLockItem_1;
					searching = false;
				}
			}
			else if (levelController.Param[level + levelOffset].LevelUnLockItem_2 != ItemList.NONE)
			{
				if (itemList.Param[(int)levelController.Param[level + levelOffset].LevelUnLockItem_2].ShopType == ShopType.ANIMAL)
				{
					nextItem = levelController.Param[level + levelOffset].LevelUnLockItem_2;
					searching = false;
				}
			}
			else if (levelController.Param[level + levelOffset].LevelUnLockItem_3 != ItemList.NONE)
			{
				if (itemList.Param[(int)levelController.Param[level + levelOffset].LevelUnLockItem_3].ShopType == ShopType.ANIMAL)
				{
					nextItem = levelController.Param[level + levelOffset].LevelUnLockItem_3;
					searching = false;
				}
			}
			else if (levelController.Param[level + levelOffset].LevelUnLockItem_4 != ItemList.NONE)
			{
				if (itemList.Param[(int)levelController.Param[level + levelOffset].LevelUnLockItem_4].ShopType == ShopType.ANIMAL)
				{
					nextItem = levelController.Param[level + levelOffset].LevelUnLockItem_4;
					searching = false;
				}
			}
			else if (levelController.Param[level + levelOffset].LevelUnLockItem_5 != ItemList.NONE && itemList.Param[(int)levelController.Param[level + levelOffset].LevelUnLockItem_5].ShopType == ShopType.ANIMAL)
			{
				nextItem = levelController.Param[level + levelOffset].LevelUnLockItem_5;
				searching = false;
			}
			levelOffset++;
			if (levelOffset > 100)
			{
				searching = false;
			}
		}
		if (nextItem == ItemList.NONE)
		{
			return;
		}
		switch (nextItem)
		{
		case ItemList.CHICKENCOOP:
		case ItemList.CHICKEN:
			m_NextUnlockAnimal = ItemList.CHICKEN;
			m_NextUnlockShack = ItemList.CHICKENCOOP;
			break;
		case ItemList.APIARY:
		case ItemList.BEE:
			m_NextUnlockAnimal = ItemList.BEE;
			m_NextUnlockShack = ItemList.APIARY;
			break;
		case ItemList.COWPASTURE:
		case ItemList.COW:
			m_NextUnlockAnimal = ItemList.COW;
			m_NextUnlockShack = ItemList.COWPASTURE;
			break;
		case ItemList.PIGPEN:
		case ItemList.PIG:
			m_NextUnlockAnimal = ItemList.PIG;
			m_NextUnlockShack = ItemList.PIGPEN;
			break;
		}
	}

	public void NextTreeCheck()
	{
		int level = PlayerController.GetLevel();
		bool searching = true;
		int levelOffset = 1;
		LevelController levelController = GameController.sInstance.m_LevelController;
		ItemListParam itemList = GameController.sInstance.m_ItemList;
		while (searching)
		{
			if (levelController.Param[level + levelOffset].LevelUnLockItem_0 != ItemList.NONE)
			{
				if (itemList.Param[(int)levelController.Param[level + levelOffset].LevelUnLockItem_0].ShopType == ShopType.TREE)
				{
					m_NextUnlockTree = levelController.Param[level + levelOffset].LevelUnLockItem_0;
					searching = false;
				}
			}
			else if (levelController.Param[level + levelOffset].LevelUnLockItem_1 != ItemList.NONE)
			{
				if (itemList.Param[(int)levelController.Param[level + levelOffset].LevelUnLockItem_1].ShopType == ShopType.TREE)
				{
					m_NextUnlockTree = levelController.Param[level + levelOffset].LevelUnLockItem_1;
					searching = false;
				}
			}
			else if (levelController.Param[level + levelOffset].LevelUnLockItem_2 != ItemList.NONE)
			{
				if (itemList.Param[(int)levelController.Param[level + levelOffset].LevelUnLockItem_2].ShopType == ShopType.TREE)
				{
					m_NextUnlockTree = levelController.Param[level + levelOffset].LevelUnLockItem_2;
					searching = false;
				}
			}
			else if (levelController.Param[level + levelOffset].LevelUnLockItem_3 != ItemList.NONE)
			{
				if (itemList.Param[(int)levelController.Param[level + levelOffset].LevelUnLockItem_3].ShopType == ShopType.TREE)
				{
					m_NextUnlockTree = levelController.Param[level + levelOffset].LevelUnLockItem_3;
					searching = false;
				}
			}
			else if (levelController.Param[level + levelOffset].LevelUnLockItem_4 != ItemList.NONE)
			{
				if (itemList.Param[(int)levelController.Param[level + levelOffset].LevelUnLockItem_4].ShopType == ShopType.TREE)
				{
					m_NextUnlockTree = levelController.Param[level + levelOffset].LevelUnLockItem_4;
					searching = false;
				}
			}
			else if (levelController.Param[level + levelOffset].LevelUnLockItem_5 != ItemList.NONE && itemList.Param[(int)levelController.Param[level + levelOffset].LevelUnLockItem_5].ShopType == ShopType.TREE)
			{
				m_NextUnlockTree = levelController.Param[level + levelOffset].LevelUnLockItem_5;
				searching = false;
			}
			levelOffset++;
			if (levelOffset > 100)
			{
				searching = false;
			}
		}
	}

	/// <summary>
	/// Drops a preview once its item is unlocked, because the real entry replaces it. The shelf
	/// lists must shrink too, so that new items reuse the freed slot.
	/// </summary>
	public void NextObjectDestroy()
	{
		if (PlayerController.GetUnlockedShopLineItemList().Contains(m_NowDisplayNextBuilding) && m_NowDisplayNextBuildingShopManager != null)
		{
			UnityEngine.Object.Destroy(m_NowDisplayNextBuildingShopManager.gameObject);
			if (m_BuildingShelf0List.Contains(m_NowDisplayNextBuildingShopManager))
			{
				m_BuildingShelf0List.Remove(m_NowDisplayNextBuildingShopManager);
			}
			else if (m_BuildingShelf1List.Contains(m_NowDisplayNextBuildingShopManager))
			{
				m_BuildingShelf1List.Remove(m_NowDisplayNextBuildingShopManager);
			}
			else if (m_BuildingShelf2List.Contains(m_NowDisplayNextBuildingShopManager))
			{
				m_BuildingShelf2List.Remove(m_NowDisplayNextBuildingShopManager);
			}
		}
		if (PlayerController.GetUnlockedShopLineItemList().Contains(m_NowDisplayNextAnimal) && m_NowDisplayNextAnimalShopManager != null)
		{
			UnityEngine.Object.Destroy(m_NowDisplayNextAnimalShopManager.gameObject);
			if (m_AnimalShelf0List.Contains(m_NowDisplayNextAnimalShopManager))
			{
				m_AnimalShelf0List.Remove(m_NowDisplayNextAnimalShopManager);
			}
			else if (m_AnimalShelf1List.Contains(m_NowDisplayNextAnimalShopManager))
			{
				m_AnimalShelf1List.Remove(m_NowDisplayNextAnimalShopManager);
			}
		}
		if (PlayerController.GetUnlockedShopLineItemList().Contains(m_NowDisplayNextShack) && m_NowDisplayNextShackShopManager != null)
		{
			UnityEngine.Object.Destroy(m_NowDisplayNextShackShopManager.gameObject);
			if (m_AnimalShelf0List.Contains(m_NowDisplayNextShackShopManager))
			{
				m_AnimalShelf0List.Remove(m_NowDisplayNextShackShopManager);
			}
			else if (m_AnimalShelf1List.Contains(m_NowDisplayNextShackShopManager))
			{
				m_AnimalShelf1List.Remove(m_NowDisplayNextShackShopManager);
			}
		}
		if (PlayerController.GetUnlockedShopLineItemList().Contains(m_NowDisplayNextTree) && m_NowDisplayNextTreeShopManager != null)
		{
			UnityEngine.Object.Destroy(m_NowDisplayNextTreeShopManager.gameObject);
			if (m_TreeShelfList.Contains(m_NowDisplayNextTreeShopManager))
			{
				m_TreeShelfList.Remove(m_NowDisplayNextTreeShopManager);
			}
		}
	}

	/// <summary>
	/// From level 10, every decoration that any level unlocks is listed as a locked preview. Below
	/// that, only items in the box are listed, and each shows its held count. Items already shown
	/// or already in the shop are skipped.
	/// </summary>
	public void UnlockDecoCreate()
	{
		m_LockDecoList = new List<ItemList>();
		int level = PlayerController.GetLevel();
		LevelController levelController = GameController.sInstance.m_LevelController;
		ItemListParam itemList = GameController.sInstance.m_ItemList;
		if (level >= 10)
		{
			for (int i = 0; i < levelController.Param.Length; i++)
			{
				if (levelController.Param[i].LevelUnLockItem_0 != ItemList.NONE && itemList.Param[(int)levelController.Param[i].LevelUnLockItem_0].ShopType == ShopType.DECORATION)
				{
					m_LockDecoList.Add(levelController.Param[i].LevelUnLockItem_0);
				}
				if (levelController.Param[i].LevelUnLockItem_1 != ItemList.NONE && itemList.Param[(int)levelController.Param[i].LevelUnLockItem_1].ShopType == ShopType.DECORATION)
				{
					m_LockDecoList.Add(levelController.Param[i].LevelUnLockItem_1);
				}
				if (levelController.Param[i].LevelUnLockItem_2 != ItemList.NONE && itemList.Param[(int)levelController.Param[i].LevelUnLockItem_2].ShopType == ShopType.DECORATION)
				{
					m_LockDecoList.Add(levelController.Param[i].LevelUnLockItem_2);
				}
				if (levelController.Param[i].LevelUnLockItem_3 != ItemList.NONE && itemList.Param[(int)levelController.Param[i].LevelUnLockItem_3].ShopType == ShopType.DECORATION)
				{
					m_LockDecoList.Add(levelController.Param[i].LevelUnLockItem_3);
				}
				if (levelController.Param[i].LevelUnLockItem_4 != ItemList.NONE && itemList.Param[(int)levelController.Param[i].LevelUnLockItem_4].ShopType == ShopType.DECORATION)
				{
					m_LockDecoList.Add(levelController.Param[i].LevelUnLockItem_4);
				}
				if (levelController.Param[i].LevelUnLockItem_5 != ItemList.NONE && itemList.Param[(int)levelController.Param[i].LevelUnLockItem_5].ShopType == ShopType.DECORATION)
				{
					m_LockDecoList.Add(levelController.Param[i].LevelUnLockItem_5);
				}
			}
			for (int j = 0; j < m_LockDecoList.Count; j++)
			{
				bool flag = false;
				if (m_DisplayDecoList.Contains(m_LockDecoList[j]))
				{
					continue;
				}
				for (int k = 0; k < m_CurrentShopItems.Count; k++)
				{
					if (m_CurrentShopItems[k].m_ItemList == m_LockDecoList[j])
					{
						flag = true;
					}
				}
				if (flag)
				{
					continue;
				}
				ShopItemManager shopItemManager = (ShopItemManager)UnityEngine.Object.Instantiate(sInstance.m_ShopItemObj);
				shopItemManager.name = m_LockDecoList[j].ToString();
				shopItemManager.m_ItemList = m_LockDecoList[j];
				shopItemManager.SetUI();
				shopItemManager.NextOpen();
				if (!m_LockDecoShopManagerList.Contains(shopItemManager))
				{
					m_LockDecoShopManagerList.Add(shopItemManager);
				}
				if (!m_DisplayDecoList.Contains(shopItemManager.m_ItemList))
				{
					m_DisplayDecoList.Add(shopItemManager.m_ItemList);
				}
				DecoShelfSet(shopItemManager);
			}
		}
		else
		{
			// Seasonal and non-seasonal box items go to the seasonal shelves. Box items of other
			// shop types are tracked but never placed on a shelf.
			foreach (ItemList item in PlayerController.GetBox().Keys)
			{
				bool flag2 = false;
				if (m_DisplayDecoList.Contains(item))
				{
					continue;
				}
				for (int l = 0; l < m_CurrentShopItems.Count; l++)
				{
					if (m_CurrentShopItems[l].m_ItemList == item)
					{
						flag2 = true;
					}
				}
				if (flag2)
				{
					continue;
				}
				ShopItemManager shopItemManager2 = (ShopItemManager)UnityEngine.Object.Instantiate(sInstance.m_ShopItemObj);
				shopItemManager2.name = item.ToString();
				shopItemManager2.m_ItemList = item;
				int countInBox = PlayerController.GetCountInBox(item);
				shopItemManager2.SetUI();
				shopItemManager2.NextOpen(countInBox);
				if (!m_LockDecoShopManagerList.Contains(shopItemManager2))
				{
					m_LockDecoShopManagerList.Add(shopItemManager2);
				}
				if (!m_DisplayDecoList.Contains(shopItemManager2.m_ItemList))
				{
					m_DisplayDecoList.Add(shopItemManager2.m_ItemList);
				}
				if (itemList.Param[(int)item].ShopType == ShopType.DECORATION)
				{
					DecoShelfSet(shopItemManager2);
				}
				else if (itemList.Param[(int)item].ShopType == ShopType.SEASON || itemList.Param[(int)item].ShopType == ShopType.NONSEASON)
				{
					SeasonShelfSet(shopItemManager2);
				}
			}
		}
	}

	/// <summary>
	/// Orders shop items by unlock level, then by enum order when the levels match. For example,
	/// items at levels 12 and 15 sort 12 first, and two items at level 12 fall back to their
	/// ItemList values.
	/// </summary>
	private class ShopItemManagerCompare : Comparer<ShopItemManager>
	{
		public override int Compare(ShopItemManager x, ShopItemManager y)
		{
			if (x.m_UnLockLevel != y.m_UnLockLevel)
			{
				return x.m_UnLockLevel - y.m_UnLockLevel;
			}
			return x.m_ItemList - y.m_ItemList;
		}
	}

	public bool m_IsAkindoSpeechOpen()
	{
		return m_AkindoSpeech.gameObject.activeSelf;
	}
}
