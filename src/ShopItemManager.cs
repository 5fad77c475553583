using UnityEngine;

public class ShopItemManager : MonoBehaviour
{
	#region Inspector member

	public exSpriteBorder m_MoneyButton;
	public TextMeshHelper m_PriceFont;
	public TextMeshHelper m_SoldOutText;
	public TextMeshHelper m_FourText;
	public exSprite m_ItemIcon;
	public GameObject m_NewIcon;
	public GameObject m_HoldIcon;
	public exSprite m_MoneyIcon;
	public ItemList m_ItemList;
	public BoxCollider m_BoxCollider;
	public int m_UnLockLevel;
	public int m_Price;
	public GameObject m_Shadow;
	public Texture2D m_MoneyTexture;
	public Texture2D m_BoxTexture;

	public GameObject m_InvolvedWithCat;

	public ExtendShopIconManager m_ExtendShop;
	private exSprite m_ExtendShopIcon;

	public GameObject m_UnlockObject;
	public TextMeshHelper m_UnlockLevel;
	public exSprite m_UnlockTexture;

	#endregion

	#region Member Field

	private Color m_SoldOutColor = new Color(
		0.3f, 0.3f, 0.3f, 1.0f);
	private Color m_SoldOutPriceTagColor = new Color(
		0.34f, 0.29f, 0.29f, 1.0f);
	private Color m_SoldOutTextColor = new Color(
		0.90f, 0.8f, 0.54f, 1.0f);
	private Color m_HoldTagColor = new Color(
		1f, 0.82f, 0.21f, 1.0f);
	private Vector2 m_HoldScale = new Vector2(
		0.7f, 0.7f);
	private Vector2 m_CoinScale = new Vector2(
		0.3f, 0.3f);
	private Vector3[] m_PricePosition = new Vector3[]{
		new Vector3(-15f, 0f, -1f), new Vector3(-25f, 0f, -1f), new Vector3(-45f, 0f, -1f)
		,new Vector3(-60f, 0f, -1f), new Vector3(-70f, 0f, -1f), new Vector3(-85f, 0f, -1f)
		,new Vector3(-100f, 0f, -1f), new Vector3(-100f, 0f, -1f)
	};

	#endregion

	#region Function

	// Use this for initialization
	void Start()
	{
	}

	// Update is called once per frame
	void Update()
	{

	}

