using UnityEngine;
using System.Collections;

public class FriendIslandSwitch : MonoBehaviour
{

	[UnityEngine.SerializeField]
	private float fadeoutTime= 1.0f; 

	[UnityEngine.SerializeField]
	private UnityEngine.Material[] useMaterials;

	[UnityEngine.SerializeField]
	private LoadingMeter loadingMeter;

	private AsyncOperation loadOperation;

	private bool inAdbancedBackup;

    void Awake()
    {
        TextureManager.Retains(useMaterials);

		loadingMeter.SetMeter(0);

        BootController.QuitBootScene = false;
    }

	void Start()
	{
		// Activation is held back so the game scene cannot start until the island data has been
		// fetched and static state reset.
		loadOperation = Application.LoadLevelAdditiveAsync("game");
		loadOperation.allowSceneActivation = false;

		//島読み込み画面に入ったら切り替えても良いと報告
		FriendIslandController.OnStartLoadIsland();
		// Captured at start so the later wait only happens if a backup was already running when
		// loading began.
		inAdbancedBackup = GameController.InAdvancedBackup;


		StartCoroutine(this._Load());

		// 島読み込み開始
		StartCoroutine(this._SetSaveData(FriendIslandController.MoveIslandUserId));
	}

    /// <summary>
    /// 見に行った先のセーブデータを取得するのと他人の島へと移動する処理 
    /// </summary>
    /// <param name="userId">ユーザID</param>
    System.Collections.IEnumerator _SetSaveData(string userId)
    {
        string friendIslandSaveData = null;

        bool finished = false ;
		// With no user id, or after a failed load, no request is made and the home island loads.
		if(!string.IsNullOrEmpty(userId) && !FriendIslandController.FaildLoad)
		{
	        Singleton<HTTPRequest2>.I.RequestAPI<FriendIslandGetIslandModel>(
	            "/friendisland/getisland", HTTP.MakePostParams2("id", userId),
	            result =>
	            {
	                ErrorCode ret = result.GetErrorCode();
	                if (ret == ErrorCode.NONE)
	                {
	                    friendIslandSaveData = result.saveData;
	                }
	                else
	                {
	                    UIController.OpenNetworkErrorDialog(result.error);
	                }
	                finished = true;
	            },
	            () =>
	            {
	                UIController.OpenNetworkErrorDialog(null);
	                finished = true;
	            });
        }else{
	                finished = true;

		}


		// Both callbacks set finished, so the wait ends on success, API error and network failure
		// alike.
		while (!finished)
		{
			yield return null;
		}

		bool success = false;
        if (!string.IsNullOrEmpty(friendIslandSaveData))
        {
			success =FriendIslandController.SetFriendIslandSaveData(friendIslandSaveData);
		}
		
        //ダイアログがあったら閉じるのを待つ
        if (PanelManager.IsVisible()) yield return StartCoroutine(WaitForCloseDialog());

        // An empty or unparsable response cancels the visit, so the home island loads instead.
        if (!success)
        {
			yield return StartCoroutine(this.WaitForCloseDialog());
			FriendIslandController.CancelMoveIsland();
		}

		// Static state from the previous scene is cleared just before the game scene is allowed to
		// activate.
		_ResetValues();

        //島の移行へ  
		loadOperation.allowSceneActivation = true;
		
        yield break;
    }

    System.Collections.IEnumerator WaitForCloseDialog()
    {
        if (PanelManager.IsVisible())
        {
            while (PanelManager.IsVisible())
            {
                yield return null;
            }
			yield return new WaitForSeconds(0.5f );
        }
    }

    // スタティック変数のリセット
    static void _ResetValues()
    {
        DecopartsManager.ResetStaticValues();
        PanelManager.ResetStaticValues();
        Character.ResetStaticValues();
        TutorialBase.ResetStaticValues();
        SpeechManager.ResetStaticValues();
        TutorialLine.ResetStaticValues();
        TouchController.ResetStaticValues();
        DebugMenu.ResetStaticValues();
        TreeManager.ResetStaticValues();
        TextMeshHelper.ResetStaticValues();
        ShopDialog.ResetStaticValues();
        FieldManager.ResetStaticValues();
        ObjectManager.ResetStaticValues();
        GameController.ResetStaticValues();
        UIController.ResetStaticValues();
    }

	System.Collections.IEnumerator _Load(){
	
		do {
        	// Unity holds async progress at 0.9 while activation is disabled; the added 0.1 lets
        	// the meter approach full, capped at 0.999 so it never shows 100 before completion.
        	float per = Mathf.Clamp(loadOperation.progress +0.1f,0f,0.999f);
			loadingMeter.SetMeter(per);
			yield return null;

		}while(!loadOperation.isDone);

		// 島移動が終わるまで待機
		yield return null;
		loadingMeter.Hide();

		if(inAdbancedBackup){
			while(GameController.InAdvancedBackup){
				yield return null;
			}
		}
		
		// フェードアウト
		yield return StartCoroutine(FadeOutBg());

		// Signals the boot flow that the transition is over, undoing the flag cleared in Awake.
		BootController.QuitBootScene = true;
   	    Destroy(gameObject);
		yield break;
	}
	
	
	System.Collections.IEnumerator FadeOutBg()
	{
		AlphaSetter setter =new AlphaSetter();
		setter.Initialize(gameObject);
		
		float t = 0;
		while (t < fadeoutTime)
		{
			// Alpha falls linearly from 1 to 0 over fadeoutTime; the final SetAlpha(0) covers the
			// last frame the loop skips.
			float a = Mathf.Clamp01(1.0f - t/fadeoutTime);
			setter.SetAlpha( a);
			yield return null;
			t += Time.deltaTime;
		}

		setter.SetAlpha( 0);

		yield return null;
	}
    void OnDestroy()
    {
        // Pairs with Retains in Awake so the textures are held exactly as long as this screen
        // exists.
        TextureManager.Releases(useMaterials);
	}





}
