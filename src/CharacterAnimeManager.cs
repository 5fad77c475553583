using UnityEngine;

using System;
using System.Linq;
using System.Collections.Generic;


// アニメーション再生の管理（ツールなどの付帯アニメも含む）
[RequireComponent(typeof(Character))]     // キャラにしか付けられませんよ
public class CharacterAnimeManager : MonoBehaviour
{
    /// <summary>
    /// Percent chance, out of 100, that a looping Walk is swapped for EyeWalk; 20 means
    /// Random.Range(0, 100) values 0 to 19 pick EyeWalk.
    /// </summary>
    private const int WalkToEyeWalkPersent = 20;
    /// <summary>
    /// Half-open range of SoundManager.SE values for the glad voice; Random.Range(int, int)
    /// excludes the upper bound, so only values 0 to 4 are picked.
    /// </summary>
    private const int GLAD_SE_BEGIN = 0;
    private const int GLAD_SE_END = 5;

    private exSpriteAnimation spriteAnime;  // アニメ管理
    private exSprite sprite;        // character
    private Character chara;        // character
    private Character.DIRECTION beforeDirection = Character.DIRECTION.Right;    // 向いていた方向

    private CharaAnime anime = CharaAnime.None;     // 実行中のアニメ（復帰するわけではない）
    /// <summary>
    /// Counts remaining plays; each stop decrements it, so 1 plays once, 3 plays three times, and
    /// any negative value loops until another animation replaces it.
    /// </summary>
    private int animeRepeat = -1;   // -1:無限ループ, number:リピート回数
    private exSpriteAnimState animeState;           // アニメの情報
    private System.Action onPlayCompleted = null;   // アニメ終了時に呼ばれる関数

    private static readonly Dictionary<CharaAnime, string[]> anime2names = new Dictionary<CharaAnime, string[]> ();
    // temp << オプション定義（顔とか体とかに通知する）
    private static readonly Dictionary<string, List<KeyValuePair<CharaAnime, string[]>>> option2anime = new Dictionary<string, List<KeyValuePair<CharaAnime, string[]>>> ();
    /// <summary>
    /// Built per instance from option2anime when an option is activated; maps an animation to every
    /// active option sprite that has a clip for it.
    /// </summary>
    private readonly Dictionary<CharaAnime, Dictionary<exSpriteAnimation, string[]>> optionAnimeTable = new Dictionary<CharaAnime, Dictionary<exSpriteAnimation, string[]>> ();
    /// <summary>
    /// Reverse index of optionAnimeTable, so an option can be removed from every animation it
    /// joined without scanning them all.
    /// </summary>
    private readonly Dictionary<exSpriteAnimation, List<CharaAnime>> obj2optionAnime = new Dictionary<exSpriteAnimation, List<CharaAnime>> ();
    // ツール定義
    private static readonly Dictionary<CharaAnime, List<TOOL_ANIME_DEF>> anime2toolAnimeDef = new Dictionary<CharaAnime, List<TOOL_ANIME_DEF>> ();
    private readonly List<exSpriteAnimation> playingToolAnime = new List<exSpriteAnimation> ();

    /// <summary>
    /// Last sprite frame index seen by Update; -1 forces the first frame of a new animation to
    /// count as a change.
    /// </summary>
    private int beforeAnimeFrame = -1;      // アニメメッセ設定用フレーム
    /// <summary>
    /// Unity frame count of the previous Update, used to tell a continuous run of updates from a
    /// resume after a pause.
    /// </summary>
    private int beforeFrameCount = -1;
    private Dictionary<int, Action> callbackTable = new Dictionary<int, Action> ();

    // ギミック用
    [SerializeField]
    private exSprite nail;              // （ギミック用バージョン）
    [SerializeField]
    private ParticleEmitter jidandaParticle;
	[SerializeField] private GameObject shadow;

