/*
 * Runs the main farm scene as a single MonoBehaviour whose instance is published in the static
 * sInstance, which most static helpers dereference. Awake builds the item-name table and clears
 * notifications; Start then loads or creates the save, spawns starting objects on first run and
 * starts the web, backup and logging work. Purchases, saved-map rebuilds and star-rock respawns
 * all instantiate prefabs found by name, parent them under grouping objects and register them on
 * MapController's grid. Update drives the camera pan and zoom tweens from the flags and targets
 * that the SetCameraMove helpers fill in, and the pause, quit and terminate handlers save through
 * SaveAll. The class also holds the price, present and time-conversion formulas.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
public class GameController : MonoBehaviour
{
    /// <summary>
    /// Cap on the star rocks kept under m_StarRockBox: CreateStarRock returns early once the box
    /// holds this many children, and it clamps the number it creates in one call to this value.
    /// </summary>
    private const int ROCKSTAR_MAX_COUNT = 3;

    /// <summary>
    /// Hours of elapsed time per star rock. CreateStarRock divides the elapsed whole hours by this,
    /// so 100 hours gives 100 / 48 = 2 rocks.
    /// </summary>
    private const int ROCKSTAR_RESPAWN_TIME = 48;

    public Camera m_MainCamera;//メインカメラ

    public TouchController m_TouchController;//タッチコントローラー

    public GameObject m_FieldObj;//畑のプレハブ

    public GameObject m_FieldBox;//畑をまとめるオブジェクト

    public GameObject m_RockBox;//障害物の石をまとめるオブジェクト

    public GameObject m_BushBox;//障害物の茂みをまとめるオブジェクト

    public GameObject m_ChickenCoopBox; //ニワトリ小屋オブジェクトをまとめるオブジェクト

    public GameObject m_ApiaryBox; //ミツバチ小屋オブジェクトをまとめるオブジェクト

    public GameObject m_CowPastureBox; //牛小屋オブジェクトをまとめるオブジェクト

    public GameObject m_PigPenBox; //豚小屋オブジェクトをまとめるオブジェクト

    public GameObject m_CautionTextBox;//注意する畑UIを入れるオブジェクト

    public GameObject m_FacilityBox;//複合施設を纏めるオブジェクト

    public float m_ApproachCameraSize = 5f;//カメラを近づける度合い

    public ItemListParam m_ItemList;//商品情報

    public LevelController m_LevelController;//レベルデータ

    public OrderList m_OrderList;//注文データ

    public SpecialPresentRateParam m_SpecialPresentRateList; //10/22 スペシャルプレゼントデータ

    public GameObject m_SpriteCara;//ガチャ演出用キャラ

    public GameObject m_Tree; //木のオブジェクト(未使用)

    public GameObject m_TreeBox; //邪魔な木を纏めるオブジェクト

    public GameObject m_Game;//ゲームルートオブジェクト

    public GameObject m_UI;//UI表示オブジェクト

    public GameObject[] m_ItemPrefabs;//アイテムPrefab

    /// <summary>
    /// Seconds gathered by ServerRequestCheck outside island play. Once it passes 300 the user
    /// parameters are sent and it is set back to zero.
    /// </summary>
    private float m_ServerRequestTimer = 0f;

    /// <summary>
    /// Elapsed part of a pan, from 0 to 1. It is also the Lerp factor that CameraMove uses, so it
    /// must be set back to 0 before the next pan starts.
    /// </summary>
    private float m_CameraMoveDeltaTime;//カメラ移動用の時間取得
    private float m_CameraMoveRate;

    /// <summary>
    /// Elapsed part of a zoom, from 0 to 1. CameraSize uses it as its Lerp factor, and Update sets
    /// it back to 0 when the zoom ends.
    /// </summary>
    private float m_CameraSizeDeltaTime;//カメラサイズ変更用の時間取得

    /// <summary>
    /// Taken once in Awake, so a later change of resolution is not reflected here.
    /// </summary>
    public Vector2 m_Screen;//解像度(縦、横)

    public Transform m_FocusObject;//カメラのフォーカスオブジェクト

    /// <summary>
    /// Offset in DateTime ticks (100 ns units). GetNowTime adds it only when Property.debugMenu is
    /// on, which shifts every time calculation based on GetNowTime.
    /// </summary>
    public long m_DeltaTime;//使用レア抽選のデバック用デルタタイム

    public GameObject m_ValuableTreeBox;//高収益木まとめるオブジェクト

    public GameObject m_BalloonCat;//お金渡し係り

    public GameObject m_StarRockBox;

    public GameObject m_ShopExpParticle;//ショップ経験値演出

    public GameObject m_ShopExpHitParticle;//ショップ経験値演出（ヒット演出）

    public GameObject m_ShopLevelUpEffect;//店レベルアップ演出用

    public GameObject m_ShopExpItemParticle; //ショップ経験値アイテム

    public GameObject m_ShopExpItemPoint; //ショップ経験値アイテム飛び開始位置

    public GameObject m_OpenEffectsPrefab;//注文カウンター開店演出

    /// <summary>
    /// Position the camera pans toward. The z value is taken from the camera in every setter except
    /// the instance SetCameraMove, which copies the given vector whole.
    /// </summary>
    private Vector3 m_ToCameraPos;//カメラ移動先

    /// <summary>
    /// Holds the camera position at the moment a pan was set up. CameraMove does not read it,
    /// because the Lerp always starts from the current position.
    /// </summary>
    private Vector3 m_FromCameraPos;//カメラ移動先

    /// <summary>
    /// When true, Update advances the pan each frame and clears the flag once the elapsed time
    /// reaches 1. AnimalPurchaseWait waits on this flag.
    /// </summary>
    public bool m_CameraMoveFlag;//カメラ移動Flag

    /// <summary>
    /// When true, Update advances the zoom. When the zoom ends, Update sets m_CameraMoveFlag, so a
    /// pan toward m_ToCameraPos always follows a finished zoom.
    /// </summary>
    public bool m_CameraSizeFlag;//カメラサイズ変更Flag

    /// <summary>
    /// Camera position minus pan target, written by the static SetCameraMove. It is set to zero
    /// when neither axis needs to move.
    /// </summary>
    public static Vector3 m_DiffCameraPosition;

    public DecoPartConnectManager m_ConnectDecoPart;//やり取りする農場デコパーツ

    public DecoPartConnectManager m_UnderConnectDecoPart;//やり取りする農場下デコパーツ

    /// <summary>
    /// DateTime ticks of the last star-rock creation. While it is 0, CreateStarRock creates nothing
    /// and leaves it unchanged, so it must be set through SetStarRockTime first.
    /// </summary>
    private long m_CreateStarRockTime = 0;

    /// <summary>
    /// Counter given to each new star rock's RockManager.m_RockStarId. FirstObjectSet and
    /// CreateStarRock each increment it after every rock, so ids rise in creation order.
    /// </summary>
    public int m_RockStarUniqueId;

    public GameObject m_RockStar;

    public GameObject m_ExpStar;//経験値ストック用の星

    public GameObject m_FieldTree1;//畑近くに植えておく木
    public GameObject m_FieldTree2;//畑近くに植えておく木
    public GameObject m_FieldTree3;//畑近くに植えておく木

    public GameObject m_FieldRock;//畑近くに植えておく岩

    /// <summary>
    /// False until Start has finished the boot steps. Update only honours the Escape quit while it
    /// is true, and a failed save load returns before it is set. ResetStaticValues sets it back to
    /// false.
    /// </summary>
    public static bool m_Quit = false;
    public LocalNotificationManageer m_LocalNotification;

    /// <summary>
    /// Coop chosen by AnimalPurchase and read by AnimalPurchaseWait after the camera pan finishes.
    /// It is not cleared between purchases.
    /// </summary>
    private Transform m_TargetAnimal;

    #region === 初期化 ===

    /// <summary>
    /// Tint colours that ColorVariationDeco assigns to the colour-variant fences, benches and
    /// chairs. They are public, so the inspector values are the ones applied, and white is only the
    /// field default.
    /// </summary>
    public Color BLACK = Color.white;
    public Color BROWN = Color.white;
    public Color RED = Color.white;
    public Color BLUE = Color.white;
    public Color YELLOW = Color.white;

    // ItemListParamで各要素参照するにのは4種類しかいないので先に確保しておく様にした
    private Dictionary<string, ItemListParam.InnerClass> name2item = new Dictionary<string, ItemListParam.InnerClass>();

    /// <summary>
    /// Set in Awake and never cleared by this class. The static helpers reach scene objects and the
    /// item table through it, so they need this component to have awoken first.
    /// </summary>
    public static GameController sInstance = null;

    // TeamSpace向け対応
    public static void ResetStaticValues()
    {
        // Only m_Quit is reset. sInstance, InAdvancedBackup and m_DiffCameraPosition keep their
        // values across a reset.
        m_Quit = false;
    }

    /// <summary>
    /// アプケーションシステム関連
    /// </summary>
    private void Awake()
    {
        // Published first, so the item table and anything that runs after Awake can reach this
        // instance through the static helpers.
        sInstance = this;
		Application.targetFrameRate = 30;

        // Resolution is sampled once here.
        m_Screen = new Vector2(Screen.width, Screen.height);
        // Must run before any call to IsExistItem or TryGetItemByName, since both read the table
        // without checking it is filled.
        _InitializeItemTable();

        //起動時にくる通知を全て削除
        try
        {
            // Pending local notifications are cleared at launch. A failure is only logged so that
            // Awake can finish.
            LocalNotificationPlugin.CancelAll();
        }
        catch(System.Exception ex)
        {
            Debug.LogError(ex);
        }
    }

    public static bool IsStartBoot()
    {
        // Compares the loaded scene name with "Boot". Start skips the background music when it
        // matches.
        return Application.loadedLevelName == "Boot";
    }

    void Start()
	{
        #region === BGM再生 ===

        // Music failures are caught so that the save load below still runs.
        try
        {
            if (!GameController.IsStartBoot())
            {
                EL_Singleton<SoundManager>.GetInstance().Play(SoundManager.BGM.BackBGM);
                EL_Singleton<SoundManager>.GetInstance().SetBGMVolume(SoundManager.DefaultBGMVolume);
            }
        }
        catch(System.Exception ex)
        {
            Debug.LogError(ex);
        }

        #endregion

        #region === セーブデータの初期化処理 ===

        // 開発中の時はセーブデータ初期化して検証したいよね
        if (!Property.release && Property.Reset)
            PrefsAccessor.Reset();

        try
        {
            // インストールして最初に起動したときのDefaultSaveDataを作る処理
            if (PrefsAccessor.GetFirstActive())
            {
                // First-run path. The defaults are written and loaded before FirstObjectSet,
                // because FirstObjectSet reads the grid object types to enable colliders and ends
                // by calling SaveAll.
                SaveDataManager.Default();

                // セーブデータ読み出し
                SaveDataManager.Load();
                FirstObjectSet();

                // インストールして最初に起動したときのDefaultSaveDataじゃなくなる
                PrefsAccessor.SetFirstActive(true);
            }
            else
            {
                // セーブデータ読み出し
                SaveDataManager.Load();
            }
        }
        // 起動時のエラーは回復しようがないので送信してプロセスキル
        catch (System.Exception ex)
        {
            // Any exception from the load or first-run setup lands here. Inside island play it
            // returns home; otherwise it clears SaveDataManager.LoadFinishFlag and starts the
            // error report that ends by killing the process. OnApplicationPause and
            // OnApplicationQuit return early while SaveDataManager.GetLoadFinishFlag() is false.
            if (FriendIslandController.In())
            {
                // 解決できない事になるので島遊びから抜ける
                FriendIslandController.BackToHome(true);
            }
            else
            {
                // セーブデータの読み込み処理が終わったか
                SaveDataManager.LoadFinishFlag = false;

                // Sends the current save string together with the exception text, so the server
                // receives the data that failed along with the reason.
                StartCoroutine(_SendErrorAndProcessKill(SaveDataManager.GetSaveData(), ex.ToString()));
                SaveDataManager.SetDirty();
            }
            // Returning here skips star rocks, cats, forced placement, web start and logging, and
            // leaves m_Quit false.
            return;
        }
        #endregion
        #region === 起動したあとの処理 ===

        // 流れ星の作成
        try { CreateStarRock(); } catch (System.Exception ex) { Debug.LogError(ex); }

        // 農地やアイテムの封鎖状況のセット(岩は常に広げておくので省いてある)
        try { MapController.SetEmptyMapId(); } catch (System.Exception ex) { Debug.LogError(ex); }

        // ネコ生成
        try { CatCreate(); } catch (System.Exception ex) { Debug.LogError(ex); }

        // 強制配置の確定
        try { ForceDispositionManager.Apply(); } catch (System.Exception ex) { Debug.LogError(ex); }

        // ここまでゲームの状態がかわなかったらオーケー
        m_Quit = true;

        #endregion

        #region === Web通信初期動作 ===
        // Each later step sits in its own try, so one failure is logged and the remaining steps
        // still run.
        try
        {
            WebRequest.sInstance.WebRequestStart();
        }
        catch (System.Exception ex)
        {
            Debug.LogError(ex);
        }

        try
        {
            // Asks the server for the present list and shows or hides the present icon from the
            // result.
            CheckPresentBox();
        }
        catch(System.Exception ex)
        {
            Debug.LogError(ex);
        }
        #endregion

        // アイテム増加量を算出
        try
        {
            // Runs after the save load and object placement above.
            AddPointManager.CountAddPointDecoparts();
        }
        catch (System.Exception ex)
        {
            Debug.LogError(ex);
        }

        // 島遊び中にはいらない
        if (!FriendIslandController.In())
        {
            // 動機にしてバックアップ送信
            StartCoroutine(_BackupRoutine(SaveDataManager.GetSaveData()));

            // ゲームスタートのユーザー行動ログ
            WebRequest.sInstance.sendLogData("[" + LogController.GenerateLogDataJson(
                0,
                0,
                0,
                "/Start"//attribute
            ) + "]");

            // ゲーム起動時の行動ログ
            WebRequest.sInstance.sendLogData("[" + LogController.GenerateLogDataJson(
                (int)LogController.LOGTYPE.PAGEVIEW,
                0,
                0,
                "/BootStartButton/Lv" + PlayerController.GetLevel() //attribute
            ) + "]");
        }

        // ユーザーIDがあったらローカル情報を確定させる
        if (WebRequest.sInstance.m_UserId > 0)
            PlayerController.SetUserId(WebRequest.sInstance.m_UserId);

        // Players at level 10 or higher get the seasonal decorations added on every Start.
        if (PlayerController.GetLevel() >= 10)
            PlayerController.sInstance.SeasenDecoAdd();
	}
    #endregion

    #region === 引っ越し・復元 ===

    /// <summary>
    /// Set only by AdvancedBackup. While it is true, _BackupRoutine waits 0.2 s instead of 1 s and
    /// uses the callback form of SaveDataManager.Backup; the dialog's close action clears it.
    /// </summary>
    public static bool InAdvancedBackup
    {
        get;
        private set;
    }

    /// <summary>
    /// ユーザーガイドの為、島遊びと別アクセスでセーブデータを送信できるようにしてある
    /// </summary>
    public static void AdvancedBackup()
    {
        // The flag is set before BackToHome, because _BackupRoutine reads it when it runs, and
        // only the result dialog's close action sets it back to false.
        InAdvancedBackup = true;

        FriendIslandController.BackToHome(false);
    }

    /// <summary>
    /// Fetches the island for userId and takes its saveData only if it deserializes into
    /// SaveDataModel. It then stores that raw string under the "savedata" key, sets the
    /// first-active flag and flushes PlayerPrefs. onSuccessed runs on success; onFaild gets
    /// result.error for an API error or unreadable data, and null when the request itself fails.
    /// Either callback may be null.
    /// </summary>
    public static void Restore(string userId, System.Action onSuccessed, System.Action<List<string>> onFaild)
    {
        Singleton<HTTPRequest2>.I.RequestAPI<FriendIslandGetIslandModel>(
            "/friendisland/getisland",
            HTTP.MakePostParams2("id", userId),
            new APISuccess<FriendIslandGetIslandModel>(result =>
            {
                bool success = false;

                ErrorCode err = result.GetErrorCode();
                // A non-OK error code leaves success false, which leads to onFaild with the
                // server's error list.
                if (err != ErrorCode.OK) { }
                else
                {
                    try
                    {
                        // 変換できるかのテスト
                        SaveDataModel writeSaveData = Nyanko.JSONSerializer.Deserialize<SaveDataModel>(result.saveData);

                        // 変換できるならインストール画面ではなくなる
                        PlayerPrefs.SetString("savedata", result.saveData);
                        // Written only after the deserialize test passes, so data that cannot be
                        // parsed never replaces the stored save.
                        PrefsAccessor.SetFirstActive(true);
                        PlayerPrefs.Save();

                        success = true;
                    }
                    // 壊れている
                    catch (System.Exception) { }
                }

                if (success)
                {
                    // 成功
                    if (onSuccessed != null)
                    {
                        onSuccessed();
                    }
                }
                else
                {
                    // 失敗
                    if (onFaild != null)
                    {
                        onFaild(result.error);
                    }
                }
            }),
            () =>
            {
                // 通信失敗
                if (onFaild != null)
                    onFaild(null);
            }
        );
    }

    /// <summary>
    /// 自動でやるけど強力製ユーザーガイド用なのでネットワーク失敗でも積まない
    /// </summary>
    /// <returns>The routine.</returns>
    /// <param name="jsonData">JSON data.</param>
    private IEnumerator _BackupRoutine(string jsonData)
    {
        // 1秒後に送信
        float delay = InAdvancedBackup ? 0.2f : 1.0f;
        // Counts the delay down by frame time. At 30 fps a 1.0 s delay takes about 30 frames; it
        // is measured in Time.deltaTime, so a time scale change alters it.
        while (delay > 0)
        {
            delay -= Time.deltaTime;
            yield return null;
        }

        // The normal path sends the data without a callback. The advanced path shows one of two
        // dialogs depending on the result.
        if(!GameController.InAdvancedBackup)
        {
            // 通常の送信
            SaveDataManager.Backup(jsonData);
        }
        else
        {
            // ユーザーガイド用送信
            SaveDataManager.Backup(jsonData, suucess =>
            {
                // Both dialogs share this close action, so the flag is cleared whether the backup
                // succeeded or failed.
                System.Action onClose = () =>
                {
                    GameController.InAdvancedBackup = false;
                };

                if (suucess)
                {
                    UIController.OpenOkDialogStartCoroutine("hoge", "ok", onClose, null);
                }
                else
                {
                    UIController.OpenOkDialogStartCoroutine("huge", "error", onClose, null);
                }
            });
        }
    }

    /// <summary>
    /// エラーコード送信してプロセスキルする
    /// </summary>
    /// <returns>The error and process kill.</returns>
    /// <param name="jsonData">JSON data.</param>
    /// <param name="errMsg">Error message.</param>
    private IEnumerator _SendErrorAndProcessKill(string jsonData, string errMsg)
    {
        // 送信終了したか
        bool finished = false;

        // finished becomes true on success, on network failure, or when building the request
        // throws. In the last case the wait below ends at once.
        try
        {
            Singleton<HTTPRequest2>.I.RequestAPI<EmptyModel>(
                "/save/errorbackuplog",
                HTTP.MakePostParams2("data", jsonData, "msg", errMsg),
                result => finished = true,
                () => finished = true // 通信失敗
            );
        }
        catch (System.Exception)
        {
            // Web APIの組み込み失敗
            finished = true;
        }

        // 30秒待っても終わらなかったら終了する
        float timeout = 30;
        // Waits at most 30 s of frame time. The process is killed after the wait whether or not
        // the request finished.
        while (!finished && timeout > 0)
        {
            timeout -= Time.deltaTime;
            yield return null;
        }

        // 送信終わったらプロセスキル
        Native.ProcessKillCommit();
    }

    #endregion

    /// <summary>
    /// Skipped during island play. It passes "1" when Property.debugDaylyBonus is set and "0"
    /// otherwise, and isResume is true when called from NativeOnResume.
    /// </summary>
    public static void OpenLogInBonus(bool isResume = false)
    {
        // 島遊び中にはいらない
        if (FriendIslandController.In())
            return;

        WebRequest.sInstance.StartLoginBonus(Property.debugDaylyBonus ? "1" : "0", isResume);
    }

    /// <summary>
    /// Skipped during island play. The icon is shown only when the returned list has at least one
    /// entry.
    /// </summary>
    public void CheckPresentBox()
    {
        // 島遊び中にはいらない
        if (FriendIslandController.In())
            return;

        WebRequest.sInstance.GetPresentList(result =>
        {
            UIController.SetPresentIconVisibility(result.list.Count > 0);
        });
    }

    /// <summary>
    /// 情報のセークほき初期化が完了したら
    /// </summary>
    public void SecondStart()
    {
        // コネクタの二度目の初期化
        m_UnderConnectDecoPart.AllDecoPartCheck();
        // The under-layer connectors are checked before the regular ones. This runs on the first
        // Update, after Start has placed the map objects.
        m_ConnectDecoPart.AllDecoPartCheck();
    }

    /// <summary>
    /// Starts true so that SecondStart runs exactly once, on the first frame.
    /// </summary>
    private bool m_SecondStartFlag = true;

    /// <summary>
    /// Each frame it runs, in order: the one-time SecondStart, the server timer, the pan tween, the
    /// zoom tween, the Escape quit check and the level-up dialog check.
    /// </summary>
    void Update()
	{
        // 情報のセークほき初期化が完了したら
        if (m_SecondStartFlag)
        {
            SecondStart();

            m_SecondStartFlag = false;
        }

        // サーバー通信
        ServerRequestCheck();

        // CameraMove lerps from the current position with the elapsed time as the factor, so the
        // motion eases out. At 30 fps the first frame covers about 3% of the remaining distance,
        // and at t = 1 the camera lands exactly on the target.
        if (m_CameraMoveFlag)
		{
			m_CameraMoveDeltaTime += Time.deltaTime;

			if (m_CameraMoveDeltaTime >= 1f)
			{
			    m_CameraMoveDeltaTime = 1f;

				m_CameraMoveFlag = false;
			}
            
			CameraMove();

			// Set back to zero so the next pan starts from the beginning. The flag was already
			// cleared above.
			if (m_CameraMoveDeltaTime == 1f)
			{
				m_CameraMoveDeltaTime = 0f;
			}
		}

		// Same timing as the pan. When the zoom ends, a pan toward m_ToCameraPos is started with
		// rate 1, which is how SetCameraMoveOrder's target is reached.
		if (m_CameraSizeFlag)
		{
			m_CameraSizeDeltaTime += Time.deltaTime;

			if (m_CameraSizeDeltaTime >= 1f)
			{
				m_CameraSizeDeltaTime = 1f;

				m_CameraSizeFlag = false;
			}

			CameraSize();
			
			if (m_CameraSizeDeltaTime == 1f)
			{
				m_CameraSizeDeltaTime = 0f;

                m_CameraMoveRate = 1.0f;
                m_CameraMoveFlag = true;
            }
		}

        // Escape quits only after Start finished (m_Quit), with no panel open and no
        // processing-facility UI shown.
        if (m_Quit && Input.GetKeyDown(KeyCode.Escape) && PanelManager.m_CurrentPanel == null && !UIController.IsOpenProcessingFacilityUI())
        {
            // A purchase that is still being placed has its purchase flags cleared before the
            // quit.
            if(TouchController.GetMovingModeFlag() && TouchController.sInstance.GetPurchaseFlag())
            {
                TouchController.sInstance.SetPurchaseFlag(false);
                TouchController.SetRubyRubyPurchaseFlag(false);
            }

            Native.applicationQuit();
        }


        // もしレベルアップしたら
        if(PlayerController.GetLvUpFlag() && IsTouchFree())
        {
            // レベルアップした
            UIController.OpenDialog("DialogLevelUp");

            EL_Singleton<SoundManager>.GetInstance().Play(SoundManager.JINGLE.LevelUp);
        }
	}

    /// <summary>
    /// サーバー処理の呼び出しタイミングの処理
    /// </summary>
    private void ServerRequestCheck()
    {
        // 島遊び中にはいらない
        if (FriendIslandController.In())
            return;

        // Not advanced during island play, so time spent on an island does not count toward the
        // 5-minute save.
        m_ServerRequestTimer += Time.deltaTime;

        // 5 * 60 = 300 seconds. The test is strict and the timer is set back to 0, so any extra
        // seconds past 300 are dropped.
        if (m_ServerRequestTimer > 5 * 60)
        {
            // 5分ごとにユーザー情報をサーバーへ保存する
            WebRequest.sInstance.SaveUserParamater();
            m_ServerRequestTimer = 0;
        }
    }

    public int GetBeachOrder()
	{
		// Always returns 0.
		return 0;
	}

	/// <summary>
	/// Finds the prefab whose name equals item.ToString(), instantiates it and files it under a
	/// grouping object by type. It then places it on the grid cell nearest the camera centre and
	/// hands it to TouchController.ItemDisposition as a purchase. Fields bought before forced
	/// placement has ended are created four times in a row.
	/// </summary>
	public void ItemPurchase(ItemList item,bool ruby = false)
	{
		string name = item.ToString();
		bool dowl = false;
		int fieldCount = 0;
		for (int i = 0; i < m_ItemPrefabs.Length; i++)
		{
			if (m_ItemPrefabs[i].name == name)
			{
				dowl = true;

				GameObject itemObject = (GameObject)Instantiate(m_ItemPrefabs[i]);
				// The "(Clone)" suffix is removed so the object's name matches the prefab name.
				// MapSet, SetCameraMove and PermitMoveCamera compare object names with these
				// names.
				itemObject.transform.name = itemObject.transform.name.Replace("(Clone)", string.Empty); 

				DecoPartConnect connect = itemObject.GetComponent<DecoPartConnect>();
				if(item == ItemList.FIELD)
				{
					FieldManager field = itemObject.GetComponent<FieldManager>();
					if(field != null)
					{
						field.m_State = FieldManager.FieldState.NONE;
                        // The id is read before the field is parented, so it equals the field's
                        // index in m_FieldBox: the first field gets 0, the next 1, and so on.
                        field.m_FieldId = m_FieldBox.transform.childCount;
                        field.m_GrowItem = ItemList.NONE;
					}	
					itemObject.transform.parent = m_FieldBox.transform;
				}
                else if (item == ItemList.CHICKENCOOP) //ニワトリ小屋
                {
                    DomesticAnimalManager kotori = itemObject.GetComponent<DomesticAnimalManager>();
                    if (kotori != null)
                    {
                        // Same pattern as fields: each coop's id is the child count of its box
                        // before it is added.
                        kotori.m_DomesticAnimalProperId = m_ChickenCoopBox.transform.childCount;
                        kotori.transform.parent = m_ChickenCoopBox.transform;
                    }
                }
                else if (item == ItemList.APIARY) //ミツバチ小屋
                {
                    DomesticAnimalManager mituBati = itemObject.GetComponent<DomesticAnimalManager>();
                    if (mituBati != null)
                    {
                        mituBati.m_DomesticAnimalProperId = m_ApiaryBox.transform.childCount;
                        mituBati.transform.parent = m_ApiaryBox.transform;
                    }
                }
                else if (item == ItemList.COWPASTURE) //牛小屋
                {
                    DomesticAnimalManager ushi = itemObject.GetComponent<DomesticAnimalManager>();
                    if (ushi != null)
                    {
                        ushi.m_DomesticAnimalProperId = m_CowPastureBox.transform.childCount;
                        ushi.transform.parent = m_CowPastureBox.transform;
                    }
                }
                else if (item == ItemList.PIGPEN) //豚小屋
                {
                    DomesticAnimalManager buta = itemObject.GetComponent<DomesticAnimalManager>();
                    if (buta != null)
                    {
                        buta.m_DomesticAnimalProperId = m_PigPenBox.transform.childCount;
                        buta.transform.parent = m_PigPenBox.transform;
                    }
                }
                else if (item == ItemList.BANANATREE || item == ItemList.APPLETREE || item == ItemList.CACAOTREE)
                {
                    // Fruit trees go under m_ValuableTreeBox, which GetFieldItemCount finds again
                    // by that object's name.
                    itemObject.transform.parent = m_ValuableTreeBox.transform;
                }
                else if(connect != null)
                {
                    // Connector decorations go under the regular connector manager, except road
                    // objects, which go under the under-layer manager.
                    itemObject.transform.parent = m_ConnectDecoPart.transform;
                    if(MapController.IsRoadObject(item))
                    {
                        itemObject.transform.parent = m_UnderConnectDecoPart.transform;
                    }
                }
                else
				{
					itemObject.transform.parent = m_Game.transform;
				}
                // Checked after the type branches, so any processing facility ends up under
                // m_FacilityBox whatever branch set its parent.
                ProcessingFacilityManager facility = itemObject.GetComponent<ProcessingFacilityManager>();
                if(facility != null)
                {
                    facility.PurchaseSet();
                    facility.transform.parent = m_FacilityBox.transform;
                }
				int mapId = -1;
				// The camera position is snapped to the nearest grid point, and that point's index
				// is searched for. The last matching index wins, and mapId stays -1 when none
				// matches.
				Vector3 point = m_TouchController.CheckNearPoint(m_MainCamera.transform.position);
				for (int mapCount = 0; mapCount < MapController.m_MapGrid.Length; mapCount++)
				{
					if (MapController.m_MapGrid[mapCount].m_MapPoint == point)
					{
						mapId = mapCount;
					}
				}

				Vector3 mapPoint = new Vector3(point.x, point.y, 0);
				ObjectManager manager = itemObject.GetComponent<ObjectManager>();
				// m_OldMapId = -1 marks the object as newly bought. SavePrepare destroys a moving
				// object with this value instead of returning it to an old cell.
				if (manager != null)
				{
					manager.m_MapId = mapId;
					manager.m_Item = item;
					manager.m_ObjectType = (int)item;
                    manager.m_OldMapId = -1;
				}
				// The position comes from the matched grid cell. y is the cell's y minus 1 and z
				// is the cell's y minus 5, so a cell at (4, 10) gives (4, 9, 5) and cells with
				// smaller y get smaller z.
				itemObject.transform.localPosition = new Vector3(MapController.m_MapGrid[manager.m_MapId].m_MapPoint.x,
				                                                 MapController.m_MapGrid[manager.m_MapId].m_MapPoint.y - 1,
				                                                 MapController.m_MapGrid[manager.m_MapId].m_MapPoint.y - 5);


				// true marks this as a purchase, and ruby is passed through to TouchController.
				TouchController.sInstance.ItemDisposition(itemObject, true, ruby);

                // Before ForceDispositionManager.IsEnded, i-- repeats the same prefab. fieldCount
                // goes 0→1→2→3 and then stops, so four fields are made, which matches the fourfold
                // FIELD price in GetPrice.
                if(item == ItemList.FIELD && fieldCount < 3 && !ForceDispositionManager.IsEnded)
                {
					i--;
					fieldCount++;
				}
				else
				{
					return;
				}
			}
		}
	}

    /// <summary>
    /// 保存したアイテムを再配置
    /// </summary>
    public void ItemReposit(ItemList item)
    {
        // Rebuilds a stored item at the camera's nearest grid point. Unlike ItemPurchase it
        // assigns no coop or field ids, parents to m_Game or a connector manager, calls
        // ItemDisposition as a non-purchase, and stops after the first matching prefab.
        string name = item.ToString();
        for (int i = 0; i < m_ItemPrefabs.Length; i++)
        {
            if (m_ItemPrefabs[i].name == name)
            {
                GameObject itemObject = (GameObject)Instantiate(m_ItemPrefabs[i]);
                itemObject.transform.name = itemObject.transform.name.Replace("(Clone)", string.Empty);

                DecoPartConnect connect = itemObject.GetComponent<DecoPartConnect>();

                int mapId = -1;
                Vector3 point = m_TouchController.CheckNearPoint(m_MainCamera.transform.position);
                for (int mapCount = 0; mapCount < MapController.m_MapGrid.Length; mapCount++)
                {
                    if (MapController.m_MapGrid[mapCount].m_MapPoint == point)
                    {
                        mapId = mapCount;
                    }
                }

                itemObject.transform.parent = m_Game.transform;

                if (connect != null)
                {
                    itemObject.transform.parent = m_ConnectDecoPart.transform;
                    if (MapController.IsRoadObject(item))
                    {
                        itemObject.transform.parent = m_UnderConnectDecoPart.transform;
                    }
                }
                // Positioned from the snapped point itself rather than from the grid entry, using
                // the same y-1 and y-5 offsets as ItemPurchase.
                itemObject.transform.localPosition = new Vector3(point.x, point.y - 1, point.y - 5);

                ObjectManager manager = itemObject.GetComponent<ObjectManager>();
                if (manager != null)
                {
                    manager.m_MapId = mapId;
                    manager.m_Item = item;
                    manager.m_ObjectType = (int)item;
                    manager.m_OldMapId = -1;
                }

                TouchController.sInstance.ItemDisposition(itemObject, false);
                break;
            }
        }
    }

    public void NyankoPurchase()
    {
        // The spawned helper is parented under the game root and configures nothing else here.
        GameObject balloonCat = (GameObject)Instantiate(m_BalloonCat);
        balloonCat.transform.parent = m_Game.transform;
    }

    public void ShopExtendPurchase()
    {
        // Runs the animation on the tutorial controller's cat house.
        StartCoroutine(ExtendShopAnimation(TutorialController.sInstance.m_CatHouse.transform));
    }

    IEnumerator ExtendShopAnimation(Transform shop)
    {
        // Touch stays disabled for the whole sequence, about 7 seconds (5 s and 2 s waits), and is
        // turned back on near the end.
        TouchController.m_TouchableFlag = false;

        TutorialController.sInstance.SetMoveCamera(shop.position + new Vector3(0, 6, 0), 8f);
        UIController.sInstance.ShowClackerParticle();

        // The shop is pushed 300 units along z for the drum roll and moved back by the same amount
        // after SetShop, so its net position is unchanged.
        shop.localPosition += new Vector3(0, 0, -300);

        GameObject effect = (GameObject)Instantiate(sInstance.m_OpenEffectsPrefab);
        effect.transform.parent = shop;
        // The opening effect is a child of the shop and is destroyed at the end of the coroutine.
        effect.transform.position = shop.position + new Vector3(0f, 3f, 3f);

        EL_Singleton<SoundManager>.GetInstance().Play(SoundManager.SE.DRUMROLL, -1);
        
        yield return new WaitForSeconds(5f);
        
        OrderShopPositionManager.sInstance.SetShop(false);
        
        shop.localPosition += new Vector3(0, 0, 300);
        
        UIController.InstantiateParticle(UIController.sInstance.m_ColorfulStarParticle, shop, new Vector3(0, 0, 5), 1.5f);
        
        yield return new WaitForSeconds(2f);

        // iTween calls ShopLevelEffectOnCompleate on this GameObject by its string name, so
        // renaming that method breaks the callback without any compile error.
        iTween.ScaleTo(m_ShopLevelUpEffect, iTween.Hash("scale", Vector3.zero, "time", 0.5f, "easetype", "easeInBack", "oncomplete", "ShopLevelEffectOnCompleate", "oncompletetarget", gameObject));

        UIController.sInstance.HideClackerParticle();
        ShopDialog.m_BuyExtendShop = false;
						
        TouchController.m_TouchableFlag = true;
        Destroy(effect);
    }
    void ShopLevelEffectOnStart()
    {
        // Resets the level-up effect to zero scale.
        m_ShopLevelUpEffect.transform.localScale = Vector3.zero;
    }

    void ShopLevelEffectOnCompleate()
    {
        // Hides the effect and resets its scale so it can grow again the next time it is shown.
        m_ShopLevelUpEffect.SetActive(false);
        m_ShopLevelUpEffect.transform.localScale = Vector3.zero;
    }


    /// <summary>
    /// 動物が購入された時の処理
    /// </summary>
    /// <param name="typeName"></param>
    public void AnimalPurchase(string typeName)
    {
        // Only "CHICKEN", "BEE", "COW" and "PIG" select a coop box.
        Transform animalObj = null;
        switch (typeName)
        {
            case "CHICKEN":
                //購入時にニワトリ小屋にカメラを移す
                animalObj = m_ChickenCoopBox.transform;
                break;
            case "BEE":
                //購入時にミツバチ小屋にカメラを移す
                animalObj = m_ApiaryBox.transform;
                break;
            case "COW":
                //購入時に牛小屋にカメラを移す
                animalObj = m_CowPastureBox.transform;
                break;
            case "PIG":
                //購入時に豚小屋にカメラを移す
                animalObj = m_PigPenBox.transform;
                break;
        }
        // The inner loop matches when the coop's id lies between 0 and childCount - 1, once per
        // coop. Any coop with inactive animals becomes the target, and the last such child in box
        // order wins.
        foreach (Transform childd in animalObj)
        {
            DomesticAnimalManager manager = childd.GetComponent<DomesticAnimalManager>();
            if (manager != null)
            {
                // 購入前の虚無動物達を取得する
                for (int count = 0; count < animalObj.childCount; count++)
                {
                    if (manager.m_DomesticAnimalProperId == count) //動物小屋IDが一致したら処理開始
                        if (manager.CheckCurrentNonActiveAnimal() > 0) //動物小屋に虚無動物がいたら処理開始
                    	{
                    		m_TargetAnimal = manager.transform;
                		}
                }
            }
        }

        if (m_TargetAnimal != null)
        {
            // Pans to 3 units above the coop, then waits for the pan to finish before adding the
            // animal.
            _SetCameraMove(m_TargetAnimal.position + new Vector3(0, 3, 0), 5f);
            StartCoroutine(AnimalPurchaseWait());
        }
    }
    private void _SetCameraMove(Vector3 to, float moveRate = 5.0f)
    {
        // The target keeps the camera's current z, so only x and y change.
        m_CameraMoveRate = moveRate;
        m_CameraMoveFlag = true;

        m_FromCameraPos = m_MainCamera.transform.position;
        m_ToCameraPos = new Vector3(to.x, to.y, m_FromCameraPos.z);
    }

    IEnumerator AnimalPurchaseWait()
    {
        // Polls each frame until Update clears m_CameraMoveFlag, which takes about one second of
        // frame time.
        while(m_CameraMoveFlag == true)
        {
            yield return null;
        }
        DomesticAnimalManager domesticAnimal = m_TargetAnimal.GetComponent<DomesticAnimalManager>();
        if(domesticAnimal != null)
        {
            domesticAnimal.PurchaseAnimal();
        }


    }

    /// <summary>
    /// 保存データからマップをセットする
    /// </summary>
    public void MapSet()
    {
        // マップ解除オブジェクトのリストの取得
        List<int> MapLocks = new List<int>();
        // One entry per grid cell, so an index in MapLocks is the map id passed to SetOnMap below.
        for (int gridCount = 0; gridCount < MapController.m_MapGrid.Length; gridCount++)
        {
            MapLocks.Add(MapController.m_MapGrid[gridCount].m_ObjectType);
        }

        // 建築物系に対して
        Dictionary<ItemList, bool> isCreateObjects = new Dictionary<ItemList, bool>();
        // A building covers several cells that all carry its type. Only the first cell found with
        // that type spawns the building; the dictionary records that it was made and later cells
        // are skipped.
        isCreateObjects.Add(ItemList.BAKERY, false);
        isCreateObjects.Add(ItemList.DAIRY, false);
        isCreateObjects.Add(ItemList.FRYER, false);
        isCreateObjects.Add(ItemList.SMOKING, false);
        isCreateObjects.Add(ItemList.GRILL, false);
        isCreateObjects.Add(ItemList.BLENDER, false);
        isCreateObjects.Add(ItemList.POT, false);
        isCreateObjects.Add(ItemList.ICECREAMMAKER, false);
        isCreateObjects.Add(ItemList.KITCHEN, false);
        isCreateObjects.Add(ItemList.CAKEOVEN, false);


        for (int mapCount = 0; mapCount < MapLocks.Count; mapCount++)
        {
            int objectType = MapLocks[mapCount];

            // Only non-negative object types produce an object.
            if (objectType > -1 && objectType != -1002)
            {
                // 建築物の場合は一回で済ませたい
                bool isCreated;
                if(isCreateObjects.TryGetValue((ItemList)objectType, out isCreated))
                {
                    if(isCreated)
                        continue;

                    isCreateObjects[(ItemList)objectType] = true;
                }


                // The type is used as an index into the item table. That entry's ObjectName is
                // then matched against every prefab name, so a name shared by two prefabs would
                // spawn both.
                string itemName = m_ItemList.Param[objectType].ObjectName.ToString();

                foreach (GameObject objDentarou in m_ItemPrefabs)
                {
                    if (itemName == objDentarou.name)
                    {
                        GameObject itemObject = (GameObject)Instantiate(objDentarou);
                        itemObject.transform.name = itemObject.transform.name.Replace("(Clone)", string.Empty);

                        // Sets the parent and ids per type. Rocks, star rocks and obstacle trees
                        // enable their MeshCollider only when the cell's m_IsExtended is set.
                        switch (itemName)
                        {
                            case "FIELD":
                                FieldManager fieldManager = itemObject.GetComponent<FieldManager>();
                                if (fieldManager != null)
                                {
                                    fieldManager.m_FieldId = m_FieldBox.transform.childCount;
                                    fieldManager.transform.parent = m_FieldBox.transform;
                                }
                                break;
                            case "CHICKENCOOP":
                                DomesticAnimalManager kotori = itemObject.GetComponent<DomesticAnimalManager>();
                                if (kotori != null)
                                {
                                    kotori.m_DomesticAnimalProperId = m_ChickenCoopBox.transform.childCount;
                                    kotori.transform.parent = m_ChickenCoopBox.transform;
                                }
                                break;
                            case "APIARY":
                                DomesticAnimalManager mituBati = itemObject.GetComponent<DomesticAnimalManager>();
                                if (mituBati != null)
                                {
                                    mituBati.m_DomesticAnimalProperId = m_ApiaryBox.transform.childCount;
                                    mituBati.transform.parent = m_ApiaryBox.transform;
                                }
                                break;
                            case "COWPASTURE":
                                DomesticAnimalManager ushi = itemObject.GetComponent<DomesticAnimalManager>();
                                if (ushi != null)
                                {
                                    ushi.m_DomesticAnimalProperId = m_CowPastureBox.transform.childCount;
                                    ushi.transform.parent = m_CowPastureBox.transform;
                                }
                                break;
                            case "PIGPEN":
                                DomesticAnimalManager buta = itemObject.GetComponent<DomesticAnimalManager>();
                                if (buta != null)
                                {
                                    buta.m_DomesticAnimalProperId = m_PigPenBox.transform.childCount;
                                    buta.transform.parent = m_PigPenBox.transform;
                                }
                                break;
                            case "BANANATREE":
                            case "APPLETREE":
                            case "CACAOTREE":
                                TreeManager treeManager = itemObject.GetComponent<TreeManager>();
                                if (treeManager != null)
                                {
                                    treeManager.transform.parent = m_ValuableTreeBox.transform;
                                }
                                break;
                            case "ROCK":
                                itemObject.transform.parent = m_RockBox.transform;
                                itemObject.GetComponent<MeshCollider>().enabled = MapController.m_MapGrid[mapCount].m_IsExtended;
                                break;
                            case "ROCKSTAR":
                                itemObject.transform.parent = m_StarRockBox.transform;
                                itemObject.GetComponent<MeshCollider>().enabled = MapController.m_MapGrid[mapCount].m_IsExtended;
                                break;
                            case "TREE1":
                            case "TREE2":
                            case "TREE3":
                                itemObject.transform.parent = m_TreeBox.transform;
                                itemObject.GetComponent<MeshCollider>().enabled = MapController.m_MapGrid[mapCount].m_IsExtended;
                                break;
                            default:   
                                itemObject.transform.parent = m_Game.transform;
                                break;

                        }
                        // Applied after the switch, so a facility or connector overrides the
                        // parent set there. The connector check runs last and so wins.
                        ProcessingFacilityManager facility = itemObject.GetComponent<ProcessingFacilityManager>();
                        if (facility != null)
                        {
                            facility.transform.parent = m_FacilityBox.transform;
                        }
                        DecoPartConnect connect = itemObject.GetComponent<DecoPartConnect>();
                        if(connect != null)
                        {
                            itemObject.transform.parent = m_ConnectDecoPart.transform;
                            if(MapController.IsRoadObject((ItemList)objectType))
                            {
                                itemObject.transform.parent = m_UnderConnectDecoPart.transform;
                            }
                        }
                        // SetOnMap registers the object at this cell. Objects whose map id appears
                        // in the player's turn list are then flipped.
                        ObjectManager manager = itemObject.GetComponent<ObjectManager>();
                        if (manager != null)
                        {
                            manager.m_OldMapId = -1;
                            manager.SetOnMap(mapCount, objectType);
                            if(PlayerController.GetTurnObjectMapId().Contains(manager.m_MapId))
                            {
                                manager.ObjectTurn();
                            }
                        }
                    }
                }
            }
        }
        // Refreshes the empty-cell data after the whole map is placed. CreateStarRock draws from
        // this data through GetEmptyMapId.
        MapController.SetEmptyMapId();
    }

    /// <summary>
    /// The number of idle cats is all cats minus working cats: with 5 cats and 2 working, 3 get
    /// random positions.
    /// </summary>
    public void CatCreate() {
        // ネコカウント(全部 - 稼働してるネコの数)
        int count = PlayerController.GetAllCatCount() - PlayerController.GetWarkingCatCount();

        // ネコ位置の生成
        CatController.SetNewCatsRandomPosition(count);
    }

    /// <summary>
    /// Spawns the starting layout of a first launch: four fields with FieldId 0 to 3 at fixed
    /// cells, one chicken coop, the listed rocks and obstacle trees, and one star rock. Each prefab
    /// is chosen by its name. It then refreshes empty cells, resets the shop level and saves
    /// everything.
    /// </summary>
    public void FirstObjectSet()
    {
        int mapsId = 0;
        int itemId = 0;
        foreach (GameObject objDentarou in m_ItemPrefabs)
        {
            if (objDentarou.transform.name == "FIELD")
            {
                //畑
                GameObject fieldObject;
                itemId = (int)ItemList.FIELD;
                // fieldCount selects the map cell and also becomes m_FieldId, so ids 0 to 3 follow
                // the order of the switch.
                for (int fieldCount = 0; fieldCount < 4; fieldCount++)
                {
                    fieldObject = (GameObject)Instantiate(objDentarou);
                    switch (fieldCount)
                    {
                        case 0:
                            mapsId = 72;
                            break;
                        case 1:
                            mapsId = 73;
                            break;
                        case 2:
                            mapsId = 102;
                            break;
                        case 3:
                            mapsId = 103;
                            break;
                    }
                    fieldObject.transform.parent = m_FieldBox.transform;
                    fieldObject.transform.name = fieldObject.transform.name.Replace("(Clone)", string.Empty);

                    ObjectManager manager = fieldObject.GetComponent<ObjectManager>();
                    if (manager != null)
                    {
                        manager.SetOnMap(mapsId, itemId);
                    }
                    FieldManager fieldManager = fieldObject.GetComponent<FieldManager>();
                    if (fieldManager != null)
                    {
                        fieldManager.m_FieldId = fieldCount;
                        fieldManager.StartSet();
                    }
                }

            }
            if (objDentarou.transform.name == "CHICKENCOOP")
            {
                //鶏小屋
                itemId = (int)ItemList.CHICKENCOOP;
                mapsId = 252;
                GameObject chickenInstances = (GameObject)Instantiate(objDentarou);
                chickenInstances.transform.parent = m_ChickenCoopBox.transform;
                chickenInstances.transform.name = chickenInstances.transform.name.Replace("(Clone)", string.Empty);
                ObjectManager manager = chickenInstances.GetComponent<ObjectManager>();
                if (manager != null)
                {
                    manager.SetOnMap(mapsId, itemId);
                }
                DomesticAnimalManager domesticAnimal = chickenInstances.GetComponent<DomesticAnimalManager>();
                // Uses Unity's object-to-bool conversion, which is false for a missing or
                // destroyed component.
                if(domesticAnimal)
                {
                    domesticAnimal.FirstStartSet();
                }
            }


            if (objDentarou.transform.name == "ROCK")
            {
                //岩
                itemId = (int)ItemList.ROCK;

                //開始時に岩を広げられるようにするマップID
                int[] rockMapIds = new int[]
					{
					    26, 28, 62, 64, 90, 123, 145, 156, 173, 177, 181, 212, 215, 247, 266, 298, 354, 450, 455, 474, 477, 483, 492, 498, 517, 535, 541, 550, 553, 589, 605, 617, 621, 638, 652, 655, 665, 678, 710, 716, 722, 730, 732, 736, 747, 756, 773, 780, 798, 817, 822, 838, 844, 849, 856, 862, 229
                };

                //開始時拡大する岩
                MapController.m_MapGrid[229].m_IsExtended = true;

                // Reads the cell's object type before SetOnMap writes this rock, so the collider
                // is enabled only when the cell held type -1 beforehand.
                for (int rockCount = 0; rockCount < rockMapIds.Length; rockCount++)
                {
                    GameObject rockObjet = (GameObject)Instantiate(objDentarou);
                    rockObjet.transform.parent = m_RockBox.transform;
                    rockObjet.transform.name = rockObjet.transform.name.Replace("(Clone)", string.Empty);
                    rockObjet.GetComponent<MeshCollider>().enabled = MapController.m_MapGrid[rockMapIds[rockCount]].m_ObjectType == -1 ? true : false;
                    ObjectManager manater = rockObjet.GetComponent<ObjectManager>();
                    if (manater != null)
                    {
                        manater.SetOnMap(rockMapIds[rockCount], itemId);
                    }
                }
            }

            // The prefab name is parsed as an ItemList member, so these prefabs must be named
            // exactly after enum members or Enum.Parse throws.
            if (objDentarou.transform.name == "TREE1"
                || objDentarou.transform.name == "TREE2"
                || objDentarou.transform.name == "TREE3")
            {
                //木
                itemId = (int)System.Enum.Parse(typeof(ItemList), objDentarou.transform.name);
                List<int> treeMapId = new List<int>();

                if (objDentarou.transform.name == "TREE1")
                {
                    treeMapId.AddRange(new int[] { 2, 37, 91, 213, 268, 324, 337, 451, 456, 475, 488, 514, 538, 549, 575, 596, 618, 691, 713, 757, 776, 784, 818, 850, 865,
                        // 赤教会
                        226
                    });
                }
                else if (objDentarou.transform.name == "TREE2")
                {
                    treeMapId.AddRange(new int[] { 5, 85, 205, 246, 270, 331, 352, 467, 478, 490, 522, 540, 561, 582, 643, 697, 717, 733, 767, 778, 799, 837, 859 });
                }
                else if (objDentarou.transform.name == "TREE3")
                {
                    treeMapId.AddRange(new int[] { 27, 53, 88, 95, 210, 263, 303, 335, 357, 472, 499, 533, 542, 594, 679, 695, 700, 723, 750, 774, 782, 802, 843, 863 });
                }

                for (int treeCount = 0; treeCount < treeMapId.Count; treeCount++)
                {
                    GameObject treeObjet = (GameObject)Instantiate(objDentarou);
                    treeObjet.transform.parent = m_TreeBox.transform;
                    treeObjet.transform.name = treeObjet.transform.name.Replace("(Clone)", string.Empty);
                    treeObjet.GetComponent<MeshCollider>().enabled = MapController.m_MapGrid[treeMapId[treeCount]].m_ObjectType == -1 ? true : false;

                    ObjectManager manater = treeObjet.GetComponent<ObjectManager>();
                    if (manater != null)
                    {
                        manater.SetOnMap(treeMapId[treeCount], itemId);
                    }
                }
            }



            // A single star rock is placed and given the next unique id, the same way
            // CreateStarRock numbers later rocks.
            if (objDentarou.transform.name == "ROCKSTAR")
            {
                itemId = (int)ItemList.ROCKSTAR;
                mapsId = 764;

                GameObject rockObjet = (GameObject)Instantiate(objDentarou);
                rockObjet.transform.parent = m_StarRockBox.transform;
                rockObjet.transform.name = rockObjet.transform.name.Replace("(Clone)", string.Empty);
                rockObjet.GetComponent<MeshCollider>().enabled = MapController.m_MapGrid[mapsId].m_ObjectType == -1 ? true : false;
                ObjectManager manater = rockObjet.GetComponent<ObjectManager>();
                if (manater != null)
                {
                    manater.SetOnMap(mapsId, itemId);

                }
                RockManager rockManager = rockObjet.GetComponent<RockManager>();
                if (rockManager != null)
                {
                    rockManager.m_RockStarId = m_RockStarUniqueId;
                }
                m_RockStarUniqueId++;
            }
        }
        // Run once after all first-run objects are placed, so the empty-cell data reflects them.
        MapController.SetEmptyMapId();

        // ショップレベル初期化
        ShopLevelController.Initialize();

        // Persists the new layout at once, before Start sets the first-active flag.
        SaveAll();
    }

    /// <summary>
	/// アプリケーション終了関連
    /// </summary>
    public static void ApplicationTerminate()
    {
        // Saves first and then kills the process, so the save is written before exit.
        sInstance.NativeOnDestroy();
        Native.ProcessKillCommit();
    }

    // 終了ステップ
    void OnApplicationQuit()
    {
        // データが保存された状態で終了させる
        if (!SaveDataManager.GetLoadFinishFlag())
            // データが保存されていない場合はそのまま終了
            return;

        // Only reached when loading finished, so a run whose load failed writes nothing on quit.
        NativeOnDestroy();
    }

    // Native側の終了適応
    void OnApplicationPause(bool pause)
    {
        // データが保存された状態で終了させる
        if (!SaveDataManager.GetLoadFinishFlag())
            // データが保存されていない場合はそのまま終了
            return;

		// On pause the game saves first and then, if push is enabled, schedules local
		// notifications. On resume it runs the resume work and then cancels any pending
		// notifications.
		if(pause)
		{
			if (!Property.release)
				Debug.Log("UnityPause");
		    NativeOnPause();


            // プッシュ通知送信
            if (PrefsAccessor.GetUsePush())
			   m_LocalNotification.AllLocalNotificationSend();
            
        }
		else
		{
			if (!Property.release)
				Debug.Log("UnityResume");
			NativeOnResume();
            LocalNotificationPlugin.CancelAll();
		}
    }

    void NativeOnStart()
    {

    }

    /// <summary>
    /// On resume, star rocks are created for the time spent away, the login bonus is opened in
    /// resume mode, and presents are checked.
    /// </summary>
    void NativeOnResume()
    {
        // 流れ星の作成
        CreateStarRock();

        // ログイン処理
        GameController.OpenLogInBonus(true);

        // プレゼントチェック
        CheckPresentBox();
    }
    void NativeOnPause()
    {
        // Saving on pause calls SavePrepare first, just as on destroy.
        SaveAll();
    }

    void NativeOnDestroy()
    {
        SaveAll();
    }

	/// <summary>
	/// SavePrepare runs first, so an object in mid-move is returned or removed before the snapshot.
	/// PlayerPrefs.Save then flushes to storage, and the written model is returned.
	/// </summary>
	public static SaveDataModel SaveAll()
    {
        SavePrepare();

        SaveDataModel writeSaveData = SaveDataManager.Save();
        PlayerPrefs.Save();

        return writeSaveData;
    }

    public static void CameraFarOff()
    {
        // Puts the far plane just 0.01 past the near plane, which leaves only a thin slice for the
        // camera to render. CameraFarOn restores 2000.
        sInstance.m_MainCamera.farClipPlane = sInstance.m_MainCamera.nearClipPlane + .01f;
    }
    public static void CameraFarOn()
    {
        sInstance.m_MainCamera.farClipPlane = 2000f;
    }

    /// <summary>
    /// 指定座標にカメラを移動するステップ
    /// </summary>
    /// <param name="position">Position.</param>
    public static void SetCameraMove(Vector3 position, Transform hitObject)
    {
        #region <農地> 移動時に拡縮は働かせない
        // Tapping an animal targets its parent object and that object's position instead.
        AnimalManager animal = hitObject.GetComponent<AnimalManager>();
        if (animal != null)
        {
            hitObject = animal.m_Parent;
            position = hitObject.position;
        }

        // Objects that PermitMoveCamera rejects leave the camera and m_FocusObject unchanged.
        if (!PermitMoveCamera(hitObject))
            return;
        #endregion

        GameController.sInstance.m_FocusObject = hitObject;

        //吹き出しのサイズで補正の番号を変更
        int sideDiamond = 0;
        // The footprint size drives both the height offset and the viewport bounds below. Objects
        // without an ObjectManager use 0, which gets no offset and bounds of 0.
        ObjectManager objectManager = hitObject.GetComponent<ObjectManager>();
        ProcessingFacilityManager facility = hitObject.GetComponent<ProcessingFacilityManager>();
        if (objectManager != null)
		{
            sideDiamond = objectManager.m_SideDiamond;
		}
		
        //吹き出しのサイズで補正の高さを変更
        float revise = 0;
        // Raises the target so the speech balloon fits: footprint 1 gives +2 (obstacle trees +8,
        // fruit trees +5), 4 gives +4, 9 gives +6 and 16 gives +8. A 9-cell object at y = 10 is
        // aimed at y = 16.
        switch (sideDiamond)
        {
            case 1:
                revise = 2;
                if (hitObject.name == "TREE1" || hitObject.name == "TREE2" || hitObject.name == "TREE3")
                {
                    revise = 8;
                }
                else if (hitObject.name == "APPLETREE" || hitObject.name == "BANANATREE" || hitObject.name == "CACAOTREE")
                {
                    revise = 5;
                }
                break;
            case 4:
                revise = 4;
                break;
            case 9:
                revise = 6;
                break;
            case 16:
                revise = 8;
                break;
        }
        position = new Vector3(position.x, position.y + revise, position.z);
        Vector2 cameraMove = Vector2.zero;
        // Viewport coordinates run from 0 to 1 across the view. The bounds below are fractions of
        // the screen in the same units.
        cameraMove = sInstance.m_MainCamera.WorldToViewportPoint(position);
        sInstance.m_CameraMoveRate = 1.0f;

        sInstance.m_CameraMoveFlag = true;

        bool camerX = false;
        bool camerY = false;
        float camerPositionX = 0;
        float camerPositionY = 0;
        float xMax = 0;
        float xMin = 0;
        float yMax = 0;
        float yMin = 0;

        //吹き出しのサイズで補正力を変更
        switch (sideDiamond)
        {
            case 1:
                if (hitObject.name == "FIELD")
                {
                    // Field bounds tighten as more shop items unlock, as counted by
                    // HarvestActiveCount. Counts outside 1 to 10 leave all four bounds at 0.
                    switch (HarvestActiveCount()) //現在解禁済みの商品の数
                    {
                        case 1:
                        case 2:
                            xMax = 0.9f;
                            xMin = 0.3f;
                            yMax = 0.6f;
                            yMin = 0.2f;
                            break;
                        case 3:
                        case 4:
                        case 5:
                            xMax = 0.9f;
                            xMin = 0.4f;
                            yMax = 0.4f;
                            yMin = 0.2f;
                            break;
                        case 6:
                        case 7:
                        case 8:
                        case 9:
                        case 10:
                            xMax = 0.9f;
                            xMin = 0.5f;
                            yMax = 0.3f;
                            yMin = 0.2f;
                            break;
                    }
                }
                else if (hitObject.name == "TREE1" || hitObject.name == "TREE2" || hitObject.name == "TREE3"
                         || hitObject.name == "APPLETREE" || hitObject.name == "BANANATREE" || hitObject.name == "CACAOTREE")
                {
                    xMax = 0.8f;
                    xMin = 0.3f;
                    yMax = 0.7f;
                    yMin = 0.3f;
                }
                else
                {
                    xMax = 0.9f;
                    xMin = 0.3f;
                    yMax = 0.7f;
                    yMin = 0.2f;
                }
                break;
            case 4:
                xMax = 0.9f;
                xMin = 0.1f;
                yMax = 0.7f;
                yMin = 0.3f;
                break;
            case 9:
                xMax = 0.8f;
                xMin = 0.2f;
                yMax = 0.7f;
                yMin = 0.4f;
                break;
            case 16:
                xMax = 0.7f;
                xMin = 0.3f;
                yMax = 0.7f;
                yMin = 0.5f;
                break;

        }

        // Facilities always move on both axes. With an orthographic size of 25, offsetY is 0.2 and
        // the target becomes (x - 0.2, y + 0.2) in viewport units.
        if (facility != null)
        {
            float offsetY = sInstance.m_MainCamera.orthographicSize / 25f * 0.2f;
            camerX = true;
            camerY = true;
            camerPositionX = cameraMove.x - 0.7f + 0.5f;
            camerPositionY = cameraMove.y - 0.1f - offsetY + 0.5f;
        }
		else
		{
        //x軸の移動値が指定範囲外だった場合は、指定座標に移動する
	        if (cameraMove.x < xMin)
	        {
	            // Shifts the camera left by the shortfall, so the object ends up at xMin. With
	            // xMin 0.3 and x 0.1, the target centre is 0.3.
	            camerPositionX = 0.5f - (xMin - cameraMove.x);
	            camerX = true;
	        }
	        else if (cameraMove.x > xMax)
	        {
	            // With xMax 0.9 and x 0.95, the centre moves to 0.55, which leaves the object at
	            // 0.9.
	            camerPositionX = 0.5f + (cameraMove.x - xMax);
	            camerX = true;
	        }
	
	        //y軸の移動値が指定範囲外だった場合は、指定座標に移動する
	        if (cameraMove.y > yMax)
	        {
	            // Same idea on y: the camera moves up by the excess, so the object settles at
	            // yMax.
	            camerPositionY = 0.5f + (cameraMove.y - yMax);
	            camerY = true;
	        }
	        else if (cameraMove.y < yMin)
	        {
	            // With yMin 0.2 and y 0.05, the centre goes to 0.35 and the object rises to 0.2.
	            camerPositionY = 0.5f - (yMin - cameraMove.y);
	            camerY = true;
	        }
		}



        // An axis that was not flagged keeps 0 here. The branches below replace that component
        // with the camera's current coordinate.
        cameraMove = new Vector2(camerPositionX, camerPositionY);
        sInstance.m_FromCameraPos = sInstance.m_MainCamera.transform.position;
        // A Vector2 converts with z = 0. The z of the result is then replaced by the camera's own
        // z in every branch that moves.
        sInstance.m_ToCameraPos = sInstance.m_MainCamera.ViewportToWorldPoint(cameraMove);

        //移動旋律値を制限する場合の処理
        if (camerX && camerY)
        {
            // Both axes move. The stored difference is the current position minus the target.
            sInstance.m_ToCameraPos = new Vector3(sInstance.m_ToCameraPos.x, sInstance.m_ToCameraPos.y, sInstance.m_MainCamera.transform.position.z);
            sInstance.m_CameraMoveFlag = true;

            m_DiffCameraPosition = sInstance.m_MainCamera.transform.position - sInstance.m_ToCameraPos;
        }
        else if (camerX && !camerY)
        {
            sInstance.m_ToCameraPos = new Vector3(sInstance.m_ToCameraPos.x, sInstance.m_MainCamera.transform.position.y, sInstance.m_MainCamera.transform.position.z);
            sInstance.m_CameraMoveFlag = true;

            m_DiffCameraPosition = sInstance.m_MainCamera.transform.position - sInstance.m_ToCameraPos;
        }
        else if (!camerX && camerY)
        {
            sInstance.m_ToCameraPos = new Vector3(sInstance.m_MainCamera.transform.position.x, sInstance.m_ToCameraPos.y, sInstance.m_MainCamera.transform.position.z);
            sInstance.m_CameraMoveFlag = true;

            m_DiffCameraPosition = sInstance.m_MainCamera.transform.position - sInstance.m_ToCameraPos;
        }
        else if (!camerX && !camerY)
        {
            // The object is already inside the bounds, so no pan runs and the difference is zero.
            sInstance.m_CameraMoveFlag = false;
            m_DiffCameraPosition = Vector3.zero;
        }

        sInstance.m_CameraMoveRate = 1.0f;
    }

    public static bool PermitMoveCamera(Transform hitObj)
    {
        // The first rule that matches decides. Named colliders and expansion, caution and balloon
        // objects are refused. A built facility with finished items is not refused here but still
        // needs a later rule to return true, and anything that matches no rule is refused.
        switch (hitObj.name)
        {
            case "OverBridgeFieldCollider":
            case "BushCollider":
            case "Bg_Wavegradetion":
            case "TutorialCover":
                return false;
            default:
                if (hitObj.GetComponent<ExtendFieldManager>() != null)
                    return false;

                if (hitObj.GetComponent<FieldCautionSpawner>() != null)
                    return false;

                if (hitObj.GetComponent<BalloonAnimationManager>() != null)
                    return false;

                FieldManager fieldManager = hitObj.GetComponent<FieldManager>();
                if (fieldManager != null && fieldManager.m_State == FieldManager.FieldState.NONE)
                    return true;

                ProcessingFacilityManager facility = hitObj.GetComponent<ProcessingFacilityManager>();
                if (facility != null)
                {
                    // Facilities that are unfinished or have no completed items are refused at
                    // once.
                    if (!facility.CheckBuildingCompletionFlag() || facility.GetCompletionItemCount() == 0)
                        return false;
                }

                DomesticAnimalManager domesticAnimalManager = hitObj.GetComponent<DomesticAnimalManager>();
                // A coop passes only when it has no completed items and not all of its active
                // animals are growing. Otherwise the checks continue.
                if (domesticAnimalManager != null && domesticAnimalManager.GetCompletionItemCount() == 0 && !domesticAnimalManager.ActiveAnimalAllGrowing())
                    return true;

                AnimalManager animalManager = hitObj.GetComponent<AnimalManager>();
                if (animalManager != null)
                {
                    if (animalManager.m_State == AnimalManager.AnimalState.NONE)
                        return true;
                    else
                        return false;
                }

                FruitManager fruit = hitObj.GetComponent<FruitManager>();
                if (fruit != null)
                {
                    // Reads the fruit's parent transform, so a fruit is expected to sit under its
                    // tree. The tree must be NONE or WAIT.
                    TreeManager treeFromFruit = fruit.transform.parent.GetComponent<TreeManager>();
                    if (treeFromFruit != null)
                    {
                        if (treeFromFruit.m_State == TreeManager.TreeState.NONE
                            || treeFromFruit.m_State == TreeManager.TreeState.WAIT)
                        {
                            return true;
                        }
                    }
                }

                TreeManager treeManager = hitObj.GetComponent<TreeManager>();
                if (treeManager != null)
                {
                    if (treeManager.m_State == TreeManager.TreeState.NONE
                        || treeManager.m_State == TreeManager.TreeState.WAIT)
                    {
                        return true;
                    }
                }

                ObstacleTreeManager obstacleTree = hitObj.GetComponent<ObstacleTreeManager>();
                if (obstacleTree != null)
                {
                    return true;
                }

                RockManager rock = hitObj.GetComponent<RockManager>();
                if (rock != null)
                {
                    return true;
                }

                return false;
        }


    }

    /// <summary>
    /// 注文の拡大
    /// </summary>
    public static void SetCameraMoveOrder(Vector3 position, Transform hitObject)
    {
        // Only the zoom flag is set here. The pan to the computed target starts from Update once
        // the zoom ends.
        sInstance.m_FocusObject = hitObject;
        Vector2 cameraMove = Vector2.zero;
        cameraMove = sInstance.m_MainCamera.WorldToViewportPoint(position);

        bool camerX = false;
        bool camerY = false;
        // Mirrors the point away from (0.8, 0.2): the new centre is 2x - 0.8 and 2y - 0.2, rounded
        // to tenths. A point at (0.6, 0.5) gives a centre of (0.4, 0.8).
        float difX = cameraMove.x - 0.8f;
        float difY = cameraMove.y - 0.2f;
        float camerPositionX = cameraMove.x + difX;
        float camerPositionY = cameraMove.y + difY;

        camerPositionX = Mathf.Round(camerPositionX * 10) / 10;
        camerPositionY = Mathf.Round(camerPositionY * 10) / 10;

        cameraMove = new Vector2(camerPositionX, camerPositionY);
        sInstance.m_FromCameraPos = sInstance.m_MainCamera.transform.position;
        sInstance.m_ToCameraPos = sInstance.m_MainCamera.ViewportToWorldPoint(cameraMove);

        sInstance.m_CameraSizeFlag = true;

    }

    void CameraMove()
    {
        // Lerps from the current position, not from m_FromCameraPos, which gives the ease-out
        // described in Update.
        sInstance.m_MainCamera.transform.position = Vector3.Lerp(sInstance.m_MainCamera.transform.position, sInstance.m_ToCameraPos, m_CameraMoveDeltaTime);
    }

    void CameraSize()
    {
		// Zooms the main camera and the touch assist camera to the same size, so the two stay in
		// step. m_ApproachCameraSize is the target of every zoom.
		sInstance.m_MainCamera.orthographicSize = Mathf.Lerp(sInstance.m_MainCamera.orthographicSize, m_ApproachCameraSize, m_CameraSizeDeltaTime);
        sInstance.m_TouchController.m_TouchAssistCamera.orthographicSize = Mathf.Lerp(sInstance.m_TouchController.m_TouchAssistCamera.orthographicSize, m_ApproachCameraSize, m_CameraSizeDeltaTime);
    }

    public void SetCameraMove(Vector3 toPosition)
    {
        // Copies the whole vector, including z, and leaves the elapsed time as it is.
        m_CameraMoveFlag = true;
        m_ToCameraPos = toPosition;
    }

	public void SetCameraSize(float toSize)
	{
		// Changes the stored target for every later zoom too, including those started by
		// SetCameraMoveOrder.
		m_CameraSizeFlag = true;
		m_ApproachCameraSize = toSize;
	}

    public static void TouchCameraMoveReset()
	{
		//移動修正を初期化
		sInstance.m_CameraSizeFlag = false;
		// Stops both tweens and zeroes their timers. The targets stay in place, so setting a flag
		// again resumes toward them.
		sInstance.m_CameraSizeDeltaTime = 0;

		//移動修正を初期化
		sInstance.m_CameraMoveFlag = false;
		sInstance.m_CameraMoveDeltaTime = 0;
	}

	#region === Debug用関数 ===

    //デバック用のレベルアップ関数
    public static void DeBugAddLevel(int level)
    {
        // Debug level-up by level steps. Levels from current+1 up to current+level-1 get their six
        // unlock slots: item counts are added, and unlocked items whose ShopType is neither NONE
        // nor SHOP are registered in the shop lists. At level 3 with level = 4, levels 4, 5 and 6
        // are processed.
        LevelController levelControoler = sInstance.m_LevelController;
        ItemListParam itemList = sInstance.m_ItemList;
        int lvUpCount = 0;
        List<ItemList> lockList = new List<ItemList>();
        //チュートリアル開放課題
        if(PlayerController.GetLevel() + level >= 2)
        {
            // Tutorial buttons open once the target level reaches 2 or 5 respectively.
            TutorialController.sInstance.ActiveShopButton();
        }
        if(PlayerController.GetLevel() + level >= 5)
        {
            TutorialController.sInstance.ActiveOrderLineButton();
        }

        for (int levelCount = PlayerController.GetLevel() + 1; levelCount < PlayerController.GetLevel() + level; levelCount++)
        {
            // 単独レベルアップ報酬
            if (levelControoler.Param[levelCount].LevelUnLockItemCount_0 > 0)
            {
                PlayerController.AddItemCount(levelControoler.Param[levelCount].LevelUnLockItem_0, levelControoler.Param[levelCount].LevelUnLockItemCount_0);
            }

            if (levelControoler.Param[levelCount].LevelUnLockItem_0 != ItemList.NONE
                && itemList.Param[(int)levelControoler.Param[levelCount].LevelUnLockItem_0].ShopType != ShopType.NONE
                && itemList.Param[(int)levelControoler.Param[levelCount].LevelUnLockItem_0].ShopType != ShopType.SHOP)
            {

                lvUpCount++;
                PlayerController.AddNewShopItemList(levelControoler.Param[levelCount].LevelUnLockItem_0);
                PlayerController.AddShopLineItemList(levelControoler.Param[levelCount].LevelUnLockItem_0);
                PlayerController.ColorVariationDecoAdd(levelControoler.Param[levelCount].LevelUnLockItem_0);
            }
            lockList.Add(levelControoler.Param[levelCount].LevelUnLockItem_1);

            if (levelControoler.Param[levelCount].LevelUnLockItemCount_1 > 0)
            {
                PlayerController.AddItemCount(levelControoler.Param[levelCount].LevelUnLockItem_1, levelControoler.Param[levelCount].LevelUnLockItemCount_1);
            }
            if (levelControoler.Param[levelCount].LevelUnLockItem_1 != ItemList.NONE
                && itemList.Param[(int)levelControoler.Param[levelCount].LevelUnLockItem_1].ShopType != ShopType.NONE
                && itemList.Param[(int)levelControoler.Param[levelCount].LevelUnLockItem_1].ShopType != ShopType.SHOP)
            {
                lvUpCount++;
                PlayerController.AddNewShopItemList(levelControoler.Param[levelCount].LevelUnLockItem_1);
                PlayerController.AddShopLineItemList(levelControoler.Param[levelCount].LevelUnLockItem_1);
                PlayerController.ColorVariationDecoAdd(levelControoler.Param[levelCount].LevelUnLockItem_1);
            }
            lockList.Add(levelControoler.Param[levelCount].LevelUnLockItem_2);

            if (levelControoler.Param[levelCount].LevelUnLockItemCount_2 > 0)
            {
                PlayerController.AddItemCount(levelControoler.Param[levelCount].LevelUnLockItem_2, levelControoler.Param[levelCount].LevelUnLockItemCount_2);
            }
            if (levelControoler.Param[levelCount].LevelUnLockItem_2 != ItemList.NONE
                && itemList.Param[(int)levelControoler.Param[levelCount].LevelUnLockItem_2].ShopType != ShopType.NONE
                && itemList.Param[(int)levelControoler.Param[levelCount].LevelUnLockItem_2].ShopType != ShopType.SHOP)
            {
                lvUpCount++;
                PlayerController.AddNewShopItemList(levelControoler.Param[levelCount].LevelUnLockItem_2);
                PlayerController.AddShopLineItemList(levelControoler.Param[levelCount].LevelUnLockItem_2);
                PlayerController.ColorVariationDecoAdd(levelControoler.Param[levelCount].LevelUnLockItem_2);
            }
            lockList.Add(levelControoler.Param[levelCount].LevelUnLockItem_3);

            if (levelControoler.Param[levelCount].LevelUnLockItemCount_3 > 0)
            {
                PlayerController.AddItemCount(levelControoler.Param[levelCount].LevelUnLockItem_3, levelControoler.Param[levelCount].LevelUnLockItemCount_3);
            }
            if (levelControoler.Param[levelCount].LevelUnLockItem_3 != ItemList.NONE
                && itemList.Param[(int)levelControoler.Param[levelCount].LevelUnLockItem_3].ShopType != ShopType.NONE
                && itemList.Param[(int)levelControoler.Param[levelCount].LevelUnLockItem_3].ShopType != ShopType.SHOP)
            {
                lvUpCount++;
                PlayerController.AddNewShopItemList(levelControoler.Param[levelCount].LevelUnLockItem_3);
                PlayerController.AddShopLineItemList(levelControoler.Param[levelCount].LevelUnLockItem_3);
                PlayerController.ColorVariationDecoAdd(levelControoler.Param[levelCount].LevelUnLockItem_3);
            }
            lockList.Add(levelControoler.Param[levelCount].LevelUnLockItem_4);

            if (levelControoler.Param[levelCount].LevelUnLockItemCount_4 > 0)
            {
                PlayerController.AddItemCount(levelControoler.Param[levelCount].LevelUnLockItem_4, levelControoler.Param[levelCount].LevelUnLockItemCount_4);
            }
            if (levelControoler.Param[levelCount].LevelUnLockItem_4 != ItemList.NONE
                && itemList.Param[(int)levelControoler.Param[levelCount].LevelUnLockItem_4].ShopType != ShopType.NONE
                && itemList.Param[(int)levelControoler.Param[levelCount].LevelUnLockItem_4].ShopType != ShopType.SHOP)
            {
                lvUpCount++;
                PlayerController.AddNewShopItemList(levelControoler.Param[levelCount].LevelUnLockItem_4);
                PlayerController.AddShopLineItemList(levelControoler.Param[levelCount].LevelUnLockItem_4);
                PlayerController.ColorVariationDecoAdd(levelControoler.Param[levelCount].LevelUnLockItem_4);
            }
            lockList.Add(levelControoler.Param[levelCount].LevelUnLockItem_5);

            if (levelControoler.Param[levelCount].LevelUnLockItemCount_5 > 0)
            {
                PlayerController.AddItemCount(levelControoler.Param[levelCount].LevelUnLockItem_5, levelControoler.Param[levelCount].LevelUnLockItemCount_5);
            }
            if (levelControoler.Param[levelCount].LevelUnLockItem_5 != ItemList.NONE
                && itemList.Param[(int)levelControoler.Param[levelCount].LevelUnLockItem_5].ShopType != ShopType.NONE
                && itemList.Param[(int)levelControoler.Param[levelCount].LevelUnLockItem_5].ShopType != ShopType.SHOP)
            {
                lvUpCount++;
                PlayerController.AddNewShopItemList(levelControoler.Param[levelCount].LevelUnLockItem_5);
                PlayerController.AddShopLineItemList(levelControoler.Param[levelCount].LevelUnLockItem_5);
                PlayerController.ColorVariationDecoAdd(levelControoler.Param[levelCount].LevelUnLockItem_5);
            }
        }

        // The level is set to one below the target, 3 + 4 - 1 = 6 in the example above, and then
        // AddLevel and AddDummyLevel are called.
        PlayerController.sInstance.m_Level = PlayerController.GetLevel() + level - 1;
        PlayerController.sInstance.m_DummyLevel = PlayerController.GetDummyLevel() + level - 1;
		
        PlayerController.AddLevel();
        PlayerController.AddDummyLevel();
    }
    public static int GetFieldItemCount(ItemList item)
    {

        // Counts units of item in production: growing fields for SHOP items, live fruit trees for
        // BANANA, APPLE and CACAO, and active children under a coop path for the four animals. The
        // trees and coops are found by object name, so renaming those scene objects changes the
        // result.
        ItemListParam itemList = sInstance.m_ItemList;
        int count = 0;
        //畑item生成できない状態の時を考えて作る
        if (itemList.Param[(int)item].ShopType == ShopType.SHOP)
        {
            foreach (Transform childe in sInstance.m_FieldBox.transform)
            {
                FieldManager childData = childe.GetComponent<FieldManager>();
                if (childData != null && childData.m_State != FieldManager.FieldState.NONE)
                {
                    if (childData.m_GrowItem == item)
                    {
                        count++;
                    }
                }
            }
        }
        if (item == ItemList.BANANA || item == ItemList.APPLE || item == ItemList.CACAO)
        {
            Transform itemTree = sInstance.m_Game.transform.Find("ValuableTreeBox");
            if (itemTree != null)
            {
                foreach (Transform childTree in itemTree)
                {
                    TreeManager manager = childTree.GetComponent<TreeManager>();
                    if (manager != null && manager.m_State != TreeManager.TreeState.DIE && manager.m_State != TreeManager.TreeState.NONE)
                    {
                        if ((ItemList)manager.m_GrowItem == item)
                        {
                            count++;
                        }
                    }

                }
            }
        }
        if (item == ItemList.CHICKEN || item == ItemList.BEE || item == ItemList.COW || item == ItemList.PIG)
        {
            string itemBox = string.Empty; //親のゲームオブジェクト（ボックス）
            string itemName = string.Empty; //3_ニワトリ小屋/Gameobject

            switch (item)
            {
                case ItemList.CHICKEN:
                    itemBox = "ChickenCoopBox";
                    itemName = "CHICKENCOOP/GameObject";
                    break;
                case ItemList.BEE:
                    itemBox = "ApiaryBox";
                    itemName = "APIARY/GameObject";
                    break;
                case ItemList.COW:
                    itemBox = "CowPastureBox";
                    itemName = "COWPASTURE/GameObject";
                    break;
                case ItemList.PIG:
                    itemBox = "PigPenBox";
                    itemName = "PIGPEN/GameObject";
                    break;
            }

            foreach (Transform childObject in sInstance.m_Game.transform)
            {
                if (childObject.name == itemBox)//ポックスが一致したら
                {
                    // The path is relative to the box. Every active child of the found object
                    // counts as one animal.
                    Transform findItemName = childObject.FindChild(itemName);
                    if (findItemName != null)
                    {
                        foreach (Transform child in findItemName)
                        {
                            if (child.gameObject.activeSelf) //生き（虚無）
                            {
                                count++;
                            }
                        }
                    }
                }
            }
        }
        return count;
    }
    #endregion

    #region === ゲーム内での定型処理 ===

    private void _InitializeItemTable()
    {
        // Runs once in Awake. Entries are keyed by ObjectName.ToString(), which matches the prefab
        // names used elsewhere.
        foreach (var item in m_ItemList.Param)
        {
            name2item.Add(item.ObjectName.ToString(), item);
        }
    }

    public static bool IsExistItem(string name)
    {
        // Reads through sInstance, so it needs the scene's instance to have awoken.
        return sInstance.name2item.ContainsKey(name);
    }

    public static bool TryGetItemByName(string name, out ItemListParam.InnerClass item)
    {
        return sInstance.name2item.TryGetValue(name, out item);
    }

    public static long GetNowTime()
    {
        // Local-clock ticks of 100 ns each. The debug offset lets the game's time be pushed
        // forward to test timers.
        long nowtime = System.DateTime.Now.Ticks;

        // ゲームの時計の針をずらしてデバック
        if (Property.debugMenu)
            nowtime += sInstance.m_DeltaTime;

        return nowtime;
    }

    /// <summary>
    /// 時間の単位の差
    /// </summary>
    /// <returns>The diff time.</returns>
    public static long GetDiffTime(long time)
    {
        long nowTime = GetNowTime();

        // 10,000,000 ticks make one second, and the integer division truncates. Times 90 s apart
        // (900,000,000 ticks) give 90, and a time in the future gives a negative result.
        long diffTime = (nowTime - time) / (10000000);

        return diffTime;
    }

    /// <summary>
    /// 後何秒だから現在は何時何秒だよ
    /// </summary>
    public static long GetAfterTime(long time)
    {
        long nowTime = GetNowTime();

        // Converts seconds to ticks: 60 s adds 600,000,000 ticks to the current time.
        long afterTime = nowTime + (time * 1000 * 1000 * 10);

        return afterTime;
    }

    /// <summary>
    /// 時間加速しきゅー
    /// </summary>
    public static int getShortageRubyCount(long time)
    {
        //1分以上（1分ぶん加算）
        return (time > 60) ? (int)System.Math.Round(Mathf.Sqrt((5 * (time / 60)) + 20) / 5) : 1;
    }

    /// <summary>
    /// 秒を → 24:59:59に加工する
    /// </summary>
    /// <returns>The timer.</returns>
    /// this.m_GrowTimer
    public string ConvertTimer(int second)
    {
        // Two digits with a leading zero below 10. Hours are not capped, so 100 hours print as
        // "100".
        System.Converter<int, string> pad = null;
        pad = (int num) =>
        {
            // 10未満にちゅっく
            if (num < 10)
                return "0" + num;
            return "" + num;
        };

        // なん分か
        int m = second / 60;

        if (second < 60) // １分未満の値
            return "00:" + pad(second);
        else if (second < 60 * 60) // １時間未満の値
            return pad(m) + ":" + pad(second - 60 * m);
        else
        {
            // なん時間
            int h = m / 60;

            // m != h ギリギリせーふてぃー
            m -= 60 * h;

            // For 3725 s: m = 62, h = 1, m becomes 2 and the seconds are 3725 - 3600 - 120 = 5,
            // which gives "01:02:05".
            return pad(h) + ":" + pad(m) + ":" + pad(second - (60 * 60) * h - 60 * m);
        }

    }

    public void CreateStarRock()
    {
        // 島遊び中にはいらない
        if (FriendIslandController.In())
            return;

        // Creates star rocks for time passed since the last creation. It stops during island play,
        // at the cap, with no empty cell, or while the last time is 0, and it never lets the total
        // go above three.
        int amount = m_StarRockBox.transform.childCount;

        //レアロックの数が上限より下じゃない限り出現しない
        if (amount >= ROCKSTAR_MAX_COUNT)
            return;

        //復活できる場所がなかったら復活しない
        List<int> canUseMapId = MapController.GetEmptyMapId();
        if (canUseMapId.Count == 0)
            return;

        // The time comes from SetStarRockTime. Until that is called, this stays 0 and no rock is
        // ever created.
        long lastTime = GetStarRockTime();
        Debug.Log(lastTime);

        // 恐竜蛸が生成できる時刻じゃない限り出現しない
        if (lastTime == 0)
            return;

        long diffTime = GetDiffTime(lastTime);
        // Elapsed seconds become whole hours and then rocks: 100 hours is 360,000 s, which gives
        // 100 / 48 = 2.
        int elapsedHours = (int)(diffTime / 60 / 60);
        int amountCreate = elapsedHours / ROCKSTAR_RESPAWN_TIME;

        if (amountCreate > ROCKSTAR_MAX_COUNT)
            amountCreate = ROCKSTAR_MAX_COUNT;

        if (amountCreate <= 0)
            return;

        // The existing count limits how many are added: 0 allows up to 3, 1 allows at most 2, and
        // 2 allows 1. Afterwards the time is reset to now, so leftover hours are dropped (100 h
        // yields 2 rocks and loses the other 4 h).
        switch (amount)
        {
            case 0:
                for (int count = 0; count < amountCreate; count++)
                {
                    // The integer Random.Range excludes its upper bound. Each chosen cell is
                    // removed from the list, so two rocks never share a cell in one call.
                    int selledIndex = Random.Range(0, canUseMapId.Count);
                    int mapId = canUseMapId[selledIndex];
                    canUseMapId.RemoveAt(selledIndex);

                    GameObject rockObjet = (GameObject)Instantiate(m_RockStar);
                    rockObjet.transform.parent = m_StarRockBox.transform;
                    rockObjet.transform.name = rockObjet.transform.name.Replace("(Clone)", string.Empty);
                    ObjectManager manater = rockObjet.GetComponent<ObjectManager>();
                    if (manater != null)
                    {
                        manater.SetOnMap(mapId, (int)ItemList.ROCKSTAR);

                    }
                    RockManager rockManager = rockObjet.GetComponent<RockManager>();
                    if (rockManager != null)
                    {
                        rockManager.m_RockStarId = m_RockStarUniqueId;
                    }
                    m_RockStarUniqueId++;
                }

                break;

            case 1:
                // 3個出るタイミングの場合は2個にする
                if (amountCreate == 3)
                {
                    amountCreate = 2;
                }

                for (int count = 0; count < amountCreate; count++)
                {
                    int selledIndex = Random.Range(0, canUseMapId.Count);
                    int mapId = canUseMapId[selledIndex];
                    canUseMapId.RemoveAt(selledIndex);

                    GameObject rockObjet = (GameObject)Instantiate(m_RockStar);
                    rockObjet.transform.parent = m_StarRockBox.transform;
                    rockObjet.transform.name = rockObjet.transform.name.Replace("(Clone)", string.Empty);
                    ObjectManager manater = rockObjet.GetComponent<ObjectManager>();
                    if (manater != null)
                    {
                        manater.SetOnMap(mapId, (int)ItemList.ROCKSTAR);

                    }
                    RockManager rockManager = rockObjet.GetComponent<RockManager>();
                    if (rockManager != null)
                    {
                        rockManager.m_RockStarId = m_RockStarUniqueId;
                    }
                    m_RockStarUniqueId++;
                }
                break;

            case 2:

                if (amountCreate > 0)
                {
                    int selledIndex = Random.Range(0, canUseMapId.Count);
                    int mapId = canUseMapId[selledIndex];
                    canUseMapId.RemoveAt(selledIndex);

                    GameObject rockObjet = (GameObject)Instantiate(m_RockStar);
                    rockObjet.transform.parent = m_StarRockBox.transform;
                    rockObjet.transform.name = rockObjet.transform.name.Replace("(Clone)", string.Empty);
                    ObjectManager manater = rockObjet.GetComponent<ObjectManager>();
                    if (manater != null)
                    {
                        manater.SetOnMap(mapId, (int)ItemList.ROCKSTAR);

                    }
                    RockManager rockManager = rockObjet.GetComponent<RockManager>();
                    if (rockManager != null)
                    {
                        rockManager.m_RockStarId = m_RockStarUniqueId;
                    }
                    m_RockStarUniqueId++;
                }
                break;
        }

        // 次の生成時間をセット
        SetStarRockTime(GetNowTime());
    }

    public static void SetStarRockTime(long time)
    {
        // The stored time is in DateTime ticks, the same units as GetNowTime.
        sInstance.m_CreateStarRockTime = time;
    }

    public static long GetStarRockTime()
    {
        return sInstance.m_CreateStarRockTime;
    }

    public static void CreateExpStar(GameObject parentObj, ItemList growItem = ItemList.NONE)
    {
        // The star is parented at the source's origin and plays one of the clips "ExpStar_0" to
        // "ExpStar_3", because the integer range excludes 4.
        GameObject expStar = (GameObject)Instantiate(sInstance.m_ExpStar);
        expStar.transform.parent = parentObj.transform;
        expStar.transform.localPosition = Vector3.zero;
        expStar.animation.Play("ExpStar_" + Random.Range(0, 4));
        expStar.GetComponent<ExperienceStar>().m_GrowItem = (ItemListProperty)growItem;
        expStar.GetComponent<ExperienceStar>().m_DestroySelfFlag = true;

        bool kuppsu = false;
        int kuppsuExp = 0;
        if (parentObj != null)
        {
            // Creature sources are matched by their instance names with the "(Clone)" suffix and
            // give fixed experience of 1, 2 or 3. Any other source gives the growItem's
            // ExperiencePoint from the item table.
            switch (parentObj.name)
            {
                case "Mole(Clone)":
                case "BigMole(Clone)":
                    kuppsu = true;
                    kuppsuExp = 1;
                    break;
                case "Crab(Clone)":
                case "BigCrab(Clone)":
                    kuppsu = true;
                    kuppsuExp = 2;
                    break;
                case "Fish(Clone)":
                case "BigFish(Clone)":
                    kuppsu = true;
                    kuppsuExp = 3;
                    break;
            }
        }

        if (kuppsu)
            PlayerController.AddExperience(kuppsuExp);
        else
            PlayerController.AddExperience(sInstance.m_ItemList.Param[(int)growItem].ExperiencePoint);
    }

    public static int PresentCoinCount()
    {
        int count = 0;
        int level = PlayerController.GetLevel();
        float rand = Random.value;

        // At level 10 this gives 500 plus 0 to 100, since Random.value lies between 0 and 1.
        count = level * 50 + (int)(Mathf.Pow(level, 2) * rand);

        return count;
    }

    public static int PresentExpCount()
    {
        int count = 0;
        float rand = Random.value;

        // Always returns 100.
        count = 100;


        return count;
    }

    /// <summary>
    /// 売却アイテム基準でプレゼント決める
    /// </summary>
    public static ItemList PresentProductItem()
    {
        // Candidates are items unlocked at or below the player's level that are barn or silo
        // items. They are sorted by sell price, highest first, and the pick is uniform among the
        // ten most valuable, with WHEAT used when none qualify.
        ItemListParam.InnerClass[] itemList = sInstance.m_ItemList.Param;
        List<ItemList> probabilityItemList = new List<ItemList>(); //抽選対象リスト
        int playerLevle = PlayerController.GetLevel();

        #region 抽選対象の取得（レベルで解禁されてるもののみ）
        for (int i = 0; i < itemList.Length; i++)
        {
            if (itemList[i].UnLockLevel <= playerLevle) //獲得してるアイテムかつ売却アイテムだったら
            {
                // 農作物かつ
                if(itemList[i].IsBarnItem || itemList[i].IsSiloItem)
                    probabilityItemList.Add(itemList[i].ObjectName);
            }
        }
        #endregion

        #region 商品の高額な方まで抽選幅を狭める
        probabilityItemList.Sort(new ProductItemCompare());

        if(probabilityItemList.Count == 0)
            probabilityItemList.Add(ItemList.WHEAT);

        // Min keeps the range inside the list when fewer than ten candidates exist. Range(0, 3)
        // picks index 0, 1 or 2.
        int selectedIndex = Random.Range(0, System.Math.Min(10, probabilityItemList.Count));
        #endregion

        ItemList selectedItem = probabilityItemList[selectedIndex];

        return selectedItem;
    }

    /// <summary>
    /// 装飾パーツプレゼント
    /// </summary>
    public static ItemList PresentDecoPart()
    {
        // Candidates are decorations unlocked strictly below the player's level that cost no
        // rubies. The pick is uniform, with HAY used when the list is empty.
        ItemListParam itemList = sInstance.m_ItemList;
        List<ItemList> probabilityItemList = new List<ItemList>(); //抽選対象リスト
        int playerLevle = PlayerController.GetLevel();

        #region 抽選対象の取得（レベルで解禁されてるもののみ）
        for (int i = 0; i < itemList.Param.Length; i++)
        {
            if (itemList.Param[i].UnLockLevel < playerLevle
                && itemList.Param[i].ShopType == ShopType.DECORATION
                && itemList.Param[i].Ruby <= 0) //獲得してるアイテムかつ売却アイテムだったら
            {
                probabilityItemList.Add(itemList.Param[i].ObjectName);
            }
        }
        #endregion

        if(probabilityItemList.Count == 0)
            probabilityItemList.Add(ItemList.HAY);

        int selectedIndex = Random.Range(0, probabilityItemList.Count);
        ItemList selectedItem = probabilityItemList[selectedIndex];

        return selectedItem;
    }

    /// <summary>
    /// 解禁されている商品の数 (Newの商品以上レベルアップした場合、上限到達)
    /// </summary>
    public static int HarvestActiveCount()
    {
        // Counts SHOP items unlocked at or below the player's level. SetCameraMove uses this count
        // to choose the field bounds.
        int count = 0;
        int playerLevle = PlayerController.GetLevel();
        ItemListParam itemList = sInstance.m_ItemList;
        for (int i = 0; i < itemList.Param.Length; i++)
        {
            if (itemList.Param[i].UnLockLevel <= playerLevle 
                && itemList.Param[i].ShopType == ShopType.SHOP)
            {
                count++;
            }
        }
        return count;
    }

    // GameScene(非移動ステージ)に引っ越しするときに
    // ターンなしにすると盛大に土地解放やらかす
    public static List<ItemList> NotTurnObjectList()
    {
        // Builds a new list on each call, so callers may change it freely.
        return new List<ItemList>{ItemList.WOODFENCE,ItemList.HEDGE,ItemList.SMALLHEDGE};
    }
    #endregion

    /// <summary>
    /// セーブする前の準備をする
    /// </summary>
    public static void SavePrepare()
    {
        // ここから、移動中だった場合後処理
        if (TouchController.GetMovingModeFlag() && TouchController.sInstance.GetPurchaseFlag())
        {
            // A purchase in progress has its purchase and ruby-purchase flags cleared before
            // saving.
            TouchController.sInstance.SetPurchaseFlag(false);
            TouchController.SetRubyRubyPurchaseFlag(false);
        }

        if (ObjectManager.m_MovingObject != null)
        {
            // An object already on the map (m_OldMapId not -1) goes back to its old cell. A newly
            // bought one is destroyed and move mode is closed.
            if (ObjectManager.m_MovingObject.m_OldMapId != -1)
            {
                TouchController.sInstance.ReturnOldPosithin(ObjectManager.m_MovingObject);
            }
            else
            {
                ObjectManager.m_MovingObject.Destroy();

                TouchController.sInstance.CloseObjectMoveAssist();
                TouchController.sInstance.SetMovingObject(null);
                TouchController.SetMovingModeFlag(false);
            }
        }

    }

    public static int GetDiamondSide(ItemList item)
    {
        ItemListParam.InnerClass[] itemList = GameController.sInstance.m_ItemList.Param;
        // Values outside the item table give 0 instead of throwing.
        if ((int)item < 0 || itemList.Length <= (int)item)
            return 0;
        return itemList[(int)item].DiamondSide;
    }

    /// <summary>
    /// 面積から(１辺の長さ)/2を取得する - 当たり判定用
    /// </summary>
    public static int GetSidesLength(ItemList item)
    {
        // Returns the smallest n of at least 1 with n * n ≥ area: area 9 gives 3, area 10 gives 4,
        // and area 0 gives 1.
        int area = GetDiamondSide(item);
        int edgeHalfLength = 1;

        while (edgeHalfLength * edgeHalfLength < area)
        {
            edgeHalfLength++;
        }


        return edgeHalfLength;
    }

    /// <summary>
    /// SpriteAtlasを指定して色違いの見た目をそれっぽくする
    /// </summary>
    public static void ColorVariationDeco(ItemList item, exSprite sprite)
    {
        // 見た目を変える
        switch (item)
        {
            // Each family of fences, benches and chairs shares one sprite, chosen from the
            // sprite's own atlas by name. The second switch then tints it.
            case ItemList.BLACKFENCE:
            case ItemList.BROWNFENCE:
            case ItemList.REDFENCE:
            case ItemList.YELLOWFENCE:
            case ItemList.BLUEFENCE:
                sprite.SetSprite(sprite.atlas, sprite.atlas.GetIndexByName("Item712"), false);
                break;
            case ItemList.BLACKBENCH:
            case ItemList.BROWNBENCH:
            case ItemList.REDBENCH:
            case ItemList.YELLOWBENCH:
            case ItemList.BLUEBENCH:
                sprite.SetSprite(sprite.atlas, sprite.atlas.GetIndexByName("Item719"), false);
                break;

            case ItemList.CHAIRBLACK:
            case ItemList.CHAIRBROWN:
            case ItemList.CHAIRRED:
            case ItemList.CHAIRYELLOW:
            case ItemList.CHAIRBLUE:
                sprite.SetSprite(sprite.atlas, sprite.atlas.GetIndexByName("Item777"), false);
                break;
        }
        // 色を変える
        switch (item)
        {
            // Each variant gets its colour from the public fields, so the inspector values decide
            // the look.
            case ItemList.BLACKFENCE:
            case ItemList.BLACKBENCH:
            case ItemList.CHAIRBLACK:
                sprite.color = sInstance.BLACK;
                break;
            case ItemList.BLUEFENCE:
            case ItemList.BLUEBENCH:
            case ItemList.CHAIRBLUE:
                sprite.color = sInstance.BLUE;
                break;
            case ItemList.BROWNFENCE:
            case ItemList.BROWNBENCH:
            case ItemList.CHAIRBROWN:
                sprite.color = sInstance.BROWN;
                break;
            case ItemList.REDFENCE:
            case ItemList.REDBENCH:
            case ItemList.CHAIRRED:
                sprite.color = sInstance.RED;
                break;
            case ItemList.YELLOWFENCE:
            case ItemList.YELLOWBENCH:
            case ItemList.CHAIRYELLOW:
                sprite.color = sInstance.YELLOW;
                break;
        }
    }

    /// <summary>
    /// 操作可能かどうか
    /// </summary>
    public bool IsTouchFree()
    {
        // Touch is free when no touch is in progress, touch is enabled, and no panel is open.
        return !TouchController.GetTouchingFlag()
                && TouchController.m_TouchableFlag
                && PanelManager.m_CurrentPanel == null;
    }

    public static bool IsInGameScene()
    {
        // GameController is a Unity object, so the overloaded != is also false once the instance
        // has been destroyed, even though sInstance is never set back to null.
        if (sInstance != null)
        {
            return true;
        }
        return false;
    }

    public static int GetPrice(ItemList item)
    {
        // Starts from the table's BuyMoney. FIELD costs four times as much while forced placement
        // is still running, which matches the four fields ItemPurchase creates then; animals, cats
        // and shop extension use their own tables.
        ItemListParam.InnerClass itemList = sInstance.m_ItemList.Param[(int)item];

        int price = itemList.BuyMoney;

        if(!ForceDispositionManager.IsEnded && item == ItemList.FIELD)
        {
            price *= 4;
        }
        else if (item == ItemList.CHICKEN || item == ItemList.BEE || item == ItemList.COW || item == ItemList.PIG)
        {
            price = AnimalPrice(item);
        }
        else if (item == ItemList.NYANKO)
        {
            price = NyankoPrice();
        }
        else if(item == ItemList.EXTENDSHOP)
        {
            price = ShopPrice();
        }

        return price;
    }
    public static int AnimalPrice(ItemList item)
    {
        // The count comes from the last child with a manager, since each loop overwrites it.
        // Counts not listed give a price of 0.
        int price = 0;
        int count = 0; //現在飼育できる数
        switch (item)
        {
            case ItemList.CHICKEN: //ニワトリ
                foreach(Transform child in sInstance.m_ChickenCoopBox.transform)
                {
                    DomesticAnimalManager manager = child.GetComponent<DomesticAnimalManager>();
                    if(manager != null)
                    {
                        count = manager.CheckCurrentActiveAnimal();
                    }
                }
                switch (count)
                {
                    case 0:
                        price = 50;
                        break;
                    case 1:
                        price = 50;
                        break;
                    case 2:
                        price = 50;
                        break;
                    case 3:
                        price = 60;
                        break;
                    case 4:
                        price = 70;
                        break;
                }  
                break;
            case ItemList.BEE: //蜂
                foreach (Transform child in sInstance.m_ApiaryBox.transform)
                {
                    DomesticAnimalManager manager = child.GetComponent<DomesticAnimalManager>();
                    if (manager != null)
                    {
                        count = manager.CheckCurrentActiveAnimal();
                    }
                }
                switch (count)
                {
                    case 0:
                        price = 100;
                        break;
                    case 1:
                        price = 120;
                        break;
                    case 2:
                        price = 140;
                        break;
                    case 3:
                        price = 160;
                        break;
                    case 4:
                        price = 180;
                        break;
                    case 5:
                        price = 200;
                        break;
                }
                break;
            case ItemList.COW: //牛
                foreach (Transform child in sInstance.m_CowPastureBox.transform)
                {
                    DomesticAnimalManager manager = child.GetComponent<DomesticAnimalManager>();
                    if (manager != null)
                    {
                        count = manager.CheckCurrentActiveAnimal();
                    }
                }
                switch (count)
                {
                    case 0:
                        price = 500;
                        break;
                    case 1:
                        price = 600;
                        break;
                    case 2:
                        price = 700;
                        break;
                    case 3:
                        price = 800;
                        break;
                    case 4:
                        price = 1000;
                        break;
                }
                break;
            case ItemList.PIG: //豚
                foreach (Transform child in sInstance.m_PigPenBox.transform)
                {
                    DomesticAnimalManager manager = child.GetComponent<DomesticAnimalManager>();
                    if (manager != null)
                    {
                        count = manager.CheckCurrentActiveAnimal();
                    }
                }
                switch (count)
                {
                    case 0:
                        price = 30000;
                        break;
                    case 1:
                        price = 60000;
                        break;
                    case 2:
                        price = 90000;
                        break;
                    case 3:
                        price = 120000;
                        break;
                    case 4:
                        price = 150000;
                        break;
                }
                break;
        }

        return price;
    }
    public static int ShopPrice()
    {
        // The price is for the next shop level: level 0 gives 1,000 and level 3 gives 1,000,000,
        // while any other level gives 0.
        int shopCount = ShopLevelController.GetShopLevel() + 1;
        int shopPrice = 0;

        switch (shopCount)
        {
            case 1:
                shopPrice = 1000;
                break;
            case 2:
                shopPrice = 100000;
                break;
            case 3:
                shopPrice = 500000;
                break;
            case 4:
                shopPrice = 1000000;
                break;
        }
        return shopPrice;
    }

    public static int NyankoPrice()
    {
        // Priced by the current number of cats. Counts above 12 cost (count - 11) × 100,000, so 13
        // cats give 200,000.
        int nyankoCount = PlayerController.GetAllCatCount(); ; //現在のネコの数
        int nyankoPrice = 0;
        switch (nyankoCount)
        {
            case 3:
                nyankoPrice = 100;
                break;
            case 4:
                nyankoPrice = 300;
                break;
            case 5:
                nyankoPrice = 500;
                break;
            case 6:
                nyankoPrice = 1000;
                break;
            case 7:
                nyankoPrice = 2000;
                break;
            case 8:
                nyankoPrice = 3000;
                break;
            case 9:
                nyankoPrice = 5000;
                break;
            case 10:
                nyankoPrice = 10000;
                break;
            case 11:
                nyankoPrice = 50000;
                break;
            case 12:
                nyankoPrice = 100000;
                break;
            default:
                nyankoPrice = (nyankoCount - 11) * 100000;
                break;
        }

        return nyankoPrice;
    }

    private class ProductItemCompare : Comparer<ItemList>
    {
        public override int Compare(ItemList x, ItemList y)
        {
            var list = GameController.sInstance.m_ItemList.Param;
            // Returns y's sell price minus x's, so sorting puts higher sell prices first.
            return list[(int)y].SellMoney - list[(int)x].SellMoney;
        }
    }




}
