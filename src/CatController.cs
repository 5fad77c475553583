using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Single scene instance that assigns cats to jobs and moves them between the working and free
/// parents.
/// </summary>
public class CatController : MonoBehaviour {

	#region Controller Interface

	/// <summary>
	/// Set in Awake; every static entry point dereferences it, so none may run before Awake.
	/// </summary>
	static CatController sInstance = null;

	public static void Farm(Vector3 startPosition, ItemList type)
	{ 
		// Farming and tree growth are keyed by item type, so only one cat works each type at a
		// time.
		sInstance._Work(CharacterState.Farming, startPosition, type, true);
	}
	public static void TreeGrow(Vector3 startPosition, ItemList type)
	{
		sInstance._Work(CharacterState.TreeGrow, startPosition, type, true);
	}
	public static void RockDestroy(GameObject rock)
	{ 
		sInstance._Work(CharacterState.RockDestroy, rock.transform.localPosition, rock);
	}
	public static void TreeDestroy(GameObject tree)
	{
		sInstance._Work(CharacterState.TreeDestroy, tree.transform.localPosition, tree);
	}
	public static void CareAnimal(GameObject coop)
	{ 
		sInstance._Work(CharacterState.CareAnimal, coop.transform.localPosition, coop, true);
	}
	public static void Facility(GameObject facility)
	{
		sInstance._Work(CharacterState.Facility, facility.transform.localPosition, facility, true);
	}
	public static void Build(GameObject facility)
	{
		sInstance._Work(CharacterState.Build, facility.transform.localPosition, facility);
	}

	void _Work(CharacterState state, Vector3 position, object param, bool checkAlreadyWorking = false){

		// Returns null when no free cat exists, and then no work is started.
		Character tCharacter = _GetNearFreeCat(position);
		if(tCharacter == null){
			return;
		}
		_Work (tCharacter, state, param, checkAlreadyWorking);
	}

	void _Work(Character chara, CharacterState state, object param, bool checkAlreadyWorking, bool resume=false){

		// Without this check a duplicate param makes Dictionary.Add throw, so only callers passing
		// true tolerate repeats.
		if(checkAlreadyWorking && workingCharaList.ContainsKey(param)){
			return;
		}
		// The two dictionaries are kept as mirror images; EndWork removes from both.
		workingCharaList.Add(param, chara);
		character2workingParam.Add(chara, param);
		if(!resume){
			chara.ChangeState (state, param);
		} else {
			chara.Resume(state, param);
		}
	}

	public static Character ResumeBuild(GameObject facility){
		return sInstance._Resume(CharacterState.Build, facility);
	}
	public static Character ResumeFacility(GameObject facility){
		return sInstance._Resume(CharacterState.Facility, facility);
	}
	public static Character ResumeAnimal(GameObject coop){

		return sInstance._Resume(CharacterState.CareAnimal, coop);
	}
	public static Character ResumeFarmCare(ItemList type)
	{
		return sInstance._Resume(CharacterState.Farming, type, true);
	}
	public static Character ResumeTreeGrow(ItemList type)
	{
		return sInstance._Resume(CharacterState.TreeGrow, type, true);
	}

	Character _Resume(CharacterState state, object param, bool checkAlreadyWorking = false){

		Vector3 pos = Vector3.zero;
		if(param is GameObject){
			// World position is used here, while _Work and _CreateNewCat use local positions.
			pos = ((GameObject)param).transform.position;
		}
		Character tCharacter = _CreateNewCat(pos);
		tCharacter.transform.position = pos;
		_Work (tCharacter, state, param, checkAlreadyWorking, true);
		return tCharacter;
	}

	public static void GotoFreeCatToDecoparts(ObjectManager obj, bool useDecopartsAttractCount=false){
	
		if(obj == null){
			return;
		}
		DecopartsManager decopart = obj.GetComponent<DecopartsManager>();
		if(decopart == null){
			return;
		}

		List<KeyValuePair<float, Character>> list = new List<KeyValuePair<float, Character>>();
		Vector3 pos = obj.GetCenter ();
		Character[] catList = sInstance.freeBox.gameObject.GetComponentsInChildren<Character>();
		foreach(Character chara in catList){
			// Cats already busy or heading to a decoration are not considered.
			if(chara.IsPlaying()){
				continue;
			}
			if(chara.State == CharacterState.GotoDecoparts){
				continue;
			}
			float distance = (chara.transform.localPosition - pos).sqrMagnitude;
			list.Add(new KeyValuePair<float, Character>(distance, chara));
		}
		list.Sort(new DistanceCompare());
		// Without the attract count only the nearest cat is sent; the count is clamped to the
		// candidates available.
		int attractCount = useDecopartsAttractCount ? decopart.attracts : 1;
		attractCount = Mathf.Min(attractCount, list.Count);
		for(int i=0;i < attractCount; ++i){
			Character chara = list[i].Value;
			chara.ChangeState(CharacterState.GotoDecoparts, new CharacterState_GotoDecoparts.DecopartsParam(obj));
		}
	}

