using UnityEngine;
using System.Collections.Generic;

public class ShopLevelController : MonoBehaviour
{
	/// <summary>
	/// Sentinel returned when no further rank exists, instead of a remaining amount.
	/// </summary>
	public const int MAX_LEVEL_EXPERIENCE = -1;

	[SerializeField]
	private ShopLevelParam param;

	private int shopLevel;
	/// <summary>
	/// The dummy values track what the player has been shown; the real values follow the committed
	/// total experience.
	/// </summary>
	private int dummyShopLevel;
	private int dummyMaxShopLevel;
	private int dummyTotalExperience;
	private int maxShopLevel;
	private int totalExperience;
	private bool opened;
	private Dictionary<ItemList, int> yetCountItems = new Dictionary<ItemList, int>();

	//////////////////////////////////////////////////
	//  Singleton                                   //
	//////////////////////////////////////////////////
	private static ShopLevelController sInstance;


	//////////////////////////////////////////////////
	//  ショップランク関係                          //
	//////////////////////////////////////////////////
	/// <summary>
	/// 現在のランクに応じたキーを得る(DummyShopLevelを見る)
	/// </summary>
	public static string GetRankTitleKeyString()
	{
		int curLevel = ShopLevelController.GetDummyShopLevel();
		// Ranks are zero-based while the keys start at 1, so rank 0 maps to "RANKTITLE1"; when the
		// shop is not open the level is -1 and gives "RANKTITLE0".
		return "RANKTITLE" + (curLevel + 1).ToString();
	}

	//ランク限界取得
	public static int GetLimitLevel()
	{
		return sInstance.param.GetLimitLevel();
	}


	//////////////////////////////////////////////////
	//  YetCountアイテムのロジック関係              //
	//////////////////////////////////////////////////
	/// <summary>
	/// アイテムを追加する
	/// </summary>
	public static void AddYetCountItem(
		ItemList key, int n = 1)
	{
		Dictionary<ItemList, int> dic = sInstance.yetCountItems;
		int now;
		if (dic.TryGetValue(key, out now) == false) {
			dic.Add (key, n);
		}
		else {
			// Counts accumulate per item; callers own the returned dictionary instance, not a
			// copy.
			dic[key] = now + n;
		}
	}

	/// <summary>
	/// カウント中アイテムの情報を得る
	/// </summary>
	/// <returns>
	/// 辞書インスタンス
	/// </returns>
	public static Dictionary<ItemList, int> GetYetCountItems()
	{
		return sInstance.yetCountItems;
	}

	/// <summary>
	/// もしあったら減算
	/// </summary>
	/// <returns>
	/// 存在していたか否か
	/// </returns>
	public static bool DecrimentIfYetCount(ItemList key)
	{
		Dictionary<ItemList, int> dic = sInstance.yetCountItems;
		int now;
		if (dic.TryGetValue(key, out now) == false) {
			return false;
		}

		// The entry is removed once it reaches zero, so the dictionary never holds zero or
		// negative counts after a decrement.
		now -= 1;

		if(now <= 0) {
			dic.Remove(key);
		}
		else {
			dic[key] = now;
		}
		return true;
	}

	//////////////////////////////////////////////////
	//  経験値獲得                                  //
	//////////////////////////////////////////////////
	/// <summary>
	/// 指定したアイテムを得たら得られる経験値を調べる
	/// </summary>
	public static int GetExperiencePointByItem(ItemList item)
	{
		ItemListParam.InnerClass[] list =
			GameController.sInstance.m_ItemList.Param;
		int index = (int)item;

		// Out-of-range item values give no experience instead of throwing.
		if (index < 0 || list.Length <= index)
			return 0;

		return (int)list[index].ShopExperiencePoint;
	}

	/// <summary>
	/// ダミー経験値を獲得
	/// </summary>
	public static void AddDummyShopExperience(int point)
	{
		Debug.Log ("adddummy:" + point);
		sInstance._AddDummyShopExperience (point);
	}

	/// <summary>
	/// 経験値を獲得
	/// </summary>
	public static void AddShopExperience(int point)
	{
		sInstance._SetExperience(sInstance.totalExperience + point);
	}