	public void SetUI()
	{
		ItemListParam.InnerClass param;
		GameController.TryGetItemByName(name, out param);

		m_ItemList = param.ObjectName;

		// Icon sprites are laid out in the atlas in ItemList order starting at "Item000", so the
		// sprite index is that base plus the enum value.
		int index = m_ItemIcon.atlas.GetIndexByName("Item000");
		m_UnlockObject.SetActive(false);

		m_MoneyButton.gameObject.SetActive(true);
		m_ItemIcon.SetSprite(
			m_ItemIcon.atlas, index + (int)m_ItemList, false);
		m_ItemIcon.color = Color.white;
		m_ItemIcon.gameObject.SetActive(true);

		GameController.ColorVariationDeco(m_ItemList, m_ItemIcon);
		float size = 0.0f;
		float sizePerPixel = 0.0f;
		// Scale on the longer side so the icon fits a 160-unit box; a 320x200 sprite gives 160/320
		// = 0.5 on both axes, keeping its aspect ratio.
		if(m_ItemIcon.width - m_ItemIcon.height < 0f)
		{
			size = m_ItemIcon.height;
		}
		else
		{
			size = m_ItemIcon.width;
		}
		// Guards the division below against a sprite that reports zero size.
		if(size == 0f)
		{
			size = 1f;
		}
		sizePerPixel = 160.0f / size;
		m_ItemIcon.scale = new Vector2(sizePerPixel, sizePerPixel);
		exCollisionHelper collHelper = m_ItemIcon.GetComponent<exCollisionHelper>();
		if (collHelper != null)
		{
			collHelper.autoResizeCollision = true;
		}
		
		m_BoxCollider = m_ItemIcon.GetComponent<BoxCollider>();
		m_BoxCollider.enabled = true;
		m_UnLockLevel = param.UnLockLevel;
		
		m_MoneyButton.color = Color.white;
		m_MoneyIcon.gameObject.SetActive(true);
		m_SoldOutText.gameObject.SetActive(false);
		// GetPrice returning -1 means the item has no coin price, so the ruby price from the item
		// table and the "Ruby" sprite are used instead.
		m_Price = GameController.GetPrice(m_ItemList);
		if(m_Price == -1)
		{
			m_Price = param.Ruby;
			m_MoneyIcon.SetSprite(
				m_MoneyIcon.atlas, m_MoneyIcon.atlas.GetIndexByName("Ruby"), false);
		}
		else
		{
			m_MoneyIcon.SetSprite(
				m_MoneyIcon.atlas, m_MoneyIcon.atlas.GetIndexByName(m_MoneyTexture.name), false);
		}
		m_PriceFont.SetText(m_Price.ToString());
		m_HoldIcon.SetActive(false);

		m_FourText.gameObject.SetActive(false);
		// Until ForceDispositionManager.IsEnded, the FIELD tile carries an extra "4" count label.
		if(m_ItemList == ItemList.FIELD && ForceDispositionManager.IsEnded == false)
		{
			m_FourText.gameObject.SetActive(true);
			m_FourText.SetText("4" + GameString.GetString("SHOP_THE_NUMBER", false, true));
		}
		
		if(param.ShopType == ShopType.NYANKO)
		{
			m_ItemIcon.transform.localPosition = new Vector3(0f, 30f, -1f);
			m_Shadow.transform.localPosition = new Vector3(0f, -30f, 0.1f);
		}
		if(param.ShopType == ShopType.TREE)
		{
			m_ItemIcon.transform.localPosition = new Vector3(0f, 30f, -1f);
			m_Shadow.transform.localPosition = new Vector3(0f, -30f, 0.1f);
		}
		if(m_ItemList == ItemList.CHICKEN)
		{
			m_ItemIcon.transform.localPosition = new Vector3(0f, 30f, -1f);
			m_Shadow.transform.localPosition = new Vector3(0f, -20f, 0.1f);
			// Overrides the fitted scale computed above, so CHICKEN always shows at a fixed 1.2
			// regardless of sprite size.
			m_ItemIcon.scale = new Vector2(1.2f, 1.2f);
		}
		if(m_ItemList == ItemList.COW)
		{
			m_ItemIcon.transform.localPosition = new Vector3(0f, 30f, -1f);
			m_Shadow.transform.localPosition = new Vector3(0f, -20f, 0.1f);
		}
		if(m_ItemList == ItemList.PIG)
		{
			m_ItemIcon.transform.localPosition = new Vector3(0f, 30f, -1f);
			m_Shadow.transform.localPosition = new Vector3(0f, -20f, 0.1f);
		}
		m_Shadow.gameObject.SetActive(true);
		if(param.ShopType == ShopType.DECORATION
			|| param.ShopType == ShopType.SEASON
			|| param.ShopType == ShopType.NONSEASON)
		{
			m_Shadow.gameObject.SetActive(false);
		}
		// Re-reads the price with GetPrice for NYANKO, so the ruby fallback above does not stay on
		// the label.
		if(m_ItemList == ItemList.NYANKO)
		{
			m_Price = GameController.GetPrice(m_ItemList);
			m_PriceFont.SetText(m_Price.ToString());
		}
		// ShopUISet may call SoldOut, which disables the collider and hides the coin; the layout
		// steps below still run afterwards.
		if (m_ItemList == ItemList.EXTENDSHOP)
		{
			ShopUISet();
		}

		TextMesh priceText = m_PriceFont.GetComponent<TextMesh>();
		if(priceText != null)
		{
			priceText.fontSize = 35;
		}
		// The tag width and coin offset follow the digit count of the price, e.g. 123456 has 6
		// digits, giving width 220 and m_PricePosition[5].
		int digitCount = m_Price.ToString().Length;
		// Lengths outside 1 to 8 leave the previous width and position untouched.
		switch(digitCount)
		{
		case 1: m_MoneyButton.width = 200;
			m_MoneyIcon.transform.localPosition = m_PricePosition[digitCount - 1];
			break;
		case 2: m_MoneyButton.width = 200;
			m_MoneyIcon.transform.localPosition = m_PricePosition[digitCount - 1];
			break;
		case 3: m_MoneyButton.width = 200;
			m_MoneyIcon.transform.localPosition = m_PricePosition[digitCount - 1];
			break;
		case 4: m_MoneyButton.width = 200;
			m_MoneyIcon.transform.localPosition = m_PricePosition[digitCount - 1];
			break;
		case 5: m_MoneyButton.width = 200;
			m_MoneyIcon.transform.localPosition = m_PricePosition[digitCount - 1];
			break;
		case 6: m_MoneyButton.width = 220;
			m_MoneyIcon.transform.localPosition = m_PricePosition[digitCount - 1];
			break;
		case 7: m_MoneyButton.width = 240;
			m_MoneyIcon.transform.localPosition = m_PricePosition[digitCount - 1];
			break;
		// Eight digits shrink the font from 35 to 30 so the text still fits in a 240-wide tag.
		case 8: m_MoneyButton.width = 240;
			m_MoneyIcon.transform.localPosition = m_PricePosition[digitCount - 1];
			if(priceText != null)
			{
				priceText.fontSize = 30;
			}
			break;
		}
		m_MoneyIcon.scale = m_CoinScale;
		OptionIconCheck(m_ItemList);

		NewChack();
	}