    // SE再生
    static readonly Dictionary<CharaAnime, Dictionary<int, SoundManager.SE>> soundDefTable = new Dictionary<CharaAnime, Dictionary<int, SoundManager.SE>> ();

	/// <summary>
	/// Static and never reset here; whatever reads it must clear it, otherwise it stays true after
	/// the first Run.
	/// </summary>
	public static bool PlayRunningSE = false;


    /// <summary>
    /// All tables filled here are static and shared by every character; Dictionary.Add throws on a
    /// duplicate key, so each animation can be registered only once per table (tool and option
    /// lists allow several entries).
    /// </summary>
    static CharacterAnimeManager ()
    {
        // 共通アニメ定義（ツール無し）
        _RegisterAnime (CharaAnime.Wait, "waitflont", "waitback");
        _RegisterAnime (CharaAnime.Walk, "walk", "backwalk");
        _RegisterAnime (CharaAnime.EyeWalk, "eyewalk", "backwalk");
        _RegisterAnime (CharaAnime.Run, "runFlont", "runBack");
        _RegisterAnime (CharaAnime.Tumble, "tumbleflont", "tumbleback");
        _RegisterAnime (CharaAnime.Tumble1, "tumbleFront1", "tumbleback1");
        _RegisterAnime (CharaAnime.Tumble2, "tumbleFront2", "tumbleback2");
        _RegisterAnime (CharaAnime.SleepBegin, "sleepBegin");
        _RegisterAnime (CharaAnime.SleepEnd, "sleepEnd");
        _RegisterAnime (CharaAnime.SleepChairBegin, "sleepChairBegin");
        _RegisterAnime (CharaAnime.SleepChairEnd, "sleepChairEnd");
        _RegisterAnime (CharaAnime.Sleeping, "sleeping");
        
        _RegisterAnime (CharaAnime.FarmCare, "farmCare");
        
        _RegisterAnime (CharaAnime.Watering, "watering");
        _RegisterAnime (CharaAnime.WateringLong, "wateringlong");
        _RegisterAnime (CharaAnime.WateringRepeat, "wateringrepeat");
        // Pickaxe and Kuwa share the body clip and differ only in the tool sprite registered
        // below.
        _RegisterAnime (CharaAnime.Pickaxe, "destroy");
        _RegisterAnime (CharaAnime.Kuwa, "destroy");
        _RegisterAnime (CharaAnime.Hammer, "build");
        _RegisterAnime (CharaAnime.Food, "foodbase");
        _RegisterAnime (CharaAnime.Chop, "chop");
        
        _RegisterAnime (CharaAnime.Glad, "glad");
        // GladMute reuses the glad clip; the glad voice in _UpdateSound is only played for Glad,
        // so repeats switch to this to stay quiet.
        _RegisterAnime (CharaAnime.GladMute, "glad");
        _RegisterAnime (CharaAnime.Angry, "angry");
        _RegisterAnime (CharaAnime.Surprise, "surprise");
        _RegisterAnime (CharaAnime.Jump1, "jumpfront1", "jumpback1");
        _RegisterAnime (CharaAnime.Jump2, "jumpfront2", "jumpback2");
        _RegisterAnime (CharaAnime.Jump3, "jumpfront3", "jumpback3");
        
        _RegisterAnime (CharaAnime.Sit, "sit");
        _RegisterAnime (CharaAnime.Sitdown, "sitdown");
        _RegisterAnime (CharaAnime.Situp, "situp");
        _RegisterAnime (CharaAnime.Dive, "diveFront", "diveBack");

        // ツール付き定義
        _RegisterToolAnime (CharaAnime.Watering, "WateringCan", "wateringcan");
        _RegisterToolAnime (CharaAnime.Watering, "Water", "water");
        
        _RegisterToolAnime (CharaAnime.WateringLong, "WateringCan", "wateringcanlong");
        _RegisterToolAnime (CharaAnime.WateringLong, "Water", "waterlong");
        
        _RegisterToolAnime (CharaAnime.WateringRepeat, "WateringCan", "wateringcanrepeat");
        _RegisterToolAnime (CharaAnime.WateringRepeat, "Water", "waterrepeat");
        
        _RegisterToolAnime (CharaAnime.Pickaxe, "pickax", "pickax");
        
        _RegisterToolAnime (CharaAnime.Kuwa, "kuwa", "kuwa");
        
        _RegisterToolAnime (CharaAnime.Hammer, "hamme", "hamme");
        
        _RegisterToolAnime (CharaAnime.Food, "FoodHand", "foodhand");
        _RegisterToolAnime (CharaAnime.Food, "Food", "food");
        _RegisterToolAnime (CharaAnime.Food, "Rustling", "rustling");
        
        _RegisterToolAnime (CharaAnime.Chop, "ax", "ax");

        // The number is the sprite frame index that triggers the sound, checked in _UpdateSound
        // whenever the frame changes.
        _RegisterPlaySound(CharaAnime.Angry, 0, SoundManager.SE.CatTapAngry);
        _RegisterPlaySound(CharaAnime.Surprise, 0, SoundManager.SE.CatTap);

        // 採掘
        _RegisterPlaySound(CharaAnime.Pickaxe, 6, SoundManager.SE.RockBreak);

        // 伐採
        _RegisterPlaySound(CharaAnime.Chop, 3, SoundManager.SE.TreeRemove);
        // Three sounds at frames 3, 9 and 15 line up with the three axe swings of one chop cycle.
        _RegisterPlaySound(CharaAnime.Chop, 9, SoundManager.SE.TreeRemove);
        _RegisterPlaySound(CharaAnime.Chop, 15, SoundManager.SE.TreeRemove);

        // option登録
        _RegisterOptionAnime (CharaAnime.Wait, "Apron", "APRON_waitfront");
        _RegisterOptionAnime (CharaAnime.Run, "Apron", "APRON_runBack");
        _RegisterOptionAnime (CharaAnime.Glad, "Apron", "APRON_glad");
        _RegisterOptionAnime (CharaAnime.GladMute, "Apron", "APRON_glad");
    }

