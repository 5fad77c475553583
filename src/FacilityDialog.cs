#define DEBUG
using UnityEngine;
using System.Collections.Generic;


/// <summary>
/// Dialog listing the products a processing facility can make; production starts once every
/// material slot has been delivered.
/// </summary>
public class FacilityDialog : PanelManager {

	public GameObject[]	m_FacilityItemBtnList;
	public exSprite[]	m_FacilityIconList;
	public exSpriteFont[]	m_FacilityTimeList;
	public List<ItemList>	m_ItemList;
	public List<ItemList>	m_MaterialList;
	public exSprite[]	m_FacilityMaterialList;
	public ItemList		m_SelectionItem;


	private int			m_FacilityId;
	private ProcessingFacilityManager	m_Manager;
	/// <summary>
	/// One flag per material slot, parallel to m_MaterialList; sized 6, so a product needing more
	/// than 6 material units would overrun it.
	/// </summary>
	private bool[]		m_ClearMaterial = new bool [6];

#region Dialog AnimationFunction
	protected override void StartOpen() {
	}

	protected override void Open() {
	}

	protected override void FinishOpen() {
	}

	protected override void Opened() {
		CheckTouch();
	}

	protected override void StartClose() {
	}

	protected override void Close() {
	}

	protected override void FinishClose() {
		// Lists are replaced on close so the next SetFacilityInfo and SelectFacilityItem start
		// empty instead of appending to the previous facility's entries.
		m_ItemList = new List <ItemList>();
		m_MaterialList = new List <ItemList>();
	}
#endregion


#region Button Function
	public void ButtonPressed(ButtonManager iButton) {
		switch (iButton.name) {
			default:
				break;
		}
	}

	public void ButtonScrolled(ButtonManager iButton) {
		switch(iButton.name) {
			default:
				break;
		}
	}

	public override void ButtonReleased(ButtonManager iButton) {
		// Button names "Btn_0", "Btn_1"... map by index onto m_ItemList, so button order must
		// match the order SetFacilityInfo added items.
		for (int i = 0; i < m_FacilityItemBtnList.Length; i++) {
			if (iButton.name == "Btn_" + i.ToString()) {
				m_SelectionItem = m_ItemList[i];
				SelectFacilityItem(m_SelectionItem);
			}
		}

		switch(iButton.name) {
			case "CloseButton":

				UIController.CloseDialog(name);

				break;
			default:
				break;
		}
	}
#endregion