	private static void _OnDummyLevelUp(int level)
	{
		TutorialController.OnLevelUp();
	}


	/// <summary>
	/// ショップランクを取得
	/// </summary>
	public static int GetShopLevel()
	{
		// -1 means the shop is not open yet.
		return sInstance.opened ? sInstance.shopLevel : -1;
	}

	public static int GetDummyShopLevel()
	{
		return sInstance.opened ? sInstance.dummyShopLevel: -1;
	}

	/// <summary>
	/// 指定した経験値が次のレベルに必要な量になるまでポイント
	/// </summary>
	public static int GetRemainExperienceToNextLevel()
	{
		// This compares the dummy level, while GetNextLevelExperience uses the real level.
		if (sInstance.dummyShopLevel == sInstance.param.GetLimitLevel())
			return MAX_LEVEL_EXPERIENCE;

		return sInstance._GetRemainExperience(
			sInstance.dummyShopLevel, sInstance.dummyTotalExperience);
	}

	/// <summary>
	/// ダミー獲得経験値を取得
	/// </summary>
	public static int GetDummyTotalExperience()
	{
		return sInstance.dummyTotalExperience;
	}

	/// <summary>
	/// 一番高かった
	/// </summary>
	/// <returns>The max shop level.</returns>
	public static int GetMaxShopLevel()
	{
		return sInstance.dummyMaxShopLevel;
	}

	/// <summary>
	/// 総獲得経験値を取得します。（タイトル出力用）
	/// </summary>
	/// <returns>The exp by order.</returns>
	public static int GetTotalExpByOrder()
	{
		return sInstance.totalExperience;
	}
	

	/// <summary>
	/// オープンしているかどうか
	/// </summary>
	public static bool IsOpened()
	{
		return sInstance.opened;
	}


	//////////////////////////////////////////////////
	//  レベル管理初期化、作成                      //
	//////////////////////////////////////////////////
	/// <summary>
	/// 初期化する
	/// </summary>
	/// <param name="maxLevel">到達済み最高ショップレベル</param>
	/// <param name="opened">オープンしているか否か</param>
	/// <param name="totalExp">現在経験値総量</param>
	/// <param name="yetCount">入荷済みのアイテムの特化情報(アイテムIDでの格納)</param>
	/// <param name="yetCount2">入荷済みのアイテムの特化情報(ItemList)での格納</param>
	public static void Initialize(
		int maxLevel, bool opened, int totalExp,
		Dictionary<int, int> yetCount,
		Dictionary<ItemList, int> yetCount2)
	{
		sInstance.maxShopLevel = maxLevel;
		sInstance.totalExperience = totalExp;
		// Players at level 3 or higher are always treated as open, whatever was saved.
		sInstance.opened = opened || !(PlayerController.GetLevel() < 3);
		sInstance.yetCountItems =  new Dictionary<ItemList, int>();
		// The int-keyed form takes priority; yetCount2 is adopted by reference, not copied.
		if (yetCount != null && yetCount.Count > 0) {
			foreach (KeyValuePair<int, int> kv in yetCount) {
				sInstance.yetCountItems.Add ((ItemList)kv.Key, kv.Value);
			}
		}
		else if (yetCount2 != null && yetCount2.Count > 0) {
			sInstance.yetCountItems = yetCount2;
		}
		// _Reset runs after totalExperience is set so both the real and dummy levels come from it.
		sInstance._Reset ();
		OrderShopPositionManager.sInstance.SetShop (true);
	}

	/// <summary>
	/// 初期化する(ほぼデバッグ用)
	/// </summary>
	public static void Initialize()
	{
		Initialize(
			0, false, sInstance._CalculateExperiencePointByMap(),
			new Dictionary<int, int>(),
			new Dictionary<ItemList, int>());
	}

	/// <summary>
	/// 現在のオープン状態を更新してオープンする
	/// </summary>
	public static void Open()
	{
		sInstance.opened = true;
	}


