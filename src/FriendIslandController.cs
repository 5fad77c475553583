using UnityEngine;


/// <summary>
/// 他島表示コントローラ
/// </summary>
public class FriendIslandController : MonoBehaviour
{
    /// <summary>他島表示状態class</summary>
    static bool inFriendIsland;

    /// <summary>島を移動中かどうかclass</summary>
    static bool moveIsland;

    /// <summary>見に行く状態かどうかclass</summary>
    static bool moveFriendIsland;

    /// <summary>移動先のユーザーIDclass</summary>
    public static string MoveIslandUserId;

    /// <summary>島データ取得失敗フラグclass</summary>
    public static bool FaildLoad;

    /// <summary>島データclass</summary>
    static SaveDataModel friendIslandSaveData;

    /// <summary>自分のIslandclass</summary>
    static SaveDataModel mySaveData;

    /// <summary>セーブデータ変更済みかどうかのフラグ</summary>
    static bool modifiedMySaveData;

    /// <summary>
    /// Set in Awake so static BackToHome can reach the live instance; while it is null, BackToHome
    /// does nothing.
    /// </summary>
    static FriendIslandController sInstance = null;


    /// <summary>
    /// 島IN関数(class)
    /// </summary>
    public static bool In()
    {
        return inFriendIsland;
    }

    void Awake()
    {
        // Singleton設定
        sInstance = this;
    }


    /// <summary>
    /// 更新関数
    /// </summary>
    void Update()
    {
        // 島を移動しているかどうか
        if (moveIsland)
        {
            moveIsland = false;
            // Deferred to Update so MoveIsland, being static, only raises a flag and the scene
            // change happens on this object's frame.
            _StartGotoFriendIsland();
        }
	}


    /// <summary>
    /// 島読み込み開始後
    /// </summary>
    public static void OnStartLoadIsland()
    {
        // 島に入っている状態フラグを更新する
        inFriendIsland = moveFriendIsland;
    }


    /// <summary>
    /// Saves the home island only when leaving it, so hopping between friends keeps the first home
    /// snapshot.
    /// </summary>
    void _StartGotoFriendIsland()
    {
        // 自分視点である場合
        if(!inFriendIsland)
        {
            // セーブデータを保存する
            mySaveData = GameController.SaveAll();
        }

        // 見に行く状態オン
        moveFriendIsland = true;

        // 島読み込み
        _LoadIsland();
    }

    /// <summary>
    /// 島移動キャンセルclass
    /// </summary>
    public static void CancelMoveIsland()
    {
        // Dropping the saved snapshot and flag makes the next load treat the player as home again.
        mySaveData = null;
        inFriendIsland = false;
    }


    void _BackToHome()
    {
        // リロードする場合、nullにしておかないと直前の島が表示される
        mySaveData = null;
        MoveIslandUserId = null;
        moveFriendIsland = false;
        _LoadIsland();
    }
    /// <summary>
    /// ホームに戻る関数(class)
    /// </summary>
    public static void BackToHome(bool faildLoad = false)
    {
        if (sInstance != null)
        {
            FaildLoad = faildLoad;
            sInstance._BackToHome();
        }
    }
    /// <summary>
    /// 島読み込み(void)
    /// </summary>
    void _LoadIsland()
    {
        // Cleared before the scene change so the loading scene never sees data from the previous
        // visit.
        friendIslandSaveData = null;
        SaveDataManager.LoadFinishFlag = false;
        //ロード画面を挟む
    
        Application.LoadLevel("SwitchFriendIsland");
    }

    /// <summary>
    /// 他の島へ移動(class)
    /// </summary>
    /// <param name="userId">移動先ユーザID</param>
    public static void MoveIsland(string userId)
    {
        MoveIslandUserId = userId;
        FaildLoad = false;
        moveIsland = true;
    }

    /// <summary>
    /// デバッグ用(void)
    /// </summary>
    void OnGUI()
    {
        if (!Debug.isDebugBuild) return;
        GUILayout.BeginArea(new Rect(100, 0, 200, 200));
        if (GUILayout.Button("Load"))
        {
            MoveIsland("129");
        }
        if (GUILayout.Button("Back"))
        {
            BackToHome();
        }
        if (GUILayout.Button("Advanced"))
        {
            GameController.AdvancedBackup();
        }
        GUILayout.EndArea();
    }

    /// <summary>
    /// JSON型式を変換
    /// </summary>
    /// <param name="json">jsonデータ</param>
    public static bool SetFriendIslandSaveData(string json)
    {
        // Left null on a parse failure so callers never get a partially built model.
        friendIslandSaveData = null;
        try
        {
            friendIslandSaveData = Nyanko.JSONSerializer.Deserialize<SaveDataModel>(json);
        }
        catch (System.Exception)
        {
            return false;
        }

        return true;
    }


    /// <summary>
    /// Returns null until a load has deserialized successfully.
    /// </summary>
    public static SaveDataModel GetFriendIslandData()
    {
        return friendIslandSaveData;
    }

    public static SaveDataModel SaveMyIsland()
    {
        SaveDataManager.Save(mySaveData);

        return mySaveData;
    }
}