    // 走るやつ
    public static bool IsWalkAnime(CharaAnime anime)
    {
        return (anime == CharaAnime.Walk || anime == CharaAnime.EyeWalk);
    }

    // 再生
    public bool Play (CharaAnime anime, Action completed = null, bool force = false)
    {
        return _Play (anime, 1, completed, null, force);
    }
    public bool PlayWithCallbacks (CharaAnime anime, Action completed = null, CALLBACK_INFO[] callbacks=null, bool force = false)
    {
        return _Play (anime, 1, completed, callbacks, force);
    }
    public bool PlayLoop(CharaAnime anime, bool force = false)
    {
        return _Play(anime, -1, null, null, force);
    }
    public bool Play (CharaAnime anime, int repeat, Action completed = null, bool force = false)
    {
        return _Play (anime, repeat, completed, null, force);
    }

    /// <summary>
    /// Walk and EyeWalk count as one animation so a repeated walk request does not restart the loop
    /// when the random swap picked the other.
    /// </summary>
    private bool _IsSameAnime (CharaAnime a, CharaAnime b)
    {
        return (a == b || (a == CharaAnime.Walk && b == CharaAnime.EyeWalk) || (b == CharaAnime.Walk && a == CharaAnime.EyeWalk));
    }

    public float GetAnimeLength(CharaAnime anime)
    {
        return spriteAnime.GetAnimation(_GetAnimeName(anime, Direction)).length;
    }
    
