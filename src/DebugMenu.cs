using UnityEngine;
using System;
using System.IO;
using System.Collections.Generic;

public class DebugMenu : MonoBehaviour
{
	private bool				openDebugMenu;
	static public int			InputEnabled = 0;
	private string				countString = string.Empty;
	private int					selected;
	private string[]			texts;
	private Vector2				debugMenuScroll;
	private Vector2				scrollViewVector = Vector2.zero;

    private int                 screenshotCount = 0;
    private bool                enableScreenShotButton = false;
    [SerializeField]
    private Vector2             ssButtonPosition = new Vector2(510.0f, 100.0f);
    [SerializeField]
    private Vector2             ssButtonSize = new Vector2(100.0f, 150.0f);

    private bool show = true;

	// リモコン Awake or 明示的リセットで呼ばれるようにする(入力がおかしくなったら読んでもらえばOK)
	static public void ResetStaticValues()
	{
		InputEnabled = 0;
	}

	private void
		Awake()
	{
		// When the debug-menu property is false the panel removes itself before it ever draws.
		if (!Property.debugMenu) {
			GameObject.Destroy(gameObject);
		}
	}

	/// <summary>
	/// This button also closes the menu and releases its input hold, so the menu stays balanced
	/// with the increment made when it was opened.
	/// </summary>
	private bool
		ButtonAndCloseMenu(string label)
	{
		bool	pushed = GUILayout.Button(label);
		if (pushed) {
			this.openDebugMenu = false;
			--InputEnabled;
		}
		return pushed;
	}

	static public void
		SetEnabledInput()
	{
		// Colliders receive the opposite of enable: they are switched on only while the menu holds
		// input, so touches on the game underneath are caught.
		bool	enable = (InputEnabled <= 0);
		if (GameController.sInstance == null) { return; }
		TouchController touchController = GameController.sInstance.m_TouchController;
		if (touchController == null) { return; }
		_SetEnableBoxCollider(touchController.m_UICamera, !enable);
		_SetEnableBoxCollider(touchController.m_GameCamera, !enable);
	}
	/// <summary>
	/// Only the first BoxCollider found under the camera is toggled.
	/// </summary>
	static private void
		_SetEnableBoxCollider(Camera camera, bool enable)
	{
		if (camera == null) { return; }
		BoxCollider box = camera.GetComponentInChildren<BoxCollider>();
		if (box) {
			box.enabled = enable;
		}
	}


	/// <summary>
	/// The capture reads the whole screen back from the current frame buffer and writes a
	/// timestamped PNG, so two captures in the same second share a file name.
	/// </summary>
	private void
		_ScreenShot()
	{
		string				filename = "Screenshot_" + System.DateTime.Now.ToString("yyyy-MM-dd-HH-mm-ss") + ".png";
		int					width = Screen.width;
		int					height = Screen.height;
		Texture2D			tex = new Texture2D(width, height, TextureFormat.RGB24, false);
		tex.ReadPixels(new UnityEngine.Rect(0.0f, 0.0f, width, height), 0, 0);

		tex.Apply();

		byte[]				png = tex.EncodeToPNG();
		string				path = "/sdcard/Pictures/Screenshots/" + filename;
		using (FileStream fs = File.OpenWrite(path))
		{
			fs.Write(png, 0, png.Length);
		}
	}

