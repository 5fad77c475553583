using UnityEngine;

public class ShopAkindo : MonoBehaviour
{
	public TextMeshHelper m_AkindoText;

	public TextMeshHelper m_PriceText;

	public TextMeshHelper m_NameText;

	public exSprite m_IconTexture;

	public GameObject m_BuyButton;

	public GameObject m_NotBuyButton;

	public TextMeshHelper m_BuyButtonText;

	public TextMeshHelper m_NotBuyButtonText;

	public exSprite m_PriceIcon;

	public Color BLACK = Color.white;

	public Color BROWN = Color.white;

	public Color RED = Color.white;

	public Color BLUE = Color.white;

	public Color YELLOW = Color.white;

	private int m_Price;

	public TextMeshHelper m_OptionInvolvedWithCatText;

	public GameObject m_OptionInvolvedWithCat;

	public ExtendShopIconManager m_ExtendShopIcon;

	private Vector3[] m_ButtonPosition = new Vector3[2]
	{
		new Vector3(150f, -175f, -1f),
		new Vector3(0f, -175f, -1f)
	};

	private Vector3[] m_ExtendShopIconPosition = new Vector3[4]
	{
		new Vector3(-255f, 85f, -1f),
		new Vector3(-255f, 85f, -1f),
		new Vector3(-255f, 85f, -1f),
		new Vector3(-255f, 85f, -1f)
	};

	private Vector3[] m_ExtendShopIconScale = new Vector3[4]
	{
		new Vector3(0.75f, 0.75f, 1f),
		new Vector3(0.65f, 0.65f, 1f),
		new Vector3(0.65f, 0.65f, 1f),
		new Vector3(0.6f, 0.6f, 1f)
	};

	private Vector3[] m_ShopBgPosition = new Vector3[4]
	{
		new Vector3(50f, -75f, 1f),
		new Vector3(50f, -75f, 1f),
		new Vector3(50f, -75f, 1f),
		new Vector3(50f, -75f, 1f)
	};

	private Vector3[] m_PricePosition = new Vector3[8]
	{
		new Vector3(120f, -20f, -1f),
		new Vector3(100f, -20f, -1f),
		new Vector3(80f, -20f, -1f),
		new Vector3(60f, -20f, -1f),
		new Vector3(40f, -20f, -1f),
		new Vector3(20f, -20f, -1f),
		new Vector3(0f, -20f, -1f),
		new Vector3(0f, -20f, -1f)
	};

	private void Start()
	{
	}

	private void Update()
	{
	}