    /// <summary>
    /// The EyeWalk swap runs before the same-animation check, which still holds because
    /// _IsSameAnime treats both as equal.
    /// </summary>
    private bool _Play (CharaAnime anime, int repeat, Action completed, CALLBACK_INFO[] callbacks, bool force)
    {
        if (anime == CharaAnime.Walk && UnityEngine.Random.Range(0, 100) < WalkToEyeWalkPersent)
        {
            anime = CharaAnime.EyeWalk;
        }

        if (!force && _IsSameAnime (this.anime, anime)) {
            // 同じアニメの多重再生は行わない
            return false;
        }

        // The previous completion callback is fired before state is cleared, so a replaced
        // animation still reports completion once.
        _CallOnPlayCompleted ();
        _Clear ();

        // コールバックセット
        _SetCallbackTable (callbacks);

        // Flip is applied before _SetAnime so the first frame already faces the right side.
        _SetSpriteLR (sprite);
        this.anime = anime;
        animeRepeat = repeat;
        onPlayCompleted = completed;
        _SetAnime ();

        return true;
    }

    // 再生中のアニメの状態（ループ中だろうが止まっていようが関係なし）
    public CharaAnime CurrentAnime {
        get { return anime; }
    }

    // 各フレーム毎に呼ばれる
    public void Update ()
    {
        _ChangeDirection ();
        _UpdateAnimeControll ();

        // コールバックはアニメ開始の1フレーム後から実行される
        if (spriteAnime != null)
        {
            int animeFrame = spriteAnime.GetCurFrameIndex();
            if (beforeAnimeFrame != animeFrame) {
                // Sound only plays when the previous Update ran in the immediately preceding Unity
                // frame, so no sound fires on the first update after a gap.
                if (beforeFrameCount + 1 == Time.frameCount)
                {
                    _UpdateSound(animeFrame);
                }

                // Gimmicks update on every frame-index change, unlike sound, so props are
                // corrected even after a gap.
                _UpdateGimik(animeFrame);

                beforeAnimeFrame = animeFrame;
            }
        }
        beforeFrameCount = Time.frameCount;

		if(anime == CharaAnime.Run)
		{
			_PlayRunningSE();
		}
    }

    private void _ChangeDirection ()
    {
        if (beforeDirection == Direction) {
            // 変わっていなければ何もしない
            return;
        }

        // Keeps the old direction so front/back and left/right changes can be tested separately
        // after beforeDirection is updated.
        Character.DIRECTION direction = beforeDirection;
        beforeDirection = Direction;
        if (Character.IsEqualFrontBack (Direction, direction) == false) {
            // 前面後面が変わった場合は、アニメを切り替える
            _SetAnime ();
        }
        if (Character.IsEqualLeftRight (Direction, direction) == false) {
            // 左右が変わっている場合は、反転させる
            _SetSpriteLR (sprite);
            _SetOtherAnimeLR ();
        }
    }

    // 左右の向きで反転させる
    private void _SetSpriteLR (exSprite sprite)
    {
        Vector2 scale = sprite.scale;
        // Flips only when the facing and the sign of scale.x disagree, so calling it twice never
        // undoes the flip.
        if (Character.IsLeft (Direction) ^ scale.x < 0) {
            sprite.HFlip ();
        }
    }
    
    private void _SetTransformPositionLR (Transform trans)
    {
        Vector3 pos = trans.localPosition;
        // Same XOR rule as _SetSpriteLR, applied to the local x position instead of scale.
        if (Character.IsLeft (Direction) ^ pos.x < 0) {
			trans.localPosition = Vector3.Scale (pos, new Vector3 (-1, 1, 1));  // xが負の値になるのを期待していた
        }
    }

    private void Awake ()
    {
        spriteAnime = GetComponent<exSpriteAnimation> ();
        sprite = GetComponent<exSprite> ();
        chara = GetComponent<Character> ();
        beforeDirection = Character.DIRECTION.Right;
    }

    private Character.DIRECTION Direction {
        get { return chara.Direction; }
    }