	void OnGUI()
	{
		// GUI coordinates are laid out for a 480x320 design; scaling by screen height makes a
		// 640-pixel-tall screen draw everything at 2x, so every Rect below is in design units
		// rather than pixels.
		float	scale = Screen.height / 320.0f;                     // 解像度設計(横:480, 縦:320)
		GUI.matrix = Matrix4x4.TRS(Vector3.zero, Quaternion.identity, new Vector3(scale, scale, 1.0f));

        {
            Vector3     campos = GameCamera.Position;
            // The hidden toggle in the corner appears only while the camera is past this corner of
            // the map, which keeps it out of ordinary play.
            if(campos.x < -50.0f && campos.y < -25.0f)
            {
                if (GUI.Button(new Rect(0.0f, 270.0f, 50.0f, 50.0f), ""))
                {
                    this.show = this.show ^ true;
                }
            }
        }
		// While hidden, input is not re-evaluated here, so the collider state stays as it was last
		// set.
		if (!this.show) { return; }
		DebugMenu.SetEnabledInput();


		// A screenshot takes several frames: the panel stops drawing while the counter runs down
		// from 10, and the capture happens at 5, so the frames read back no longer show this menu.
		if (this.screenshotCount > 0)
		{
			--this.screenshotCount;
			if (this.screenshotCount == 5)
			{
				this._ScreenShot();
			}
			return;
		}
		else
		{
			Rect    rect = new Rect(216.666f, 0.000f, 100.000f, 20.000f);
            if (this.enableScreenShotButton)
            {
                Rect    ssRect = new Rect(this.ssButtonPosition.x, this.ssButtonPosition.y, this.ssButtonSize.x, this.ssButtonSize.y);
                if (GUI.Button(ssRect, "SS") || Input.GetKeyDown("space"))
                {
                    // Setting the counter and returning at once hides the panel starting from the
                    // next frame; the capture itself runs five frames later.
                    this.screenshotCount = 10;
                    return;
                }
            }

			float	cWidth = 75;

			if (this.openDebugMenu)
			{
				if (GUI.Button(rect, "Close"))
				{
					this.openDebugMenu = false;
					--InputEnabled;
				}


				// Both pixel sizes are ints, so this division truncates before it becomes a float;
				// a 1920x1080 camera gives a ratio of 1 rather than 1.78.
				float	ratio = (Camera.main.pixelWidth / Camera.main.pixelHeight);
				float	margin = 10.0f;
				//画面サイズから計算
				Rect DebugMenuRect = new Rect(margin, 30.0f, 320.0f*ratio - margin - margin, 270.0f);


				Rect	box = new Rect(DebugMenuRect.x - 10.0f, DebugMenuRect.y - 10.0f, DebugMenuRect.width + 20.0f, DebugMenuRect.height + 20.0f);
				GUI.Box(box, "");
				GUI.Box(box, "");



				GUILayout.BeginArea(DebugMenuRect);

				debugMenuScroll = GUILayout.BeginScrollView(debugMenuScroll, GUILayout.Width(DebugMenuRect.width), GUILayout.Height(DebugMenuRect.height));



				GUILayout.BeginHorizontal();



				GUILayout.Label("Time", GUILayout.MaxWidth(cWidth));
				long time = 0;
				if (ButtonAndCloseMenu("+1m")) {
					time = 60;
				}
				if (ButtonAndCloseMenu("+10m")) {
					time = 600;
				}
				if (ButtonAndCloseMenu("+1h")) {
					time = 3600;
				}
				if (ButtonAndCloseMenu("+10h")) {
					time = 36000;
				}
				if (ButtonAndCloseMenu("+1d")) {
					time = 86400;
				}
				if (time > 0) {
					// Seconds are multiplied by 10,000,000, which is the 100-nanosecond tick unit;
					// one minute adds 600,000,000. The product is computed in long, so a full day
					// does not overflow.
					GameController.sInstance.m_DeltaTime += time * 1000 * 1000 * 10;
				}



				GUILayout.EndHorizontal();

				GUILayout.BeginHorizontal();
				GUILayout.Label("TimeScale", GUILayout.MaxWidth(cWidth));
				if (ButtonAndCloseMenu("x0.1")) {
					Time.timeScale = 0.1f;
				}
				if (ButtonAndCloseMenu("x1")) {
					Time.timeScale = 1f;
				}
				if (ButtonAndCloseMenu("x10")) {
					Time.timeScale = 10f;
				}
				if (ButtonAndCloseMenu("x100")) {
					Time.timeScale = 100f;
				}
				GUILayout.EndHorizontal();

				GUILayout.BeginHorizontal();
				GUILayout.Label("Money", GUILayout.MaxWidth(cWidth));
				int		money = 0;
				if (ButtonAndCloseMenu("=0")) {
					// Adding the negative of the current balance brings money to zero through the
					// same add path the other buttons use.
					money = -PlayerController.GetMoney();
				}
				if (ButtonAndCloseMenu("+1000")) {
					money = 1000;
				}
				if (ButtonAndCloseMenu("+99999999")) {
					money = 99999999;
				}
				if (money != 0) {
					// The real value and the dummy value are both changed by the same amount so
					// the two stay consistent; changing only one of them would make them disagree.
					PlayerController.AddMoney(money, false);
					PlayerController.AddDummyMoney(money, true);
				}
				GUILayout.EndHorizontal();

				GUILayout.BeginHorizontal();
				GUILayout.Label("Ruby", GUILayout.MaxWidth(cWidth));
				if (ButtonAndCloseMenu("+20")) {
					WebRequest.sInstance.AddRuby("20", false);
				}
				if (ButtonAndCloseMenu("+200")) {
					WebRequest.sInstance.AddRuby("200", false);
				}
				if (ButtonAndCloseMenu("+2000")) {
					WebRequest.sInstance.AddRuby("2000", false);
				}
				GUILayout.EndHorizontal();

				GUILayout.BeginHorizontal();
				GUILayout.Label("Level", GUILayout.MaxWidth(cWidth));
				int		level = -1;
				if (ButtonAndCloseMenu("+1")) {
					level = 1;
				}
				if (ButtonAndCloseMenu("+3")) {
					level = 3;
				}
				if (ButtonAndCloseMenu("+5")) {
					level = 5;
				}
				if (ButtonAndCloseMenu("+10")) {
					level = 10;
				}
				if (ButtonAndCloseMenu("+30")) {
					level = 30;
				}
				if (level > 0) {
					GameController.DeBugAddLevel(level);
				}
				GUILayout.EndHorizontal();

				//Shop Level用のデバッグメニュー
				GUILayout.BeginHorizontal();
				GUILayout.Label("ShopLevel", GUILayout.MaxWidth(cWidth));
				int shoplevel = -1;
				if (ButtonAndCloseMenu("+1")) {
					shoplevel = 1;
				}
				if (shoplevel > 0) {
					ShopLevelController.DebugAddShopLevel();
				}
				GUILayout.EndHorizontal();
				//Shop Levelのデバッグメニュー終了

				GUILayout.BeginHorizontal();
				GUILayout.Label("Exp", GUILayout.MaxWidth(cWidth));
				if (ButtonAndCloseMenu("+100")) {
					PlayerController.AddExperience(100);
					PlayerController.AddDummyExperience(100);
				}
				if (ButtonAndCloseMenu("+500")) {
					PlayerController.AddExperience(500);
					PlayerController.AddDummyExperience(500);
				}
				if (ButtonAndCloseMenu("+1000")) {
					PlayerController.AddExperience(1000);
					PlayerController.AddDummyExperience(1000);
				}
				if (ButtonAndCloseMenu("+next-1")) {
					// Each counter gets its own gap to the next level minus one, so one more point
					// of experience levels up from either copy.
					PlayerController.AddExperience(PlayerController.GetNextLevelExperience() - PlayerController.GetExperience() - 1);
					PlayerController.AddDummyExperience(PlayerController.GetDummyNextLevelExperience() - PlayerController.GetDummyExperience() - 1);
				}
				GUILayout.EndHorizontal();

				GUILayout.BeginVertical();

				GUILayout.BeginHorizontal();
				GUILayout.Label("Cat Add", GUILayout.MaxWidth(cWidth));
				// Cats are placed at the camera position once it has been normalised, so new cats
				// appear where the tester is looking.
				int catcount = 0;

				if (ButtonAndCloseMenu("+1")) {
					catcount = 1;
				}
				if (ButtonAndCloseMenu("+10")) {
					catcount = 10;
				}
				if (ButtonAndCloseMenu("+50")) {
					catcount = 50;
				}
				Vector3 catpos = CharacterStateBase.NormalizePosition(GameCamera.Position);
				for (int i = 0; i < catcount; ++i) {
					Character cat = CatController.PurchaseNewCat();
					cat.transform.localPosition = catpos;
				}
				if(ButtonAndCloseMenu("Neet Cat Leave"))
				{
					CatController.DebugRemoveNeetCat();
				}

				GUILayout.EndHorizontal();

				GUILayout.BeginHorizontal();
				GUILayout.Label("Cat Jump To Center");
				int catJump = 0;
				if (ButtonAndCloseMenu("x1")) {
					catJump = 1;
				}
				if (ButtonAndCloseMenu("x5")) {
					catJump = 5;
				}
				if (ButtonAndCloseMenu("xAllFreeCat")) {
					// A value of -1 is passed on to mean every free cat instead of a fixed number.
					catJump = -1;
				}

				if (catJump != 0) {
					CatController.JumpFreeCat(catJump, GameCamera.Position);
				}
				GUILayout.EndHorizontal();
				GUILayout.EndVertical();

				GUILayout.BeginHorizontal();
				GUILayout.Label("Item");
				scrollViewVector = GUILayout.BeginScrollView(scrollViewVector, GUILayout.Width(200), GUILayout.Height(150));

				selected = GUILayout.SelectionGrid(selected, texts, 1);

				GUILayout.EndScrollView();

				GUILayout.BeginVertical();
				countString = GUILayout.TextField(countString);
				if (GUILayout.Button("+5")) {
					// The selection is looked up by name because texts is sorted alphabetically,
					// so its index does not match the enum order. Because texts is filled only
					// when the menu opens, the menu has to be opened before the grid has anything
					// in it.
					ItemList select = (ItemList)ItemList.Parse(typeof(ItemList), texts[selected]);
					PlayerController.AddItemCount(select, 5);
					if(GameController.sInstance.m_ItemList.Param[(int)select].ShopType == ShopType.DECORATION ||
					   GameController.sInstance.m_ItemList.Param[(int)select].ShopType == ShopType.NONSEASON ||
					   GameController.sInstance.m_ItemList.Param[(int)select].ShopType == ShopType.SEASON)
					{
						// Decoration and seasonal items also need one box entry per unit added, on
						// top of the item count.
						for (int i = 0; i < 5; ++i)
						{
							PlayerController.AddBoxItemList(select, 1);
						}
					}

				}
				if (GUILayout.Button("+10")) {
					ItemList select = (ItemList)ItemList.Parse(typeof(ItemList), texts[selected]);
					PlayerController.AddItemCount(select, 10);
					if (GameController.sInstance.m_ItemList.Param[(int)select].ShopType == ShopType.DECORATION ||
						GameController.sInstance.m_ItemList.Param[(int)select].ShopType == ShopType.NONSEASON ||
						GameController.sInstance.m_ItemList.Param[(int)select].ShopType == ShopType.SEASON)
					{
						for (int i = 0; i < 10; ++i)
						{
							PlayerController.AddBoxItemList(select, 1);
						}
					}

				}
				GUILayout.EndVertical();

				GUILayout.BeginVertical();
				if (GUILayout.Button("ADD")) {
					int count;
					// Text that is not a number counts as zero, so that press adds nothing.
					if (!int.TryParse(countString, out count)) {
						count = 0;
					}
					ItemList select = (ItemList)ItemList.Parse(typeof(ItemList), texts[selected]);
					PlayerController.AddItemCount(select, count);
					if (GameController.sInstance.m_ItemList.Param[(int)select].ShopType == ShopType.DECORATION ||
						GameController.sInstance.m_ItemList.Param[(int)select].ShopType == ShopType.NONSEASON ||
						GameController.sInstance.m_ItemList.Param[(int)select].ShopType == ShopType.SEASON)
					{
						for (int i = 0; i < count; ++i)
						{
							PlayerController.AddBoxItemList(select, 1);
						}
					}
				}

				if (ButtonAndCloseMenu("All Item +99")) {
					foreach (ItemList i in ItemList.GetValues(typeof(ItemList))) {
						// NONE is left out; every other enum value is used as an index into Param,
						// so Param needs an entry for each of them.
						if (i == ItemList.NONE) {
							continue;
						}
						PlayerController.AddItemCount(i, 99);
						if (GameController.sInstance.m_ItemList.Param[(int)i].ShopType == ShopType.DECORATION ||
							GameController.sInstance.m_ItemList.Param[(int)i].ShopType == ShopType.SEASON ||
							GameController.sInstance.m_ItemList.Param[(int)i].ShopType == ShopType.NONSEASON)
						{
							for (int j = 0; j < 99; ++j)
							{
								PlayerController.AddBoxItemList(i, 1);
							}
						}
					}
				}

				if (ButtonAndCloseMenu("All Item Delete")) {
					foreach (ItemList i in ItemList.GetValues(typeof(ItemList))) {
						if (i == ItemList.NONE) {
							continue;
						}
						int have = PlayerController.GetItemCount(i);
						// Adding the negative of the current count sets it to zero, and box
						// entries are removed for the same item types that get them on add.
						PlayerController.AddItemCount(i, -have);
						if (GameController.sInstance.m_ItemList.Param[(int)i].ShopType == ShopType.DECORATION ||
							GameController.sInstance.m_ItemList.Param[(int)i].ShopType == ShopType.SEASON ||
							GameController.sInstance.m_ItemList.Param[(int)i].ShopType == ShopType.NONSEASON)
						{
							PlayerController.GetBox().Remove(i);
						}
					}
				}

				GUILayout.EndVertical();

				GUILayout.EndHorizontal();

				// Uptime is split into hours, minutes and seconds; 3725 seconds shows as 1h 2m 5s.
				int uptime = (int)Time.time;
				int h = (uptime / 3600);
				int m = (uptime - (h * 3600)) / 60;
				int s = uptime - (h * 3600) - (m * 60);

				GUILayout.BeginHorizontal();
				GUILayout.Label("Time");
				GUILayout.Label(h + "h  " + m + "m  " + s + "s");
				GUILayout.EndHorizontal();

				GUILayout.BeginHorizontal();
				GUILayout.Label("Web");
				if (GUILayout.Button("My")) {
					WebRequest.sInstance.GetUserData(false);
				}
				if (GUILayout.Button("Age")) {

					WebRequest.sInstance.GetUserAge((model) => {
						Debug.Log("success");
					}, () => {
						Debug.Log("failed");
					});
				}
				if (GUILayout.Button("SetAge")) {

					WebRequest.sInstance.UpdateUserAge(1990, 1, (model) => {
						Debug.Log("success");
					}, () => {
						Debug.Log("failed");
					});
				}
				if (GUILayout.Button("WebView")) {
					UIController.OpenWebView("/help/terms");
				}
				if (GUILayout.Button("ErrorCookie")) {
					WebRequest.sInstance.ErrorCookie();
				}
				GUILayout.EndHorizontal();

				GUILayout.BeginHorizontal();
				GUILayout.Label("Cookie:" + CookieManager.GetCookie().ToString());
				GUILayout.EndHorizontal();

				//Login BonusのTips
				GUILayout.BeginHorizontal();
				GUILayout.Label("ShowLoginBonus", GUILayout.MaxWidth(cWidth));
				if (ButtonAndCloseMenu("ShowLoginBonus")) {
					WebRequest.sInstance.StartLoginBonus("1", false);
				}
				GUILayout.EndHorizontal();
				//Login Bonusのtips終了

				GUILayout.BeginHorizontal();
                GUILayout.Label("ScreenShotButton", GUILayout.Width(cWidth));
                if (this.enableScreenShotButton)
                {
                    if (GUILayout.Button("  OFF  "))
                    {
                        this.enableScreenShotButton = this.enableScreenShotButton ^ true;
                    }
                }
                else
                {
                    if (GUILayout.Button("   ON  "))
                    {
                        this.enableScreenShotButton = this.enableScreenShotButton ^ true;
                    }
                }
				GUILayout.EndHorizontal();

				GUILayout.BeginHorizontal();
                GUILayout.Label("！！！触るな危険！！！", GUILayout.Width(cWidth));
				if (GUILayout.Button("Process Kill"))
				{
					Native.ProcessKillCommit();
				}
				if ( GUILayout.Button("Break Save & Process Kill") )
				{
					// This overwrites one fixed map cell before saving, so the next launch loads a
					// corrupted save and the recovery path can be tested. The process is then
					// killed right away so nothing rewrites the save first.
					MapController.m_MapGrid[899].m_ObjectType = (int)MapGridData.ObjectTypeList.BLOCK;//HomeBlock書き換え
					GameController.SaveAll();
					Native.ProcessKillCommit();
				}
				GUILayout.EndHorizontal();


				GUILayout.EndScrollView();
				GUILayout.EndArea();
			}
			else
			{
				if (GUI.Button(rect, "DebugMenu"))
				{
					this.openDebugMenu = true;
					// InputEnabled counts open menus. Opening adds one and each way of closing
					// takes one away; SetEnabledInput turns the camera colliders off while the
					// count is above zero, and the same call turns them on again.
					++InputEnabled;
					//リストの値を初期化
					itemset();
				}
			}
		}

	}

	//リストの中身を初期化
	public void
		itemset()
	{
		ItemListParam list = GameController.sInstance.m_ItemList;
        texts = new string[list.Param.Length];
		for (int i = 0; i < list.Param.Length; i++) {
			texts[i] = list.Param [i].ObjectName.ToString();
		}
		Array.Sort(texts);
	}
}