	/// <summary>
	/// Fills material slots in order Material_0..Material_4, one slot per required unit; e.g.
	/// counts 2 and 1 fill slots 0,1 with Material_0 and slot 2 with Material_1, then hide the
	/// rest.
	/// </summary>
	public void SelectFacilityItem(ItemList parentItem) {
		ItemListParam list = GameController.sInstance.m_ItemList;
		exAtlas	atlas = m_FacilityMaterialList[0].atlas;
		// Icons are found by offset from "Item000", so the atlas must hold item sprites
		// contiguously in ItemList order.
		int	itemIconIndex = atlas.GetIndexByName("Item000");
		int i = 0;
		m_MaterialList.Clear();
		m_ClearMaterial = new bool [6];

		if (list.Param[ (int)parentItem].Material_0 != ItemList.NONE) {
			for(int j = 0; j < list.Param[ (int)parentItem].MaterialCount_0; j++) {
				m_FacilityMaterialList[i].gameObject.SetActive(true);
				m_FacilityMaterialList[i].SetSprite(atlas, itemIconIndex + (int)list.Param[ (int)parentItem].Material_0);
				// Black marks a material not yet delivered; SetPlayerItemCount turns it white.
				m_FacilityMaterialList[i].color = Color.black;
				m_MaterialList.Add( list.Param[ (int)parentItem].Material_0);
				i++;
			}
		}
		if (list.Param[ (int)parentItem].Material_1 != ItemList.NONE) {
			for(int j = 0; j < list.Param[ (int)parentItem].MaterialCount_1; j++) {
				m_FacilityMaterialList[i].gameObject.SetActive(true);
				m_FacilityMaterialList[i].SetSprite(atlas, itemIconIndex + (int)list.Param[ (int)parentItem].Material_1);
				m_FacilityMaterialList[i].color = Color.black;
				m_MaterialList.Add( list.Param[ (int)parentItem].Material_1);
				i++;
			}
		}
		if (list.Param[ (int)parentItem].Material_2 != ItemList.NONE) {
			for(int j = 0; j < list.Param[ (int)parentItem].MaterialCount_2; j++) {
				m_FacilityMaterialList[i].gameObject.SetActive(true);
				m_FacilityMaterialList[i].SetSprite(atlas, itemIconIndex + (int)list.Param[ (int)parentItem].Material_2);
				m_FacilityMaterialList[i].color = Color.black;
				m_MaterialList.Add( list.Param[ (int)parentItem].Material_2);
				i++;
			}
		}
		if (list.Param[ (int)parentItem].Material_3 != ItemList.NONE) {
			for(int j = 0; j < list.Param[ (int)parentItem].MaterialCount_3; j++) {
				m_FacilityMaterialList[i].gameObject.SetActive(true);
				m_FacilityMaterialList[i].SetSprite(atlas, itemIconIndex + (int)list.Param[ (int)parentItem].Material_3);
				m_FacilityMaterialList[i].color = Color.black;
				m_MaterialList.Add( list.Param[ (int)parentItem].Material_3);
				i++;
			}
		}
		if (list.Param[ (int)parentItem].Material_4 != ItemList.NONE) {
			for(int j = 0; j < list.Param[ (int)parentItem].MaterialCount_4; j++) {
				m_FacilityMaterialList[i].gameObject.SetActive(true);
				m_FacilityMaterialList[i].SetSprite(atlas, itemIconIndex + (int)list.Param[ (int)parentItem].Material_4);
				m_FacilityMaterialList[i].color = Color.black;
				m_MaterialList.Add( list.Param[ (int)parentItem].Material_4);
				i++;
			}
		}
		// Continues from the last filled slot to hide leftover icons from a previously selected
		// product.
		for( ; i < m_FacilityMaterialList.Length; i++) {
			m_FacilityMaterialList[i].gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Marks every slot holding the delivered item as cleared; when all slots are cleared,
	/// production of the selected item starts and the dialog closes.
	/// </summary>
	public void SetPlayerItemCount(ItemList item) {
		int	count = PlayerController.GetItemCount( item);
		int	clearMaterial = 0;


		for (int i = 0; i < m_MaterialList.Count; i++) {
			if (( m_MaterialList[i] == item)) {
				m_FacilityMaterialList[i].color = Color.white;
				m_ClearMaterial[i] = true;
			}
			// Counts flags set by earlier calls too, so deliveries accumulate across calls until
			// every slot is cleared.
			if (m_ClearMaterial[i]) {
				clearMaterial++;
			}
		}
		// With an empty m_MaterialList this is 0 == 0, so a product without materials starts at
		// the first call.
		if (m_MaterialList.Count == clearMaterial) {
			m_Manager.SetItem( (int)m_SelectionItem);
			UIController.CloseDialog(name);
			m_Manager.m_FacilityChara.gameObject.SetActive(true);
			m_Manager.m_FacilityChara.PlayAnimation ( m_Manager.m_ProcessingFacilityId);
			TouchController.sInstance.GoCat( "FACIRITY");
		}
	}


	public void SetFacilityInfo( ProcessingFacilityManager facility) {
		m_Manager = facility;
		m_FacilityId = facility.m_ProcessingFacilityId;

		ItemListParam	itemParam = GameController.sInstance.m_ItemList;
		exAtlas	atlas = m_FacilityIconList[0].atlas;
		int	itemIconIndex = atlas.GetIndexByName("Item000");
		int	count = 0;

		// Slot count grows with each matching product; more matches than icon slots would index
		// past the arrays.
		for (int i = 0; i < itemParam.Param.Length; i++) {
			if( itemParam.Param[i].FacilityId == m_FacilityId) {
				m_FacilityIconList[count].SetSprite(atlas, itemIconIndex + (int)itemParam.Param[i].ObjectName);
				m_FacilityTimeList[count].text = GameController.sInstance.ConvertTimer((int)itemParam.Param[i].WaitTime);
				m_ItemList.Add(itemParam.Param[i].ObjectName);
				count++;
			}
		}
		// Only buttons with a product behind them stay active, keeping ButtonReleased indices
		// inside m_ItemList.
		for (int i = 0; i < m_FacilityItemBtnList.Length; i++) {
			if (i < count) {
				m_FacilityItemBtnList[i].SetActive(true);
			} else {
				m_FacilityItemBtnList[i].SetActive(false);
			}
		}
	}
}