	class DistanceCompare : Comparer<KeyValuePair<float, Character>>
	{
		public override int Compare(KeyValuePair<float, Character> x, KeyValuePair<float, Character> y)
		{
			return x.Key.CompareTo(y.Key);
		}
	}

	#endregion

	void Awake(){
		characterBox = transform;
		sInstance = this;
	}
	
	// Update is called once per frame
	void Update () {
		// Runs every frame before the footstep sound is decided.
		Character.UpdateInactiveChara ();

		_PlayRunningSE ();
	}

	void _PlayRunningSE()
	{
		// キャラの足音再生処理
		if (CharacterAnimeManager.PlayRunningSE && CharacterAnimeManager.IsEnabledPlaySE())
		{
			SoundManager sound = SoundManager.GetInstance ();
			if (!sound.IsPlayingSE(SoundManager.SE.Running))
			{
				sound.PlayLoop(SoundManager.SE.Running, -1);
			}


			// The flag is cleared each frame, so walking cats must set it again every frame to
			// keep the loop going.
			CharacterAnimeManager.PlayRunningSE = false;
		}
		else
		{
			SoundManager.GetInstance ().StopSE (SoundManager.SE.Running);
		}
	}


	static int _CreateNewCharacterID(){
		// Child counts can shrink when cats are destroyed, so IDs can repeat.
		return sInstance.workingBox.transform.childCount + sInstance.freeBox.transform.childCount;
	}

	#region 今お触り中のキャラ様

	static bool _IsAlreadyWorking(object item, out Character outChara)
	{
		return sInstance.workingCharaList.TryGetValue(item, out outChara);
	}
	static bool _IsAlreadyWorking(object item)
	{
		Character outChara;
		return _IsAlreadyWorking (item, out outChara);
	}
	public static bool IsAlreadyWorking(GameObject item, out Character outChara){
		return _IsAlreadyWorking (item, out outChara);
	}
	public static bool IsAlreadyWorking(GameObject item){
		return _IsAlreadyWorking (item);
	}
	public static bool IsAlreadyWorking(ItemList item, out Character outChara){
		return _IsAlreadyWorking (item, out outChara);
	}
	public static bool IsAlreadyWorking(ItemList item){
		return _IsAlreadyWorking (item);
	}

	#endregion

	static Character _GetNearFreeCat(Vector3 position)
	{
		Character[] list = sInstance.freeBox.gameObject.GetComponentsInChildren<Character>();
		Character nearChara = null;
		float nearDistance = float.MaxValue;
		for(int i = 0; i < list.Length ; ++i){
			Character chara = list[i];
			float distanceSq = (chara.transform.localPosition - position).sqrMagnitude;
			// Ties keep the later cat, because only strictly farther ones are skipped.
			if(distanceSq > nearDistance){
				continue;
			}
			nearDistance = distanceSq;
			nearChara = chara;
		}
		return nearChara;
	}

	#region FreeCatAndWorkingCat

	// 仕事中に移動する
	public static void BeginWork(Character chara)
	{
		// Moving under workingBox takes the cat out of every free-cat search.
		chara.transform.parent = sInstance.workingBox.transform;
		// スタートボタンで購入させた場合のみ、その全員をフリー判定にする
		if (chara.State != CharacterState.Purchase)
		{
			// Purchased cats were already counted in PurchaseNewCat.
			PlayerController.AddWorkingCatCount (1);
		}
		UIController.SetCatCount();
	}
	// 仕事から開放
	public static void EndWork(Character chara)
	{
		chara.transform.parent = sInstance.freeBox.transform;
		object tItem;
		if(sInstance.character2workingParam.TryGetValue(chara, out tItem)){
			sInstance.character2workingParam.Remove(chara);
			sInstance.workingCharaList.Remove (tItem);
		}
		// Decrements unconditionally, including for a cat that started by purchase.
		PlayerController.AddWorkingCatCount (-1);
		UIController.SetCatCount();
	}

	#endregion