    private void _SetAnime ()
    {
        string animeName = _GetAnimeName (anime, Direction);

        // Tool sprites are stopped and hidden first, because the new animation may use a different
        // set of tools.
        _StopOtherAnime ();

        _PlayOtherAnime ();
        spriteAnime.Play (animeName);
        animeState = spriteAnime.GetAnimation (animeName);
    }

    private void _UpdateAnimeControll ()
    {
        if (spriteAnime == null || animeState == null) {
            return;
        }

        // Everything below runs only after the clip stops on its own; a looping clip that never
        // stops would skip repeat counting.
        if (spriteAnime.IsPlaying (string.Empty)) {
            // 停止していなければ何もしない
            return;
        }

        // ここから下は停止中の時のみ実行される

        // 繰り返しを判定
        if (animeRepeat < 0) {
            // どうあがいても、eyewalkになったwalkはループのたびwalkに戻る
            if (anime == CharaAnime.EyeWalk)
            {
                // Forced, because _IsSameAnime would otherwise refuse Walk while EyeWalk is
                // current.
                PlayLoop(CharaAnime.Walk, true);
            }
            // 少し頻度を減らしてウォークはたまーにeyewalkになる
            else if (anime == CharaAnime.Walk && UnityEngine.Random.Range(0, 100) < WalkToEyeWalkPersent)
            {
                PlayLoop(CharaAnime.EyeWalk, true);
            }
            else if (anime == CharaAnime.Glad)
            {
                PlayLoop(CharaAnime.GladMute, true);
            }
            else
            {
                // 無限ループ
                spriteAnime.Play(animeState.name);
                _PlayOtherAnime();
            }
            return;
        }

        // A repeat count of 0 passed to Play reaches -1 here and is never stopped or replayed, so
        // no branch below runs.
        --animeRepeat;
        if (animeRepeat > 0) {
            if (anime == CharaAnime.Glad)
            {
                // ごきげんのSEは一回目のみ。ずっと声出してるとおかしい
                anime = CharaAnime.GladMute;
            }
            // 繰り返し再生
            spriteAnime.Play(animeState.name);
            _PlayOtherAnime();
        } else if (animeRepeat == 0) {
            // 終了
            _Stop ();
            return;
        }
    }

    private void _Stop ()
    {
        spriteAnime.Stop ();
        _StopOtherAnime ();
        animeState = null;
        _CallOnPlayCompleted ();
        // Cleared after the callback runs, so the callback still sees the finished animation as
        // CurrentAnime.
        if (animeState == null) {
            anime = CharaAnime.None;
            _Clear ();
        }
    }

    private void _Clear ()
    {
        beforeAnimeFrame = -1;
        callbackTable.Clear ();
    }

    private void _CallOnPlayCompleted ()
    {
        if (onPlayCompleted == null) {
            return;
        }
        // The field is cleared before invoking, so a callback that starts a new animation does not
        // run itself again.
        var completed = onPlayCompleted;
        onPlayCompleted = null;
        completed ();
    }

    private static void _RegisterAnime (CharaAnime anime, string animeName)
    {
        anime2names.Add (anime, new string[]{ animeName });
    }
    
    private static void _RegisterAnime (CharaAnime anime, string animeName1, string animeName2)
    {
        anime2names.Add (anime, new string[]{ animeName1, animeName2 });
    }

    /// <summary>
    /// Returns null for None; any other animation not registered in the static constructor throws
    /// KeyNotFoundException.
    /// </summary>
    private static string _GetAnimeName (CharaAnime anime, Character.DIRECTION direction)
    {
        if (anime == CharaAnime.None) {
            return null;
        }
        string[] names = anime2names [anime];
        if (names.Length == 1) {
            return names [0];
        }
        return names [Character.IsFront (direction) ? 0 : 1];
    }
    

