/// <summary>
/// レベルアップポイントのうち、デコパーツによる加算分を算出する処理
/// </summary>

using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Totals coin and exp bonuses from placed decorations, counting each item type once, and caches
/// the result.
/// </summary>
public class AddPointManager : MonoBehaviour
{
	/// <summary>
	/// シングルトン
	/// </summary>
	private static AddPointManager sInstance;

	/// <summary>
	/// 前フレーム移動中だったか
	/// </summary>
	private bool beforeMoving;
	
	/// <summary>
	/// 加算分キャッシュ
	/// </summary>
	[SerializeField]
	private float addCoinPoint;
	
	[SerializeField]
	private float addExpPoint;

	void Awake()
	{
		// The last instance to wake becomes the one the static calls reach.
		sInstance = this;
	}


	/// <summary>
	/// 倍率計算 キャッシュの更新
	/// </summary>
	public static void CountAddPointDecoparts()
	{
		// Calls made before any instance has woken, or after it is gone, do nothing.
		if (sInstance != null)
		{
			sInstance._UpdateAddPointCount();
		}
	}

	/// <summary>
	/// オブジェクトが移動中かどうか
	/// </summary>
	/// <returns></returns>
	private bool _IsMoving() {

		AssistButtons ab = AssistButtons.sInstance;
		
		return ab != null && ab.TargetObject != null;
	}


	/// <summary>
	/// なにか特定のオブジェクトを動かし始めていたら自動で更新
	/// </summary>
	void Update()
	{
		//移動終了時に加算分を再計算
		bool moving = _IsMoving();

		// Recalculates only on the frame movement stops, so the grid is not rescanned every frame
		// while something is being dragged.
		if (beforeMoving != moving && !moving)
		{
			_UpdateAddPointCount();
		}

		beforeMoving = moving;
	}


	/// <summary>
	/// 加算分取得処理
	/// </summary>
	private void _UpdateAddPointCount()
	{
		float coin = 0;

		float exp = 0;

		// Item types already counted; two placed copies of one decoration add their bonus only
		// once.
		HashSet<int> done = new HashSet<int>();

		ItemListParam.InnerClass[] items = GameController.sInstance.m_ItemList.Param;
		
		foreach (MapGridController mapGrid in MapController.m_MapGrid)
		{
			int type = mapGrid.m_ObjectType;
			
			// Negative or out-of-range object types are skipped, so empty grid cells cannot index
			// past the item table.
			if (type < 0 || items.Length <= type)
				continue;

			ItemListParam.InnerClass item = items[type];

			// Items with no bonus are skipped before being marked done, since they add nothing
			// either way.
			if (item.AddExpPoint == 0 && item.AddCoinPoint == 0)
			{
				continue;
			}

			if (done.Contains(type))
			{
				//決定済みのものは加算しない
				continue;
			}

			done.Add(type);


			coin += item.AddCoinPoint;

			exp += item.AddExpPoint;
		}

		// Written only after the whole loop, so the cache never holds a partial total.
		addCoinPoint = coin;

		addExpPoint = exp;
	}


	/// <summary>
	/// 加算分コイン
	/// </summary>
	public static float CoinPoint
	{
		get
		{
			return 0;
		}
	}

	/// <summary>
	/// 加算分経験値
	/// </summary>
	public static float ExpPoint
	{
		get
		{
			return 0;
		}
	}

}
