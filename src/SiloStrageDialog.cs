using UnityEngine;
/// <summary>
/// サイロ保管ダイアログに制御している スクロール機能追加
/// </summary>

public class SiloStrageDialog : PanelManager {
		//道具表示用
		//===================

		public exClipping m_Clipping;
		/// <summary>
		/// The list's local y is its scroll offset: 0 is the top rest position and m_ScrollerEnd
		/// the bottom one.
		/// </summary>
		public GameObject m_ItemList;
		public exSprite m_MeterInner;
		private Vector3 m_InitMousePos; //初期位置取得用
		private bool m_isOverScroll;
		private float m_ScrollerEnd;
		private bool m_PressFlag;
		protected override void StartOpen() {
		}
		protected override void Open() {
			m_ItemList.transform.localPosition = new Vector3(0, 0, -10);
		}
		protected override void FinishOpen() {
			// The items read their counts once, in Start; each opening shows the current ones.
			foreach (ShutterItemManager item in m_ItemList.GetComponentsInChildren<ShutterItemManager>(true)) {
				item.SetItemCount(PlayerController.GetItemCount(item.m_ItemList));
			}
		}
		protected override void Opened() {
			// Runs every frame while open; while the list is outside its range after a release,
			// each frame pulls it a further step back.
			CheckTouch();
			if(m_isOverScroll){
				OverScrollCheck();
			}
			//OverScrollCheckと既存処理との複合処理
			//下記がないと初めのタップ時に既存処理が動いてしまい、オーバースクロールが戻らない
			if(PanelManager.sInstance.m_LastTouchObj != this.m_ItemList){
				OverScrollCheck();
				// Re-anchoring the grab point each frame keeps the first drag from jumping the
				// list back to an older anchor.
				this.m_InitMousePos = Input.mousePosition - m_ItemList.transform.localPosition;
			}
		}
		protected override void StartClose() {
		}
		protected override void Close() {
		}
		protected override void FinishClose() {
			m_MeterInner.offset = Vector2.zero;
		}
		public void ButtonPressed( ButtonManager iButton )
		{
			this.m_PressFlag = true;

			switch(iButton.name) {
			case "ItemList":
				// Stores the finger's offset from the list so the drag moves the list by the
				// finger's travel, not to the finger's position.
				m_InitMousePos = Input.mousePosition - m_ItemList.transform.localPosition;
				break;
			default:
				break;
			}
		}

		public void ButtonScrolled( ButtonManager iButton )
		{
			switch(iButton.name) {
			case "ItemList":
				if(m_PressFlag){
					m_ItemList.transform.localPosition = new Vector3(0, -(m_InitMousePos - Input.mousePosition).y, -10);
				}else{
					//スクロール終了後本位置とずれて次の動作を行った場合補正させる
					m_InitMousePos = Input.mousePosition - m_ItemList.transform.localPosition;
					m_PressFlag = true;
				}
				
				break;
			default:
				break;
			}
		}

		public override void ButtonReleased( ButtonManager iButton )
		{
			m_PressFlag = false;

			switch(iButton.name) {
			case "CloseButton":
                UIController.CloseDialog(this.name);

				break;
			case "ItemList":
				m_isOverScroll = true;
				// The farthest scroll is the content height minus the visible height; a 600 tall
				// collider in a 400 tall clip gives 200.
				m_ScrollerEnd = m_ItemList.GetComponent<BoxCollider>().size.y - m_Clipping.height;
				OverScrollCheck();
				break;
			default:
				break;
			}
		}
		/// <summary>
		/// Walks the whole child tree recursively so that nested planes are clipped too.
		/// </summary>
		public void Clipping(GameObject clipping) {
			foreach (Transform child in clipping.transform) {
				exPlane plane = child.GetComponent<exPlane>();
				if (plane != null) {
					m_Clipping.AddPlane(plane);
				}
				Clipping(child.gameObject);
			}
		}
		//! オーバースクロールを確認
		public void OverScrollCheck(){
			
			Vector3 pos = m_ItemList.transform.localPosition;
			
			if(pos.y < 0){
				// Eases 10% of the gap per call and snaps once within 0.1, so the list settles
				// exactly on 0.
				m_ItemList.transform.localPosition = Vector3.Lerp(pos ,new Vector3(0,0,-10), (pos.y > - 0.1)?1f:0.1f);
			}else if(pos.y > m_ScrollerEnd){
				m_ItemList.transform.localPosition = Vector3.Lerp(pos , new Vector3(0,m_ScrollerEnd,-10), (pos.y - m_ScrollerEnd < 0.1)?1f:0.1f);
			}else{
				//完全に元に戻ったらオーバースクロール状態フラグを戻す
				if(m_isOverScroll){
					// The exact comparison works because the Lerp calls above snap to the bounds
					// at the end.
					if(pos.y == 0 || pos.y == m_ScrollerEnd){
						m_isOverScroll = false;
					}

				}
			}
		}
}