    // オプション切り替えに通知する
    public void ActiveOption (CharaOption option)
    {
        string target = option.ToString();
        Transform trans = transform.FindChild(target);
        if (trans == null) {
            return;
        }
        GameObject obj = trans.gameObject;
        obj.SetActive (true);
        exSpriteAnimation anime = obj.GetComponent<exSpriteAnimation> ();
        if (anime == null) {
            return;
        }
        List<KeyValuePair<CharaAnime, string[]>> registeredAnimes;
        if (!option2anime.TryGetValue (target, out registeredAnimes)) {
            return;
        }
        foreach (var pair in registeredAnimes) {
            Dictionary<exSpriteAnimation, string[]> innerTable;
            if (!optionAnimeTable.TryGetValue (pair.Key, out innerTable)) {
                innerTable = new Dictionary<exSpriteAnimation, string[]> ();
                optionAnimeTable.Add (pair.Key, innerTable);
            }
            // Option clips are picked when played, not here, so the current animation does not
            // switch to this option until it replays.
            innerTable [anime] = pair.Value;

            List<CharaAnime> list;
            if (!obj2optionAnime.TryGetValue (anime, out list)) {
                list = new List<CharaAnime> ();
                obj2optionAnime.Add (anime, list);
            }
            list.Add (pair.Key);
        }
    }
    
    public void DeactiveOption (CharaOption option)
    {
        Transform trans = transform.FindChild(option.ToString());
        if (trans == null) {
            return;
        }
        GameObject obj = trans.gameObject;
        obj.SetActive (false);
        exSpriteAnimation anime = obj.GetComponent<exSpriteAnimation> ();

        List<CharaAnime> innerAnimes;
        // An option that was never activated, or has no sprite animation, leaves the tables
        // untouched.
        if (!obj2optionAnime.TryGetValue (anime, out innerAnimes)) {
            return;
        }
        foreach (var innerAnime in innerAnimes) {
            Dictionary<exSpriteAnimation, string[]> innerTable;
            if (!optionAnimeTable.TryGetValue (innerAnime, out innerTable)) {
                continue;
            }
            innerTable.Remove (anime);
            if (innerTable.Count == 0) {
                optionAnimeTable.Remove (innerAnime);
            }
        }
        obj2optionAnime.Remove (anime);
    }
    private static void _RegisterOptionAnime (
        CharaAnime anime,
        string obj,
        string animeName)
    {
        _RegisterOptionAnime (anime, obj, new string[]{ animeName });
    }
    
    private static void _RegisterOptionAnime (
        CharaAnime anime,
        string obj,
        string animeName1,
        string animeName2)
    {
        _RegisterOptionAnime(anime, obj, new string[]{ animeName1, animeName2 });
    }
    
    private static void _RegisterOptionAnime (
        CharaAnime anime,
        string obj,
        string[] playAnime)
    {
        List<KeyValuePair<CharaAnime, string[]>> list;
        if (!option2anime.TryGetValue (obj, out list)) {
            list = new List<KeyValuePair<CharaAnime, string[]>> ();
            option2anime.Add (obj, list);
        }
        list.Add (new KeyValuePair<CharaAnime, string[]> (anime, playAnime));
    }

    private void _PlayOptionAnime ()
    {
        Dictionary<exSpriteAnimation, string[]> table;
        if (!optionAnimeTable.TryGetValue (anime, out table)) {
            return;
        }

        foreach (var pair in table) {
            exSpriteAnimation obj = pair.Key;
            string[] animes = pair.Value;
            // Index 1 is used only when a back clip exists and the character faces back; otherwise
            // the single clip is used.
            obj.Play (animes [animes.Length >= 2 && Character.IsBack (Direction) ? 1 : 0]);
        }
    }

    private void _StopOptionAnime ()
    {
        Dictionary<exSpriteAnimation, string[]> table;
        if (!optionAnimeTable.TryGetValue (anime, out table)) {
            return;
        }
        foreach (var pair in table) {
            exSpriteAnimation obj = pair.Key;
            obj.Stop ();
        }
    }


    // キャラ付属ツールのアニメを実行する
    private void _PlayOtherAnime ()
    {
        _PlayToolAnime ();
        _PlayOptionAnime ();
    }
    
