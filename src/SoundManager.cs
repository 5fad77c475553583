using UnityEngine;
using System;
using System.Collections.Generic;
/// <summary>
/// Singleton audio hub. One clip loads per call from Resources, with the path built from the enum
/// value padded to three digits, e.g. SE.Click (6) loads "Sound/SE/SE006".
/// </summary>
public class SoundManager : EL_Singleton<SoundManager>
{
	public enum SE
	{
		// エサをあげてる時の鳴き声
		CatVoice1 = 0,          // Shipman
		CatVoice2 = 1,          // Tama
		CatVoice3 = 2,          // Kona
		CatVoice4 = 3,          // pesu
		CatVoice5 = 4,          // ponchan

		// こねこたち(走ったりで統合)
		Run = 5,				// 通常の移動で使用（変更の可能性あり）
		
		// 農場SE
		Click = 6,              // タップなどでの移動
		
		// 開拓
		Tree = 7,               //  木が開拓に開始したとき
		TreeRemove = 8,         // 木が開拓に成功したとき
		Rock = 9,               // 岩が開拓に開始したとき
		RockRemove = 10,        // 岩が開拓に成功したとき
		
		// 動物小屋
		BarnEnter = 11,         // 動物小屋に入るとき
		BarnEnter2 = 12,        // 動物小屋に入るとき
		
		// コインボックス
		CoinEnter = 13,         // コインボックスに入る開始
		CoinEnter2 = 14,        // コインボックスに入る開始 カウント
		CoinEnter3 = 15,        // コインボックスに入る開始 Max

		// レジ
		Casher = 16,            // レジにキャラが入ったとき

		//栽培タップ
		PatchTap = 17,			//栽培オプションウィンドウを表示

		//栽培する
		Seeding = 18,			//栽培する

		//ハーベスト鎌タップ
		SickleTap = 19,			//ハーベスト用の鎌[パッチ用]をタップした

		//栽培ハーベスト
		PatchHarvesting = 20,	//栽培物を刈る（パッチ用）

		//集めるかご
		BasketTap = 21,			//集めるようのかご

		//ハーベスト木
		TreeHarvesting = 22,	//木から果実を刈る（木用）


		//動物鳴き声
		Chicken = 23,			//鶏の鳴き声
		Cow = 24,				//牛の鳴き声
		Pig = 25,				//豚の鳴き声
		Bee = 26,				//蜂の鳴き声

	    //動物怒り鳴き声
		ChickenAngry = 27,		//鶏の鳴き声
		CowAngry = 28,			//牛の鳴き声
		PigAngry = 29,			//豚の鳴き声
		BeeAngry = 30,			//蜂の鳴き声

		//製品キャラが製品にハンマーを振る
		DrumTap = 31,			//太鼓をたたく

		//はた織り機の幕をタップ
		CartainTap = 32,		//はた織り機の幕をタップ

		//糸巻き機でまかれる
		Basket2Tap = 33,		//糸巻き機でまかれる

		//蜂蜜精製機で抽出された時
		BeeTap = 34,			//蜂蜜精製機で抽出された時

		//加工を開始するとき
		Processing = 35,		//加工を開始するとき

		//終了後に刈り取る
		Collecting = 36,		//終了後に刈り取る

		//開拓時
		Running = 38,			//農場で走る
		Sprinkling = 39,		//畑を耕す
		Building = 40,			//施設を出現させる
		Building2 = 41,			//施設を出現させて完了

		//石を砕く
		RockBreak = 42,			//石を砕き終わった時のニコごま転倒

		//装飾タップ
		DecoPartsTap = 37,			//砕いた時にのが飛び散る

		//システム・UI
		CommonTap = 43,			//ほとんどのボタンに走査するタップ音
		CommonClose = 44,		//UIが閉じるときの効果音
		CommonDecide = 45,		//何かを実行する効果エラストレーション

		//エラー
		NotEnough = 46,			//ツボがたらんぬーん

		//倉庫拡張
		StorageExtend = 47,		//倉庫拡張時のカギが外れる