	//////////////////////////////////////////////////
	//  経験値と、ランクアップへ必要な経験値の取得  //
	//////////////////////////////////////////////////
	/// <summary>
	/// 現在レベルでの経験値を取得
	/// </summary>
	public static int GetExperience()
	{
		return sInstance._GetExperience();
	}

	/// <summary>
	/// 次のレベルに必要な経験値を取得
	/// </summary>
	public static int GetNextLevelExperience()
	{
		return sInstance.param.GetNeedLevelUpExperience(sInstance.shopLevel);
	}

	/// <summary>
	/// ゲージ等で必要になる割合を取得
	/// </summary>
	/// <returns></returns>
	public static float GetExperiencePersent()
	{
		return
			Mathf.Clamp01((float)ShopLevelController.GetExperience() /
				(float)ShopLevelController.GetNextLevelExperience());
	}


	/// <summary>
	/// 総経験値(totalExperience)から算出した経験値を取得
	/// </summary>
	/// <returns></returns>
	private int _GetExperience()
	{
		int exp = totalExperience;
		// Subtracting each finished level's requirement leaves the progress within the current
		// level, e.g. requirements 10 and 20 with total 35 at level 2 leave 5.
		for (int i = 0; i < shopLevel; i++)
			exp -= param.GetNeedLevelUpExperience(i);
		return exp;
	}
	
	private void _AddDummyShopExperience(int point)
	{
		dummyTotalExperience += point;

		int next = _GetLevelByTotalExperience(dummyTotalExperience);

		// レベルアップせず終わり
		if (dummyShopLevel == next)
			return;

		int old = dummyMaxShopLevel;
		dummyMaxShopLevel = Mathf.Max(dummyMaxShopLevel, next);
		dummyShopLevel = next;

		// レベルアップなら、最大値を超えていたならレベルアップしたといえる(一番上だけOKってかんじ)
		if (next > old)
			_OnDummyLevelUp (next);
	}

	private int _GetLevelByTotalExperience(int e)
	{
		int i;
		// Returns the first level whose requirement is not met; at GetLimitLevel the loop stops,
		// capping the level there.
		for(i = 0; i < param.GetLimitLevel(); i++)
		{
			int required = param.GetNeedLevelUpExperience(i);

			if (e < required)
				return i;
			
			e -= required;
		}

		return i;
	}

	private int _GetRemainExperience(int level, int total)
	{
		if (level == param.GetLimitLevel())
			return MAX_LEVEL_EXPERIENCE;
		
		// Subtracts the requirements up to and including the current level, so the negated
		// remainder is what is still missing; with requirements 10 and 20, total 15 at level 1
		// gives 15.
		for(int i = 0; i <= level; i++)
		{
			int required = param.GetNeedLevelUpExperience(i);
			total -= required;
		}

		return -total;
	}

	private void _SetExperience(int e)
	{
		// Only losses are passed to the dummy total; gains reach it through
		// AddDummyShopExperience.
		int diff = e - totalExperience;

		totalExperience = e;

		if (shopLevel >= 0)
		{
			shopLevel = _GetLevelByTotalExperience(totalExperience);
			maxShopLevel = Mathf.Max(maxShopLevel, shopLevel);
		}

		if (diff < 0)
			dummyTotalExperience += diff;
	}

	private int _CalculateExperiencePointByMap()
	{
		int totalExp = 0;

		foreach( MapGridController grid in MapController.m_MapGrid )
		{
			int objType = grid.m_ObjectType;
			totalExp += ShopLevelController.GetExperiencePointByItem( (ItemList)objType );
		}

		return totalExp;
	}

	private void _Reset()
	{
		_SetExperience(totalExperience);
		dummyTotalExperience = totalExperience;
		dummyMaxShopLevel = maxShopLevel;
		dummyShopLevel = shopLevel;
	}

	public static void DebugAddShopLevel()
	{
		AddShopLevel ();
	}

	public static void AddShopLevel()
	{
		// The same remainder goes to both the real and the dummy totals so they stay in step while
		// skipping one rank.
		int remain = ShopLevelController.GetRemainExperienceToNextLevel();
		AddShopExperience(remain);
		AddDummyShopExperience (remain);
	}

	void Awake()
	{
		sInstance = this;
	}
}