	public void SetUI(ItemList item, AkindoShopType type)
	{
		ItemListParam itemList = GameController.sInstance.m_ItemList;
		if (type == AkindoShopType.BUY)
		{
			if (itemList.Param[(int)item].IsSiloItem)
			{
				m_AkindoText.SetTextByKeyString("AKINDO_LOST_PURCHASE_TEXT");
			}
			else
			{
				m_AkindoText.SetTextByKeyString("AKINDO_PURCHASE_TEXT");
			}
			m_NotBuyButtonText.SetTextByKeyString("SHOP_NOTBUY");
			m_BuyButtonText.SetTextByKeyString("SHOP_BUY");
			m_BuyButton.SetActive(true);
			// The type value indexes m_ButtonPosition, so BUY and the other type must map to 0 and
			// 1.
			m_BuyButton.transform.localPosition = m_ButtonPosition[(int)type];
			m_NotBuyButton.SetActive(true);
			m_PriceIcon.gameObject.SetActive(true);
			m_PriceText.gameObject.SetActive(true);
			m_Price = GameController.GetPrice(item);
			// Default currency icon; replaced below when GetPrice returns -1, meaning the price
			// comes from the item's Ruby field instead.
			m_PriceIcon.SetSprite(m_PriceIcon.atlas, m_PriceIcon.atlas.GetIndexByName("Item401"));
			if (m_Price == -1)
			{
				m_Price = itemList.Param[(int)item].Ruby;
				m_PriceIcon.SetSprite(m_PriceIcon.atlas, m_PriceIcon.atlas.GetIndexByName("Item400"));
			}
			m_PriceText.SetText(m_Price.ToString());
			m_NameText.SetTextByKeyString(itemList.Param[(int)item].ObjectName.ToString());
			m_NameText.transform.localPosition = new Vector3(140f, 60f, -2f);
			int iconBaseIndex = m_IconTexture.atlas.GetIndexByName("Item000");
			// Icon sprites are assumed to sit in the atlas consecutively after Item000 in ItemList
			// order.
			m_IconTexture.SetSprite(m_IconTexture.atlas, iconBaseIndex + (int)item);
			m_IconTexture.color = Color.white;
			GameController.ColorVariationDeco(item, m_IconTexture);
			float longerSide = 0f;
			float iconScale = 0f;
			// Scale so the larger side of the sprite becomes 180 units; for a 90x60 sprite the
			// factor is 2.
			longerSide = ((!(m_IconTexture.width - m_IconTexture.height < 0f)) ? m_IconTexture.width : m_IconTexture.height);
			iconScale = 180f / longerSide;
			m_IconTexture.scale = new Vector2(iconScale, iconScale);
			m_IconTexture.gameObject.SetActive(true);
			m_ExtendShopIcon.gameObject.SetActive(false);
			// These special items overwrite texts set above, so this block must stay after the
			// generic setup.
			if (item == ItemList.NYANKO)
			{
				m_Price = GameController.GetPrice(item);
				m_PriceText.SetText(m_Price.ToString());
				m_AkindoText.SetTextByKeyString("AKINDO_PURCHASE_TEXT2");
				m_NotBuyButtonText.SetTextByKeyString("SHOP_NOTMOVE");
				m_BuyButtonText.SetTextByKeyString("SHOP_MOVE");
				m_NameText.SetTextByKeyString("SHOP_MOVE_NAME");
			}
			else if (item == ItemList.EXTENDSHOP)
			{
				m_ExtendShopIcon.gameObject.SetActive(true);
				m_Price = GameController.GetPrice(item);
				m_PriceText.SetText(m_Price.ToString());
				m_AkindoText.SetTextByKeyString("AKINDO_EXTEND_SHOP_TEXT");
				m_NotBuyButtonText.SetTextByKeyString("SHOP_NOTEXTEND");
				m_BuyButtonText.SetTextByKeyString("SHOP_EXTEND");
				m_NameText.SetTextByKeyString("EXTENDTITLE");
				m_IconTexture.gameObject.SetActive(false);
				m_ExtendShopIcon.UISet();
			}
			else if (itemList.Param[(int)item].ShopType == ShopType.DECORATION || itemList.Param[(int)item].ShopType == ShopType.SEASON || itemList.Param[(int)item].ShopType == ShopType.NONSEASON)
			{
				// Items already owned and in the box turn into a put-back offer: the price icon is
				// hidden and the name moved down 55 units.
				if (PlayerController.InBox(itemList.Param[(int)item].ObjectName))
				{
					m_PriceIcon.gameObject.SetActive(false);
					m_NameText.transform.localPosition += 55f * Vector3.down;
					m_AkindoText.SetTextByKeyString("AKINDO_REPOSIT");
					m_NotBuyButtonText.SetTextByKeyString("SHOP_NOTPUT");
					m_BuyButtonText.SetTextByKeyString("SHOP_PUT");
				}
			}
			// Shrink the name font for longer names: up to 13 chars size 11, 14 to 16 size 9, over
			// 16 size 8.
			float nameLength = (float)m_NameText.GetComponent<TextMesh>().text.Length;
			if (16f >= nameLength && nameLength > 13f)
			{
				m_NameText.GetComponent<TextMesh>().characterSize = 9f;
			}
			else if (nameLength > 16f)
			{
				m_NameText.GetComponent<TextMesh>().characterSize = 8f;
			}
			else
			{
				m_NameText.GetComponent<TextMesh>().characterSize = 11f;
			}
		}
		else
		{
			m_AkindoText.SetTextByKeyString("AKINDO_LOST_PRESENT_TEXT");
			m_BuyButtonText.SetTextByKeyString("SHOP_GET");
			m_BuyButton.SetActive(true);
			m_BuyButton.transform.localPosition = m_ButtonPosition[(int)type];
			m_NotBuyButton.SetActive(false);
			m_PriceText.gameObject.SetActive(true);
			m_Price = GameController.GetPrice(item);
			m_PriceText.SetText(m_Price.ToString());
			m_NameText.SetTextByKeyString(itemList.Param[(int)item].ObjectName.ToString());
			m_NameText.transform.localPosition = new Vector3(140f, 60f, -2f);
			float nameLength = (float)m_NameText.GetComponent<TextMesh>().text.Length;
			if (16f >= nameLength && nameLength > 13f)
			{
				m_NameText.GetComponent<TextMesh>().characterSize = 9f;
			}
			else if (nameLength > 16f)
			{
				m_NameText.GetComponent<TextMesh>().characterSize = 8f;
			}
			else
			{
				m_NameText.GetComponent<TextMesh>().characterSize = 11f;
			}
			m_IconTexture.gameObject.SetActive(true);
			m_IconTexture.color = Color.white;
			m_PriceIcon.SetSprite(m_PriceIcon.atlas, m_PriceIcon.atlas.GetIndexByName("Item401"));
			m_ExtendShopIcon.gameObject.SetActive(false);
			int iconBaseIndex = m_IconTexture.atlas.GetIndexByName("Item000");
			m_IconTexture.SetSprite(m_IconTexture.atlas, iconBaseIndex + (int)item);
			float longerSide = 0f;
			float iconScale = 0f;
			longerSide = ((!(m_IconTexture.width - m_IconTexture.height < 0f)) ? m_IconTexture.width : m_IconTexture.height);
			iconScale = 180f / longerSide;
			m_IconTexture.scale = new Vector2(iconScale, iconScale);
		}
		// Price icon shifts left 20 units per extra digit; 7 and 8 digits share the same spot, and
		// longer prices, including a negative one, leave the icon where it was.
		int priceDigits = m_Price.ToString().Length;
		switch (priceDigits)
		{
		case 1:
			m_PriceIcon.transform.localPosition = m_PricePosition[priceDigits - 1];
			break;
		case 2:
			m_PriceIcon.transform.localPosition = m_PricePosition[priceDigits - 1];
			break;
		case 3:
			m_PriceIcon.transform.localPosition = m_PricePosition[priceDigits - 1];
			break;
		case 4:
			m_PriceIcon.transform.localPosition = m_PricePosition[priceDigits - 1];
			break;
		case 5:
			m_PriceIcon.transform.localPosition = m_PricePosition[priceDigits - 1];
			break;
		case 6:
			m_PriceIcon.transform.localPosition = m_PricePosition[priceDigits - 1];
			break;
		case 7:
			m_PriceIcon.transform.localPosition = m_PricePosition[priceDigits - 1];
			break;
		case 8:
			m_PriceIcon.transform.localPosition = m_PricePosition[priceDigits - 1];
			break;
		}
		OptionCheck(item);
	}

	public void OptionCheck(ItemList item)
	{
		// Hidden first so a previous item's cat note does not carry over when the dialog is
		// reused.
		m_OptionInvolvedWithCat.gameObject.SetActive(false);
		if (GameController.sInstance.m_ItemList.Param[(int)item].InvolvedWithCatFalg)
		{
			m_OptionInvolvedWithCat.SetActive(true);
			m_OptionInvolvedWithCatText.SetTextByKeyString("SHOPADDCATTEXT");
		}
	}
}