	public static void JumpFreeCat(int n, Vector3 p){
	
		// A negative n never reaches zero, so every eligible free cat jumps.
		if(n == 0){
			return;
		}
		p = CharacterStateBase.NormalizePosition(p);
		Character[] chars = sInstance.freeBox.gameObject.GetComponentsInChildren<Character>();
		foreach(Character chara in chars){
			if(chara.RequestingAbort()){
				continue;
			}
			chara.ForceChangeState(CharacterState.DebugJump, p);
			if(--n == 0){
				break;
			}
		}
	}

	public static void SetNewCatsRandomPosition(int cats)
	{
		// MapController.IsMovable を使ってランダムなフリーキャラの位置を取得して
		// 新しく作ったキャラをそこへ移動させる

		List<int> list = new List<int>();
		MapGridController[] grid = MapController.m_MapGrid;
		bool[] check = new bool[grid.Length];
		Queue<int> que = new Queue<int>();
		// Flood fill from map cell 194 over movable neighbours; steps of ±1 and ±30 treat the grid
		// as rows of 30.
		que.Enqueue(194);	// ネコ映画
		do {
				int cur = que.Dequeue ();
				if(check[cur]){
					continue;
				}
				check[cur] = true;
				list.Add (cur);

				int[] offsets = new [] {1, -1, MapController.m_MapColumn, -MapController.m_MapColumn};
				foreach(int dir in offsets){
					int next = cur + dir;
					// Only the index range is checked, so ±1 steps can wrap between rows unless
					// IsMovable rejects them.
					if(next < 0 || check.Length <= next || check[next]){
						continue;
					}
					bool jump;
					if(!MapController.IsMovable(cur, next, out jump)){
						continue;
					}
					que.Enqueue(next);
				}


		} while(que.Count > 0);

		Transform parent = sInstance.freeBox;
		for(int i=0; i<cats; ++i){
			// Cells reachable from the seed are picked at random with repeats, so cats may share a
			// cell.
			int index = list[UnityEngine.Random.Range(0, list.Count)];
			Vector3 pos = MapController.GetCharaWalkPositionByMapID(index);
			Character newChara = _CreateNewCat(pos);
			newChara.transform.parent = parent;
		}
	}

	public static Vector3 GetShopPosition()
	{
		return MapController.GetCharaWalkPositionByMapID (164);
	}

	// スタートボタンで購入したキャラ
	public static Character PurchaseNewCat()
	{
		// 初期化時はこの関数で来るチャンスがありえるので、その事前対策
		PlayerController.AddAllCatCount (1);
		PlayerController.AddWorkingCatCount (1);

		// ID secured in _CreateNewCat
		Vector3 pos = GetShopPosition();
		Character newChara = _CreateNewCat(pos);
		newChara.SetStartState (CharacterState.Purchase, null);
		newChara.transform.parent = sInstance.workingBox;
		TutorialController.OnPurchaseNewCat (newChara);
		return newChara;
	}
	// キャラ生成
	static Character _CreateNewCat(Vector3 pos)
	{

		CatController controller = sInstance;
		// Parented under characterBox first; callers then reparent to workingBox or freeBox.
		GameObject newCharacter = (GameObject)Instantiate (controller.characterPrefab);
		newCharacter.transform.parent = controller.characterBox;
		Character character = newCharacter.GetComponent<Character> ();
		character.transform.localPosition = pos;
		character.CharaId = _CreateNewCharacterID ();
		return character;
	}

	#region Debug

	public static void DebugRemoveNeetCat()
	{
		Character[] free = sInstance.freeBox.gameObject.GetComponentsInChildren<Character>();
		foreach(Character chara in free){
			// Destroy is deferred to the end of the frame, so the cats still exist during the rest
			// of this frame.
			GameObject.Destroy (chara.gameObject);
			PlayerController.AddAllCatCount (-1);
		}
	}

	#endregion



	// キャラ生成テスト
	[SerializeField]
	GameObject characterPrefab;	// キャラ本体
	Transform characterBox;				// キャラ親(増えた時用)
	[SerializeField]
	Transform workingBox; 				// 子：仕事中のキャラ
	[SerializeField]
	Transform freeBox; 					// 子：フリー子キャラ

	/// <summary>
	/// Keys are GameObjects or ItemList values, so a boxed enum and an object share one dictionary.
	/// </summary>
	Dictionary<object, Character> workingCharaList = new Dictionary<object, Character>();
	Dictionary<Character, object> character2workingParam = new Dictionary<Character, object>();

}