    /// <summary>
    /// Option sprites are not stopped here; they keep their last clip until the next play or until
    /// deactivated.
    /// </summary>
    private void _StopOtherAnime ()
    {
        _StopToolAnime ();
    }

    private void _SetOtherAnimeLR ()
    {
        foreach (var playing in playingToolAnime) {
            _SetSpriteLR (playing.GetComponent<exSprite> ());
        }
        foreach (var option in obj2optionAnime.Keys) {
            _SetSpriteLR (option.GetComponent<exSprite> ());
        }
    }

    private void _PlayToolAnime ()
    {
        List<TOOL_ANIME_DEF> defs;
        if (!anime2toolAnimeDef.TryGetValue (anime, out defs)) {
            return;
        }
        foreach (var def in defs) {
            // Tools that are not children of this character are skipped silently.
            Transform transform = this.transform.FindChild(def.ToolName);
            if (transform == null) {
                continue;
            }
            GameObject obj = transform.gameObject;
            exSpriteAnimation objAnimation = obj.GetComponent<exSpriteAnimation> ();
            obj.SetActive (true);
            _SetSpriteLR (objAnimation.GetComponent<exSprite> ());
            objAnimation.Play (def.AnimeName);
            // Kept in a list so later left/right changes and stops reach every tool started for
            // this animation.
            playingToolAnime.Add (objAnimation);
        }
    }

    // playingToolAnimaに入ってるやつが対象
    // 共通して同じ名前のツールを渡します
    // ただし入ってないやつは見ない
    private exSpriteAnimation _GetToolAnimation (string name)
    {
        var targetAnimes = playingToolAnime.Where (anime => anime.name == name).ToArray ();
        return targetAnimes.Length > 0 ? targetAnimes [0] : null;
    }

    private void _StopToolAnime ()
    {
        foreach (var anime in playingToolAnime) {
            // Inactive tools are skipped; the list is cleared in any case.
            if (anime.gameObject.activeSelf) {
                anime.Stop ();
                anime.gameObject.SetActive (false);
            }
        }
        playingToolAnime.Clear ();
    }

    private struct TOOL_ANIME_DEF
    {
        public readonly string ToolName;
        public readonly string AnimeName;
        public TOOL_ANIME_DEF (string toolName, string animeName)
        {
            ToolName = toolName;
            AnimeName = animeName;
        }
    }
    private static void _RegisterToolAnime (CharaAnime anime, string toolObjName, string animeName)
    {
        List<TOOL_ANIME_DEF> list;
        if (!anime2toolAnimeDef.TryGetValue (anime, out list)){
            list = new List<TOOL_ANIME_DEF> ();
            anime2toolAnimeDef.Add (anime, list);
        }
        list.Add (new TOOL_ANIME_DEF (toolObjName, animeName));
    }

	public class CALLBACK_INFO
    {
        public int animeFrame;
        public Action action;

        public CALLBACK_INFO (int frame_, Action action_)
        {
            animeFrame = frame_;
            action = action_;
        }
	}

	private void _SetCallbackTable (CALLBACK_INFO[] callbacks)
    {
        if (callbacks == null) {
			return;
		}
		foreach(var info in callbacks) {
			// Each animation frame may have only one callback; a duplicate frame throws from
			// Dictionary.Add.
			callbackTable.Add (info.animeFrame, info.action);
        }
    }

    // spineの機能同様、このスクリプトがアタッチされているオブジェクトに
    // "AnimeEvent (int)"を登録してやれば _UpdateCallback()が呼ばれる
    // ※停止中は実行されない
    private void AnimeEvent (int frame)
    {
		_UpdateCallback (frame);
    }
    private void _UpdateCallback (int frame)
    {
        Action action;
        if (callbackTable.TryGetValue (frame, out action)) {
            action ();
        }
    }

