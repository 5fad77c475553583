/*
 * Runs the title screen. On Awake it registers itself as the static instance and sets up tap
 * handling for the camera where the pickable nyanko objects sit; every frame it forwards touches
 * to the base handling and to that tap helper. Buttons are ignored until OpenUI's animations have
 * finished. Pressing Start plays the falling-object clips and fades the start sprite, then waits
 * for the longest clip and sets StartGame for other code to read. Fadeout stops the particle and
 * shooting-star effects and scales every child exSprite's alpha down from its original value.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

//////////////
//タイトル画面
//////////////
public class Title : PanelManager {

	//タイトル演出オブジェクトの情報
	[Serializable]
	public class FallObjectInfo {
		/// <summary>
		/// obj needs an Animation component that holds clip. The clip's length also sets how long
		/// _GameStart waits before it sets StartGame.
		/// </summary>
		public GameObject obj;
		public AnimationClip clip;
	}


	//Title側のManagerクラスのインスタンス
	public static Title sInstance;
	/// <summary>
	/// Only _GameStart sets this to true, once its animations are done, and nothing here sets it
	/// back.
	/// </summary>
	public bool StartGame = false;
	public ChargeProtectionDialog m_ChargeProtectionDialog;
	public ConfigDialog m_ConfigDialog;

	[SerializeField]
	private exSprite gameStartButtonSprite;

	[SerializeField]
	private float gameStartButtonFadeoutTime;

	[SerializeField]
	private FallObjectInfo[] fallObjectsWhenGameStart;

	//ゲーム開始時に無効化・有効化するオブジェクト
	[SerializeField]
	private GameObject[] startupObjects;


	//ゲーム開始時にフェードアウトする2Dオブジェクト
	private exSprite[] exSpriteArray;
	/// <summary>
	/// Holds each sprite's starting alpha at the same index as exSpriteArray. It is captured on the
	/// first _SetAlpha call.
	/// </summary>
	private float[] firstAlpha;

	[SerializeField]
	private ParticleEmitter emittor;

	//流れ星
	[SerializeField]
	private ShootingStarManager shootingStart;


	[SerializeField]
	private Animation[] openUIAnimations;

	[SerializeField]
	private string openUIAnime;

	/// <summary>
	/// Stays false until the slowest open-UI animation has finished. Until then ButtonReleased
	/// ignores every button.
	/// </summary>
	private bool enableUI = false;

	//拾えるにゃんこオブジェクトの存在しているZ軸のカメラ
	[SerializeField]
	private Camera nyankoTouchCamera;

	private SimpleTapUtility tapUtility;

	/// <summary>
	/// The child sprites are gathered only on the first call, so children added later are never
	/// faded. Each alpha is the original times a: an original of 0.6 with a = 0.5 gives 0.3.
	/// </summary>
	private void _SetAlpha(float a)
	{
		if (exSpriteArray == null)
		{
			exSpriteArray = GetComponentsInChildren<exSprite>();
			firstAlpha = Array.ConvertAll(exSpriteArray, s => s.color.a);
		}

		for (int i = 0; i < exSpriteArray.Length; ++i)
		{
			if (exSpriteArray[i] == null) continue;

			Color c = exSpriteArray[i].color;
			c.a = firstAlpha[i] * a;
			exSpriteArray[i].color = c;
		}
	}

	/// <summary>
	/// The start sprite is forced to white with the computed alpha, while the other child sprites
	/// keep their colours and only have their alpha scaled.
	/// </summary>
	public IEnumerator Fadeout(float time, exSprite sprite)
	{
		if (emittor != null) emittor.emit = false;
		if (shootingStart != null)
		{
			shootingStart.emit = false;
			shootingStart.AllStarTap();
		}

		float a = 1f;
		float t = 0;
		while (t < time)
		{
			// Falls linearly from 1 to 0. With time = 2 and t = 0.5, a is 0.75. If time is zero or
			// less the loop never runs, and the code after it sets alpha 0 at once.
			a = Mathf.Clamp01(1f - t / time);

			if (sprite != null) sprite.color = new Color(1f, 1f, 1f, a);
			_SetAlpha(a);

			// The code yields before adding deltaTime, so the first frame shows full alpha.
			yield return null;
			t += Time.deltaTime;
		}

		// The loop stops before t reaches time, so this sets the final alpha to exactly zero.
		if (sprite != null) sprite.color = new Color(1f, 1f, 1f, 0f);
		_SetAlpha(0f);
	}


	public void StopShootingStarEmit()
	{
		shootingStart.emit = false;
	}

	//シーン切り替え演出で無効化・有効化されるオブジェクトを制御する
	public void SetEnabledObject(bool enable)
	{
		foreach (var obj in startupObjects)
		{
			if (obj == null) continue;
			obj.SetActive(enable);
		}
	}

	public void PlayBGM()
	{
		const float FadeTime = 0f;
		Opening.FadeinBGM(this, FadeTime, SoundManager.BGM.TitleBack);
	}

	public void OpenUI()
	{
		float longestTime = 0f;
		foreach (var animeation in openUIAnimations)
		{
			if (animeation == null) continue;

			const float SPEED = 0.8f;
			// The speed is set on the state named after the component's default clip, and the wait
			// uses that clip's length divided by SPEED. A 1.2 s clip gives a 1.5 s wait.
			animeation[animeation.clip.name].speed = SPEED;
			animeation.Play(openUIAnime);
			longestTime = Mathf.Max(longestTime, animeation.clip.length / SPEED);

			var mgr = animeation.GetComponent<ButtonManager>();
			if (mgr != null)
			{
				mgr.SetDefaultScale(Vector3.one);
			}
		}

		// If every entry is null, longestTime stays 0 and the UI is enabled after a zero-length
		// wait.
		StartCoroutine(_EnableUI(longestTime));
	}

	private IEnumerator _EnableUI(float time)
	{
		yield return new WaitForSeconds(time);
		enableUI = true;
	}

	public void CloseUI()
	{
		foreach (var animeation in openUIAnimations)
		{
			if (animeation == null) continue;
			// Hides the buttons by scaling them to zero. It leaves enableUI unchanged.
			animeation.gameObject.transform.localScale = Vector3.zero;
		}
	}

	void Awake()
	{
		sInstance = this;

		tapUtility = new SimpleTapUtility();
		tapUtility.AddCamera(nyankoTouchCamera);
	}

	void Update()
	{
		CheckTouch();
		tapUtility.CheckTouch();
	}

	/// <summary>
	/// The fall clips and the fade run at the same time. time holds the longest fall clip, so the
	/// wait after the fade only covers what is left of that clip.
	/// </summary>
	private IEnumerator _GameStart()
	{
		float time = 0;

		//落ちてくるオブジェクトを再生
		foreach (var info in fallObjectsWhenGameStart)
		{
			time = Mathf.Max(info.clip.length, time);

			Animation anime = info.obj.animation;
			anime.Play(info.clip.name);
		}

		//ゲームスタート文字を消える演出をし
		float t = 0;
		while (t < gameStartButtonFadeoutTime)
		{
			gameStartButtonSprite.color = (new Color(1, 1, 1, 1 - Mathf.Clamp01(t / gameStartButtonFadeoutTime)));
			yield return null;
			t += Time.deltaTime;
		}
		gameStartButtonSprite.color = new Color(1, 1, 1, 0);

		//終わるまで待つ
		yield return new WaitForSeconds(time - gameStartButtonFadeoutTime);

		//シーンを進める
		StartGame = true;
	}

	public override void ButtonReleased(ButtonManager iButton)
	{
		// Once Start has been pressed, every later button is ignored, so _GameStart can only start
		// once.
		if (pushedGameStart)
		{
			return;
		}

		if (!enableUI)
		{
			return;
		}

		// Buttons are matched by their GameObject name, and any other name does nothing.
		switch (iButton.name)
		{
			case "PlayMovie":
				StartCoroutine(PlayOpeningMovie());
				break;
			case "Start":
				pushedGameStart = true;
				StartCoroutine(_GameStart());
				break;
			case "Config":
				UIController.OpenDialog("DialogConfig");
				break;
			case "Friend":
				UIController.OpenDialog("DialogFriend");
				break;
		}
	}

	public static IEnumerator PlayOpeningMovie()
	{
		Handheld.PlayFullScreenMovie("op.mp4", Color.black, FullScreenMovieControlMode.Hidden, FullScreenMovieScalingMode.AspectFit);
		// Waits one frame after asking for the full-screen movie.
		yield return new WaitForEndOfFrame();
	}

	private bool pushedGameStart = false;
}