	public void SoldOut()
	{
		m_MoneyButton.color = m_SoldOutPriceTagColor;
		m_ItemIcon.color = m_SoldOutColor;
		if (m_ExtendShopIcon != null)
		{
			m_ExtendShopIcon.color = m_SoldOutColor;
		}
		m_MoneyIcon.gameObject.SetActive(false);
		m_SoldOutText.gameObject.SetActive(true);
		m_FourText.gameObject.SetActive(false);
		m_MoneyButton.width = 200;
		m_SoldOutText.SetTextByKeyString("SHOP_SOLDOUT", true);
		// NYANKO swaps the sold-out label for a different key and needs a wider tag for it.
		if(m_ItemList == ItemList.NYANKO)
		{
			m_MoneyButton.width = 220;
			m_SoldOutText.SetTextByKeyString("SHOP_SEARCHFOR", true);
		}
		m_SoldOutText.Color = m_SoldOutTextColor;
		// Disabling the collider stops taps on a sold-out tile; it may be the extend-shop collider
		// if ShopUISet ran.
		if (m_BoxCollider != null)
		{
			m_BoxCollider.enabled = false;
		}
		// A sold-out item is dropped from the "new" list, so the NewChack call below hides the
		// mark.
		PlayerController.RemoveNewShopItemList(m_ItemList);
		OptionIconAllOFF();
		NewChack();
	}

	/// <summary>
	/// Shows the owned count on a gold tag with the box sprite in place of the price; unlike SetUI
	/// there is no eight-character case.
	/// </summary>
	public void Hold(int count)
	{
		m_MoneyIcon.gameObject.SetActive(true);
		m_HoldIcon.SetActive(true);
		m_PriceFont.SetText(UIController.GetItemCountText(count));
		if (m_BoxCollider != null)
		{
			m_BoxCollider.enabled = true;
		}
		m_MoneyButton.color = m_HoldTagColor;
		int digitCount = UIController.GetItemCountText(count).Length;
		switch(digitCount)
		{
		case 1: m_MoneyButton.width = 200;
			m_MoneyIcon.transform.localPosition = m_PricePosition[digitCount - 1];
			break;
		case 2: m_MoneyButton.width = 200;
			m_MoneyIcon.transform.localPosition = m_PricePosition[digitCount - 1];
			break;
		case 3: m_MoneyButton.width = 200;
			m_MoneyIcon.transform.localPosition = m_PricePosition[digitCount - 1];
			break;
		case 4: m_MoneyButton.width = 200;
			m_MoneyIcon.transform.localPosition = m_PricePosition[digitCount - 1];
			break;
		case 5: m_MoneyButton.width = 200;
			m_MoneyIcon.transform.localPosition = m_PricePosition[digitCount - 1];
			break;
		case 6: m_MoneyButton.width = 220;
			m_MoneyIcon.transform.localPosition = m_PricePosition[digitCount - 1];
			break;
		case 7: m_MoneyButton.width = 240;
			m_MoneyIcon.transform.localPosition = m_PricePosition[digitCount - 1];
			break;
			
		}
		m_MoneyIcon.SetSprite(
			m_MoneyIcon.atlas, m_MoneyIcon.atlas.GetIndexByName(m_BoxTexture.name), false);
		m_MoneyIcon.scale = m_HoldScale;
		OptionIconCheck(m_ItemList);
	}

	//今回アップデートで追加された商品（猫缶など）にNEWマークを付ける
	public void NewChack()
	{
		if (PlayerController.CheckNewShopItemList(m_ItemList))
		{
			m_NewIcon.SetActive(true);
		}
		else
		{
			m_NewIcon.SetActive(false);
		}
	}