    private void _UpdateGimik(int frame)
    {
        switch (anime)
        {
            case CharaAnime.Sitdown:
            case CharaAnime.Situp:
            case CharaAnime.Sit:
				shadow.SetActive(false);
                break;

            case CharaAnime.Hammer:
                // The nail is shown through frame 25 of the hammer clip and hidden afterwards.
                if (frame <= 25)
                {
                    if (!nail.gameObject.activeSelf)
                    {
                        _SetSpriteLR(nail);
                        nail.gameObject.SetActive(true);
                    }
                }
                else
                {
                    if (nail.gameObject.activeSelf)
                    {
                        nail.gameObject.SetActive(false);
                    }
                }
                break;

            case CharaAnime.Angry:
                // The emit check keeps the particle from restarting when frame 0 repeats while it
                // is still emitting.
                if (frame == 0 && !jidandaParticle.emit)
                {
                    _SetTransformPositionLR(jidandaParticle.transform);
                    jidandaParticle.gameObject.SetActive(true);
                    jidandaParticle.emit = true;
                }
                else if (frame == 14)
                {
                    jidandaParticle.emit = false;
                    jidandaParticle.ClearParticles();
                    jidandaParticle.gameObject.SetActive(false);
                }
                break;

            // Any other animation restores the shadow and hides the hammer and angry props, so
            // switching away mid-clip leaves nothing behind.
            default:
				if (!shadow.activeSelf)
                {
					shadow.SetActive(true);
                }

                if (nail.gameObject.activeSelf)
                {
                    nail.gameObject.SetActive(false);
                }
                if (jidandaParticle.gameObject.activeSelf)
                {
                    jidandaParticle.ClearParticles();
                    jidandaParticle.gameObject.SetActive(false);
                }
                break;

        }
    }

    static private void _RegisterPlaySound(CharaAnime anime, int frame, SoundManager.SE se)
    {
        Dictionary<int, SoundManager.SE> table;
        if (!soundDefTable.TryGetValue(anime, out table))
        {
            table = new Dictionary<int, SoundManager.SE>();
            soundDefTable.Add(anime, table);
        }

        table.Add(frame, se);
    }

    private void _UpdateSound(int frame)
    {
        // normal
        Dictionary<int, SoundManager.SE> table;
        SoundManager.SE se;
        if (soundDefTable.TryGetValue (anime, out table) && table.TryGetValue (frame, out se))
        {
            PlaySE(se);
        }

        // exception
        switch (anime)
        {
            case CharaAnime.Glad:
            {
                // Rolled on every frame change but only used on frame 0.
                int gladSe = UnityEngine.Random.Range(GLAD_SE_BEGIN, GLAD_SE_END);
                if (frame == 0)
                {
                    // Casts the rolled number straight to an SE value, so the first five SE
                    // entries must be the glad voices.
                    PlaySE((SoundManager.SE)gladSe);
                }
                break;
            }
            default:
                break;
        }
    }

	private void _PlayRunningSE()
	{
		PlayRunningSE = true;
	}

    protected bool IsPlayingSE(SoundManager.SE se)
    {
        return EL_Singleton<SoundManager>.GetInstance().IsPlayingSE(se);
    }

	public static bool IsEnabledPlaySE()
	{
		return !TutorialUtility.IsOpeningShopDialog() && BootController.QuitBootScene;
	}

    protected void PlaySE(SoundManager.SE se, bool overlap = false)
    {
        if (!overlap && IsPlayingSE(se))
        {
            // 再生済みの場合は何もしない
            return;
        }

		if(!IsEnabledPlaySE())
		{
			return;
		}

        // -1 is passed as the second argument to SoundManager.Play on every call.
        EL_Singleton<SoundManager>.GetInstance().Play(se, -1);
    }

    protected void StopSE()
    {
		EL_Singleton<SoundManager>.GetInstance().StopSE(chara.CharaId);
    }
}