		//経験値ゲージが増加
		ExperienceEnter = 48,	//経験値ゲージが増加

		//ルビー増加
		RubyEnter = 49,

		//宝箱出現
		PopUpTap = 50,			//宝箱出現

		//キャラクター詳細
		CatTap = 51,			//タップして反応する時に鳴き声
		CatTapAngry = 52,		//連打で怒った時の鳴き声

		// 編み機で鳴り、徐々に回転を上げていく
		DRUMROLL = 53,

		// 風船全開放の際に鳴らす
		BALLOON,

		// クイズ正解~
		QuizCorrect,
		QuizUncorrect,

		Ripple,
		ShopExperience,

		/// <summary>
		/// Max sizes playingSEList, so it must stay last. Enum values must stay unique and below
		/// Max, because they index that array.
		/// </summary>
		Max,
	};
	
	public enum BGM
	{
		BackBGM = 0,
		OP = 1,
		TitleBack = 2,
	};
	
	public enum JINGLE
	{
		LevelUp = 0,
		DailyBonus = 1,
	};

	public static float	DefaultBGMVolume = 1.0f;
	public static float	DefaultSEVolume = 0.8f;

	AudioSource		currentBGM = null;
	string			currentBGMFile = string.Empty;
	float			currentBGMVolume = 1.0f;
	int				mLastBgmIndex = -1;

	GameObject		currentJingle = null;
	string			currentJingleFile = string.Empty;
	Action			callBackJingle = null;
	bool			isBGMVolumeResume;
	float			jingleBGMVolume = 1.0f;

	/// <summary>
	/// Holds one slot per SE id. Playing the same id again overwrites the slot, so only the newest
	/// instance can be stopped through StopSE(SE).
	/// </summary>
	GameObject[]	playingSEList		= new GameObject[(int)SE.Max];


	public void setJingleCallback(Action act)
	{
		this.callBackJingle = act;
	}

	public void Play(BGM index)
	{
		// PlayBGM returns early when the same path is already playing, so calling this again does
		// not restart the track.
		PlayBGM("Sound/BGM/BGM" + string.Format("{0,0:D3}", (int)index));
        mLastBgmIndex = (int)index;
	}

    public void ResumeBGM()
    {
        // -1 means no BGM has been played yet, so there is nothing to resume.
        if (mLastBgmIndex > -1)
            Play((BGM)mLastBgmIndex);
    }

	public void Play(JINGLE index)
	{
		PlayJingle("Sound/Jingle/JIN" + string.Format("{0,0:D3}", (int)index));
	}

	public bool Play(SE index, int sub_index = -1)
	{
		// A sub_index of 0 or more is appended to the object name, not to the file path.
		// IsPlayingSE(id, sub_index) and StopSE(int) match on that name.
		return _Play(index, false, sub_index);
	}

	public bool PlayLoop(SE index, int sub_index = -1)
	{
		return _Play(index, true, sub_index);
	}

	public bool _Play(SE index, bool loop, int sub_index)
	{
        string filePath = "Sound/SE/SE" + string.Format("{0,0:D3}", (int)index);
        GameObject obj = PlaySE(filePath, sub_index, false, loop);

        if (obj != null)
        {
            playingSEList[(int)index] = obj;
            return true;
        }

        return false;
	}

	public void StopAllSE()
	{
		for(int i=0; i<playingSEList.Length; i++)
		{
			if(playingSEList[i] != null)
			{
				// The destroyed objects stay in the array until their slots are overwritten.
				Destroy(playingSEList[i]);
			}
		}
	}

	public void StopSE(SE index)
	{
		GameObject obj = playingSEList[(int)index];
		// The slot is cleared before the destroy, so IsPlayingSE reports false right away.
		playingSEList[(int)index]=null;

		if( obj == null )
		{
			return;
		}
		Destroy(obj);
	}

	public void StopSE(int sub_index)
	{
		for(int i=0; i<playingSEList.Length; i++)
		{
			// Matches on the name PlaySE gives the clone when a sub_index is passed.
			if(playingSEList[i] != null && playingSEList[i].name == _GetSEObjName(sub_index))
			{
				Destroy(playingSEList[i]);
			}
		}
	}