	//拡張倉庫の時に表示する
	public void ShopUISet()
	{
		// The extend-shop icon is instantiated only once and then reused; m_ExtendShop is
		// repointed from the prefab to the clone.
		if (m_ExtendShopIcon == null)
		{
			// 拡張倉庫（豆）アイコン
			GameObject extendShopIconObj = Object.Instantiate(m_ExtendShop.gameObject) as GameObject;
			extendShopIconObj.transform.parent = transform;
			extendShopIconObj.transform.localPosition = new Vector3(0f, 0f, -1f);
			m_ExtendShop = extendShopIconObj.GetComponent<ExtendShopIconManager>();
			m_ExtendShopIcon = extendShopIconObj.GetComponent<exSprite>();
		}
		m_ExtendShopIcon.color = Color.white;

        // From here on taps are handled by the extend-shop icon's collider rather than the item
        // icon's.
        m_BoxCollider = m_ExtendShop.GetComponent<BoxCollider>();
		m_ExtendShop.UISet();
		m_ItemIcon.gameObject.SetActive(false);
		m_Price = GameController.GetPrice(ItemList.EXTENDSHOP);
		m_PriceFont.SetText(m_Price.ToString());

		// At shop level 4 the extend-shop item is shown sold out.
		if(ShopLevelController.GetShopLevel() == 4)
		{
            SoldOut();
		}

		OptionIconAllOFF();
	}

	/// <summary>
	/// Shows the locked state with the required level; count 0 hides the price tag, while a
	/// positive count shows the owned count on the tag.
	/// </summary>
	public void NextOpen(int count = 0)
	{
		m_ItemIcon.gameObject.SetActive(false);
		if(count == 0)
		{
			m_HoldIcon.SetActive(false);
			m_MoneyButton.gameObject.SetActive(false);
		}
		else
		{	// 持っている数が指定されていたら
			m_HoldIcon.SetActive(true);
			m_MoneyButton.gameObject.SetActive(true);
			m_PriceFont.SetText(UIController.GetItemCountText(count));
			m_MoneyIcon.SetSprite(
				m_MoneyIcon.atlas, m_MoneyIcon.atlas.GetIndexByName(m_BoxTexture.name), false);
			m_MoneyIcon.scale = m_HoldScale;
			m_MoneyButton.color = m_HoldTagColor;
			int digitCount = UIController.GetItemCountText(count).Length;
			switch(digitCount)
			{
			case 1: m_MoneyButton.width = 200;
				m_MoneyIcon.transform.localPosition = m_PricePosition[digitCount - 1];
				break;
			case 2: m_MoneyButton.width = 200;
				m_MoneyIcon.transform.localPosition = m_PricePosition[digitCount - 1];
				break;
			case 3: m_MoneyButton.width = 200;
				m_MoneyIcon.transform.localPosition = m_PricePosition[digitCount - 1];
				break;
			case 4: m_MoneyButton.width = 200;
				m_MoneyIcon.transform.localPosition = m_PricePosition[digitCount - 1];
				break;
			case 5: m_MoneyButton.width = 200;
				m_MoneyIcon.transform.localPosition = m_PricePosition[digitCount - 1];
				break;
			case 6: m_MoneyButton.width = 220;
				m_MoneyIcon.transform.localPosition = m_PricePosition[digitCount - 1];
				break;
			case 7: m_MoneyButton.width = 240;
				m_MoneyIcon.transform.localPosition = m_PricePosition[digitCount - 1];
				break;
			}
		}

		m_UnlockObject.SetActive(true);

		int index = m_UnlockTexture.atlas.GetIndexByName("Item000");
		m_UnlockTexture.SetSprite(
			m_UnlockTexture.atlas, index + (int)m_ItemList, false);
		GameController.ColorVariationDeco(m_ItemList, m_UnlockTexture);
		float size = 0.0f;
		float sizePerPixel = 0.0f;
		if(m_UnlockTexture.width - m_UnlockTexture.height < 0f)
		{
			size = m_UnlockTexture.height;
		}
		else
		{
			size = m_UnlockTexture.width;
		}
		if(size == 0f)
		{
			size = 1f;
		}
		// Same longest-side fit as in SetUI, but into a 120-unit box for the lock preview.
		sizePerPixel = 120.0f / size;
		m_UnlockTexture.scale = new Vector2(sizePerPixel, sizePerPixel);

		// Uses m_UnLockLevel as last set by SetUI, so SetUI should run before this.
		m_UnlockLevel.SetText(m_UnLockLevel.ToString());
		OptionIconAllOFF();
	}

	public void Destroy()
	{
		Object.Destroy(gameObject);
	}

	public void OptionIconAllOFF()
	{
		m_InvolvedWithCat.SetActive(false);
	}

	public void OptionIconCheck(ItemList item)
	{
		m_InvolvedWithCat.SetActive(false);
		// Indexes the item table directly by enum value, so the table order must match ItemList.
		if (GameController.sInstance.m_ItemList.Param[(int)item].InvolvedWithCatFalg == true)
		{
			m_InvolvedWithCat.SetActive(true);
		}
	}

	#endregion
}