	public List<string> GetSEListName()
	{
		List<string> nameList = new List<string>();
		for(int i=0; i<playingSEList.Length; i++)
		{
			if(playingSEList[i] != null)
			{
				nameList.Add(playingSEList[i].name);
			}
		}
		return nameList;
	}

	string _GetSEObjName(int sub_index)
	{
		return "SE(Clone)_"+sub_index;
	}

	public bool IsPlayingSE(SE id)
	{
		return playingSEList[(int)id]!=null;
	}

	public bool IsPlayingSE(SE id, int sub_index)
	{
		GameObject obj = playingSEList[(int)id];
		return obj != null && _GetSEObjName(sub_index) == obj.name;
	}

	public void PitchChangePlay(SE index)
	{
		string filePath = "Sound/SE/SE" + string.Format("{0,0:D3}", (int)index);
		PlaySE(filePath, -1, true);
	}

	public bool PlayPitch(SE index, float pitch = 1.0f, int sub_index = -1)
	{
        string filePath = "Sound/SE/SE" + string.Format("{0,0:D3}", (int)index);
        // Unlike _Play, sub_index here selects a different file, e.g. SE006_2, and leaves the
        // object name unchanged.
        if (sub_index >= 0)
            filePath += "_" + sub_index;

        GameObject obj = PlaySE(filePath, -1);

        if (obj != null)
        {
            // Must come after PlaySE, because PlaySE resets the pitch to 1.
            obj.audio.pitch = pitch;

            playingSEList[(int)index] = obj;
            return true;
        }

		return false;
	}

	public void StopBGM()
	{
		Debug.Log("Stop" + currentBGMFile);
		
		if (currentBGM != null)
		{
			Destroy(currentBGM.gameObject);
			currentBGM = null;
		}
		currentBGMFile = string.Empty;
	}

	// BGM
	void PlayBGM(string path)
	{
        if ( currentBGMFile.Equals(path) )
			return;

        AudioClip clip = Resources.Load(path) as AudioClip;
        if (clip == null)
			return;

		// 以前のBGMを削除
		if (currentBGM != null)
		{
            // Unloads the old clip before its source is destroyed so the clip's memory can be
            // released.
            if ( currentBGM.clip != null )
            {
                // Audio Clipの解放(試験的に)
                Resources.UnloadAsset(currentBGM.clip);
                currentBGM.clip = null;
            }
			Destroy(currentBGM.gameObject);
			currentBGM = null;
		}

        if ( !Property.release )
			Debug.Log("Play" + path);

        currentBGMFile = path;
		currentBGM = ((GameObject)Instantiate(Resources.Load("Prefabs/Sound/BGM"))).GetComponent<AudioSource>();
		currentBGM.transform.parent = this.transform;

        currentBGM.clip = clip;
        currentBGM.Play();

		// Reapplies the stored volume, so a jingle's ducked level carries over to the new track.
		SetBGMVolume(currentBGMVolume);

		// なっていないといけないかも？
		BGM_Config_Controll();
    }
	
	public void SetBGMVolume(float _volume)
	{
		this.currentBGMVolume = _volume;
		if (currentBGM != null)
		{
			// The unclamped value is stored, so ducking math keeps using the caller's number.
			currentBGM.volume = Mathf.Clamp01(currentBGMVolume);
		}
	}
	
	// ジングル
	void PlayJingle(string path)
	{
        if ( currentJingleFile.Equals(path) )
			return;

        AudioClip clip = Resources.Load(path) as AudioClip;
        if (clip == null)
			return;


		// 以前のジングルを削除
		if (currentJingle != null)
		{
			// A jingle that was cut off never calls its completion, so the next completion
			// restores the volume saved before the first jingle.
			isBGMVolumeResume = false;

			Destroy(currentJingle);
			currentJingle = null;
		} else {
			isBGMVolumeResume = false;
			jingleBGMVolume = currentBGMVolume;
		}
		
		Debug.Log("Play" + path);
		
		currentJingleFile = path;
		currentJingle = (GameObject)Instantiate(Resources.Load("Prefabs/Sound/Jingle"));
		currentJingle.transform.parent = this.transform;
		OneShotSE oscomp = currentJingle.GetComponent<OneShotSE>();
		oscomp.SE = clip;

		{
			float oldBgmVolume = jingleBGMVolume;
			// Lowers the music to a quarter while the jingle plays, e.g. 1.0 becomes 0.25. The
			// captured value is the level restored afterwards.
			SetBGMVolume(oldBgmVolume * 0.25F);
			// oldBgmVolume is the level saved before any earlier ducking, so a jingle that
			// interrupts another still restores the original level.
			oscomp.SetCompleteDelegate(() => OnCompleteJingle(oldBgmVolume));
		}

		SE_Config_Controll(currentJingle);
	}
	
	private void OnCompleteJingle(float oldBgmVolume)
	{
		if (! isBGMVolumeResume)
		{
			SetBGMVolume(oldBgmVolume);
		} else {
			isBGMVolumeResume = false;
		}
		
		currentJingle = null;
		currentJingleFile = string.Empty;
		if(callBackJingle!=null && !isBGMVolumeResume){
			callBackJingle();	
			callBackJingle = null;
		}
	}

	// SE
	// loopはgameObject名を固定化でないと動かない、都度調整必要??
    GameObject PlaySE(string path, int sub_index = -1, bool PitchChange = false, bool loop = false)
    {
		AudioClip clip = Resources.Load(path) as AudioClip;
		if (clip == null)
			return null;

		GameObject obj = (GameObject)Instantiate(Resources.Load("Prefabs/Sound/SE"));
		obj.gameObject.transform.parent = this.transform;
		obj.GetComponent<OneShotSE>().SE = clip;
		if( sub_index >= 0 ){
			Transform trans = obj.transform;
			// The clone is named "SE(Clone)_<sub_index>", which is the form _GetSEObjName builds
			// to find it.
			trans.name += "_"+sub_index;
		}
		obj.audio.loop = loop;

        AudioSource audio = obj.GetComponent<AudioSource>();
        if ( audio != null )
        {
			audio.volume = DefaultSEVolume;
        }

		SE_Config_Controll(obj);
		// Resets the pitch because the SE prefab may carry a pitch from its asset. The random
		// pitch is applied afterwards.
		SE_Pitch_Reset(obj);
		if (PitchChange) {
			SE_RandomPitch_Controll(obj);
		}

		return obj;
	}

	// 現在のBGMのオブジェクトを取得する
	public GameObject getCurrentBGM()
	{
		// Throws if no BGM is playing.
		return this.currentBGM.gameObject;
	}

	// 背景音のSEの設定に変更があった場合
	public void BGM_Config_Controll()
	{
        if (PrefsAccessor.GetUseBGM())
        {
            if( this.currentBGM != null )
                this.currentBGM.mute = false;
        }
        else
        {
            if( this.currentBGM != null )
                this.currentBGM.mute = true;
        }
	}

	// SEの設定に変更があった場合
	void SE_Config_Controll(GameObject in_obj)
	{
		if( PrefsAccessor.GetUseSE() )
		{
			if(in_obj != null)
				in_obj.audio.mute = false;
		}
		else
		{
			if(in_obj != null)
				in_obj.audio.mute = true;
		}
	}

	void SE_Pitch_Reset(GameObject in_obj)
	{
		if(in_obj != null)
			in_obj.audio.pitch = 1.0f;
	}
	
	void SE_RandomPitch_Controll(GameObject in_obj)
	{
		if(in_obj != null)
		{
			// The random pitch leans upward, from 0.95 to 1.15.
			float floatval = UnityEngine.Random.Range (0.95f,1.15f);
			Debug.Log("floatval:"+floatval);
			in_obj.audio.pitch = floatval;
		}
	}

	protected override void Initialize()
	{
		
	}
}
