using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using Nyanko;

public class SaveDataManager : MonoBehaviour
{
	private const string PATH = "savedata.txt";
	public const string SAVE_DATA_KEY = "savedata";
	public static bool LoadFinishFlag = false;
	//ロード終わったぁ
	public static bool GetLoadFinishFlag(){
		return LoadFinishFlag;
	}

	#region control

	//バックアップを行った時に、強制的にセーブするためにPlayerPrefsのセーブを呼び出している
	public static void SetDirty()
	{
		PlayerPrefs.SetString(SAVE_DATA_KEY,PlayerPrefs.GetString("savedata_backup"));
		PlayerPrefs.Save();
	}

	//バックアップ実行
	public static void Backup(string jsonData, System.Action<bool> onFinished = null)
	{
		// On a friend's island nothing is stored or uploaded, yet the callback still receives
		// true, so callers cannot tell a skip from a success.
		if (FriendIslandController.In())
		{
			if (onFinished != null)
				onFinished(true);
			return;
		}
		PlayerPrefs.SetString("savedata_backup", jsonData);
		PlayerPrefs.Save();

		Debug.Log(jsonData);

		_BackupToServer(jsonData, onFinished);
	}

	public static string GetSaveData()
	{
		return PlayerPrefs.GetString(SAVE_DATA_KEY);
	}

	static void _BackupToServer(string jsonData, System.Action<bool> onFinished)
	{
		if (FriendIslandController.In())
		{
			if (onFinished != null)
				onFinished(true);
			return;
		}
		// Two-step upload: SaveBackupPre supplies a seed, and the hash sent with the data is
		// SHA-512 of "seed:json". The server can only check it against that same seed.
		// onFinished(true) fires right after SaveBackup is issued, not when that request
		// completes.
		WebRequest.sInstance.SaveBackupPre((BackupModel result) => {
			string seed = result.seed;
			string hash = GetSHA512(seed + ":" + jsonData);
			WebRequest.sInstance.SaveBackup(jsonData, hash);

			if (onFinished != null)
				onFinished(true);
		}, () => {
			if (onFinished != null)
				onFinished(false);
		});
	}


	/// <summary>
	/// Returns the SHA-512 of the UTF-8 bytes as lowercase hex, two characters per byte. The
	/// 64-byte digest always gives 128 characters.
	/// </summary>
	private static string GetSHA512(string str)
	{
		System.Text.UTF8Encoding enc = new System.Text.UTF8Encoding();
		System.Byte[] sourceBytes = enc.GetBytes(str);

		System.Security.Cryptography.SHA512Managed sha512 = new System.Security.Cryptography.SHA512Managed();
		byte[] hashBytes = sha512.ComputeHash(sourceBytes);

		string result = string.Empty;
		foreach (byte i in hashBytes)
			result += string.Format("{0:x2}", i);
		return result;
	}

	#endregion control

	void Start(){
	}

	/// <summary>
	/// Serializes the model to JSON and stores it under SAVE_DATA_KEY. PlayerPrefs.Save is not
	/// called here, so the data reaches disk only when PlayerPrefs next flushes, as SetDirty and
	/// Backup do.
	/// </summary>
	public static void write(SaveDataModel data)
	{
		PlayerPrefs.SetString(SAVE_DATA_KEY, JSONSerializer.Serialize(data));
	}

	/// <summary>
	/// An absent key yields an empty string, which is passed to the deserializer as is.
	/// </summary>
	public static SaveDataModel read()
	{
		return JSONSerializer.Deserialize<SaveDataModel>(PlayerPrefs.GetString(SAVE_DATA_KEY, string.Empty));
	}
	public static void DebugMethod()
	{
		SaveDataModel saveData = new SaveDataModel();
		UserModel user = new UserModel();
		MapModel map = new MapModel();
		OrderShopModel ordershop = new OrderShopModel();
		AkindoShopModel akindoshop = new AkindoShopModel();

		user.id = 1;
		user.lv = 1;
		user.money = 100;
		user.name = "TEST";
		saveData.user = user;
		saveData.map = map;
		saveData.ordershop = ordershop;
		saveData.akindoshop = akindoshop;

		write(saveData);
		SaveDataModel readData = read();

		Debug.Log("USERID : " + readData.user.id);
		Debug.Log("USERLV : " + readData.user.lv);
		Debug.Log("USERNAME : " + readData.user.name);
		Debug.Log("USERMONEY : " + readData.user.money);
	}

	/// <summary>
	/// 新マップセーブデータ作成
	/// </summary>
	/// <returns></returns>
	public static MapGridsSaveData CreateGridSaveData()
	{
		var mapGridsSaveData = new MapGridsSaveData();
		var startId = (int)GameController.sInstance.m_ItemList.minItem;
		var endId = (int)GameController.sInstance.m_ItemList.maxItem;
		for (int i = 0, iMax = MapController.m_MapGrid.Length; i < iMax; i++)
		{
			var m = MapController.m_MapGrid[i];
			var objectType = m.m_ObjectType;
			var mapId = m.m_MapId;
			var extended = m.m_IsExtended;

			// Cells of type -1 or -1004 are not stored. Load marks any cell missing from the list
			// as extended.
			if (objectType == -1) continue;
			if (objectType == -1004) continue;
			var abs = Mathf.Abs(objectType);
			// A negative type whose absolute value lies in the item id range (minItem..maxItem) is
			// an item lying on the map, and it is left out of the save.
			if (objectType < 0 && startId <= abs && abs <= endId) continue;	// アイテムはスキップ

			mapGridsSaveData.mapIdAndExtended.Add(extended ? mapId : -mapId);
			mapGridsSaveData.type.Add(objectType);
		}
		return mapGridsSaveData;
	}

	/// <summary>
	/// セーブデータ作成
	/// </summary>
	/// <returns></returns>
	public static SaveDataModel CreateSaveDataModel()
	{
		var itemParam = GameController.sInstance.m_ItemList;
		var saveData = new SaveDataModel();
		var user = new UserModel();
		var map = new MapModel();
		var ordershop = new OrderShopModel();
		var akindoshop = new AkindoShopModel();
		var field = new FieldModel();
		var animal = new AnimalModel();
		var facility = new FacilityModel();
		var tree = new TreeModel();
		var obj = new ObjectModel();
		var rockStar = new RockStarModel();
		var present = new PresentModel();
		#region user
		user.id = PlayerController.GetUserId();
		user.lv = PlayerController.GetLevel();
		user.money = PlayerController.GetMoney();
		user.all_use_money = PlayerController.GetAllUseMoney();
		user.all_get_money = PlayerController.GetAllGetMoney();
		user.money = PlayerController.GetMoney();
		user.name = string.Empty;
		user.exp = PlayerController.GetExperience();
		user.next_exp = PlayerController.GetNextLevelExperience();
		user.all_cat = PlayerController.GetAllCatCount();
		// itemcount is indexed by item id. Slot id holds the count for Param[id], so the array
		// must not be longer than Param.
		for (int id = 0; id < user.itemcount.Length; id++)
		{
			user.itemcount[id] = PlayerController.GetItemCount(itemParam.Param[id].ObjectName);
		}
		user.delta_time = GameController.sInstance.m_DeltaTime.ToString();
		user.starrock_create_time = GameController.GetStarRockTime().ToString();
		#endregion user

		#region map
		// The old grid array is written empty. Load then sees Length 0 and takes the grid2 path.
		map.grid = new MapGridController[] { };
		map.grid2 = CreateGridSaveData();
		obj.object_turn = new List<int>();
		foreach (ObjectManager data in ObjectManager.m_AllObject)
		{
			if (data.TurnFlag)
				obj.object_turn.Add(data.m_MapId);
		}
		map.extend_area = ExtendFieldManager.m_ExtendedFieldIds;
		for (var i = 0; i < MapController.sInstance.m_KanbanList.Length; i++)
		{
			map.extend_time.Add(MapController.sInstance.m_KanbanList[i].GetExtendStartTime().ToString());
		}
		map.extend_bridge_time = MapController.sInstance.m_BrokenBridge.GetExtendStartTime().ToString();
		#endregion map

		#region ordershop
		ordershop.max_shop_lv = ShopLevelController.GetMaxShopLevel();
		ordershop.shop_exp = ShopLevelController.GetTotalExpByOrder();
		ordershop.opened = ShopLevelController.IsOpened();
		ordershop.yet_count_item2 = ShopLevelController.GetYetCountItems();
		ordershop.special_order_visit_date = PlayerController.GetSpecialOrderVisitDate().ToString();
		ordershop.wait_time_list = ShopLineManager.sInstance.m_WaitTimeList.Select(i => i.ToString()).ToList();
		var visitorData = new List<OrderShopModel.VisitorData>();
		foreach (var visitor in ShopLineManager.sInstance.m_VisitCatList)
		{
			visitorData.Add(visitor.GetComponent<OrderShopCatManager>().GetSaveData());
		}
		ordershop.visitor_data = visitorData;


		#endregion ordershop
		#region akindoshop
		// Only the newest box format (box_item_list3) is written. The two older fields are nulled
		// so Load does not pick them first.
		akindoshop.box_item_list = null;
		akindoshop.box_item_list2 = null;
		akindoshop.box_item_list3 = PlayerController.GetBox();
		akindoshop.unlocked_shop_item_list = new List<int>();
		foreach (var unlockedShopItem in PlayerController.GetUnlockedShopLineItemList())
		{
			akindoshop.unlocked_shop_item_list.Add((int)unlockedShopItem);
		}
		akindoshop.new_shop_item_list = new List<int>();
		foreach (var newShopItem in PlayerController.GetNewShopItemList())
		{
			akindoshop.new_shop_item_list.Add((int)newShopItem);
		}
		#endregion akindoshop
		#region field
		field.map_id = new List<int>();
		field.time = new List<string>();
		field.item = new List<int>();
		foreach (Transform child in GameController.sInstance.m_FieldBox.transform)
		{
			var objManager = child.GetComponent<ObjectManager>();
			var fieldManager = child.GetComponent<FieldManager>();
			if (objManager != null && fieldManager != null)
			{
				field.map_id.Add(objManager.m_MapId);
				field.time.Add(fieldManager.m_PlantTime.ToString());

				field.item.Add((int)fieldManager.m_GrowItem);
			}
		}
		#endregion field
		#region animal
		animal.time = new List<string>();
		Transform boxTra = null;
		Transform animalBoxTra = null;
		// Index i, from 0 to 3, is the animal kind saved as the first field: 0 chicken coop, 1
		// apiary, 2 cow pasture, 3 pig pen. Load's switch must use the same numbers.
		for (int i = 0; i < 4; i++)
		{
			switch (i)
			{
				case 0:
					boxTra = GameController.sInstance.m_ChickenCoopBox.transform;
					break;
				case 1:
					boxTra = GameController.sInstance.m_ApiaryBox.transform;
					break;
				case 2:
					boxTra = GameController.sInstance.m_CowPastureBox.transform;
					break;
				case 3:
					boxTra = GameController.sInstance.m_PigPenBox.transform;
					break;
				default:
					break;
			}
			foreach (Transform child in boxTra)
			{
				DomesticAnimalManager dpManager = child.GetComponent<DomesticAnimalManager>();
				if (dpManager != null)
				{
					animalBoxTra = dpManager.m_AnimalsObject.transform;
					AnimalManager aManager = null;

					foreach (Transform animal_child in animalBoxTra)
					{
						aManager = animal_child.GetComponent<AnimalManager>();
						if (aManager != null)
						{
							if (aManager.gameObject.activeSelf)
							{
								// Record format is "kind,pen id,animal id,active,care time". For
								// example, "2,5,1,1,123" is an active animal with id 1 in cow
								// pasture 5.
								animal.time.Add(i + "," + dpManager.m_DomesticAnimalProperId + "," + aManager.m_ProperId + ",1," + aManager.m_CareTime);
							}
							else
							{
								animal.time.Add(i + "," + dpManager.m_DomesticAnimalProperId + "," + aManager.m_ProperId + ",0," + aManager.m_CareTime);
							}
						}
					}
				}
			}
		}
		#endregion animal
		#region facility
		facility.time = new List<string>();
		facility.item = new List<string>();
		facility.completion_item = new List<string>();
		ProcessingFacilityManager PFManager = null;
		ObjectManager objManag = null;
		foreach (Transform child in GameController.sInstance.m_FacilityBox.transform)
		{
			PFManager = child.GetComponent<ProcessingFacilityManager>();
			objManag = child.GetComponent<ObjectManager>();
			// The object currently being moved is skipped, so it leaves no facility record.
			if (objManag != null && objManag == ObjectManager.m_MovingObject)
			{
			}
			else if (PFManager != null)
			{
				if (PFManager.CheckBuildingFlag())
				{
					// Facility record format is "facility id,mode,completion flag,start time".
					// Mode 1 means still building and carries the building start time. Mode 0
					// means in use and carries the cooking start time.
					var pfSaveId = 1;
					facility.time.Add(PFManager.m_ProcessingFacilityId + "," + pfSaveId + "," + PFManager.GetBuildingCompletionFlag() + "," + PFManager.m_BuildingStartTime);
				}
				else
				{
					var pfSaveId = 0;
					facility.time.Add(PFManager.m_ProcessingFacilityId + "," + pfSaveId + "," + PFManager.GetBuildingCompletionFlag() + "," + PFManager.m_CookingStartTime);
					for (int j = 0; j < PFManager.GetWaitItemList().Count; j++)
					{
						// Queued items are stored as "facility id,slot,item id"; finished items
						// below as "facility id,item id".
						facility.item.Add(PFManager.m_ProcessingFacilityId + "," + j + "," + (int)PFManager.GetWaitItemList()[j]);
					}
					for (int j = 0; j < PFManager.GetCompletionItemList().Count; j++)
					{
						facility.completion_item.Add(PFManager.m_ProcessingFacilityId + "," + (int)PFManager.GetCompletionItemList()[j]);
					}
				}
			}
		}

		for (int i = 0; i < facility.frame_count.Length; i++)
		{
			facility.frame_count[i] = PlayerController.GetFacilityCount(i);
		}
		#endregion facility

		#region tree
		tree.tree_time = new List<string>();
		TreeManager tm = null;
		Transform child2 = null;
		int[] remainingFruits = new int[8];
		string remainingFruitsSeq = string.Empty;
		foreach (Transform child in GameController.sInstance.m_ValuableTreeBox.transform)
		{
			remainingFruitsSeq = string.Empty;
			tm = child.GetComponent<TreeManager>();
			if (tm != null)
			{
				// Record format is "map id,harvest count,plant time,fruit0,...,fruitN". With 8 fruit
				// slots that makes 11 fields.
				var harvestCount = tm.m_HarvestCount;
				remainingFruits = tm.m_RemainingFruits;
				for (int id = 0; id < remainingFruits.Length; id++ )
				{
					remainingFruitsSeq += remainingFruits[id];
					remainingFruitsSeq += ",";
				}
				remainingFruitsSeq = remainingFruitsSeq.TrimEnd(',');
				var plantTime = tm.m_PlantTime.ToString();
				tree.tree_time.Add(tm.m_ThisObjectManager.m_MapId + "," + harvestCount + "," + plantTime + "," + remainingFruitsSeq);
			}
		}
		#endregion tree

		#region starrock
		rockStar.rock_star_unique_id = GameController.sInstance.m_RockStarUniqueId;
		RockManager rm = null;
		ObjectManager managerObject = null;
		foreach (Transform child in GameController.sInstance.m_StarRockBox.transform)
		{
			rm = child.GetComponent<RockManager>();
			managerObject = child.GetComponent<ObjectManager>();
			if (rm != null && managerObject != null)
			{
				rockStar.rock_star_list.Add(
					new RockStarModel.RockStarData 
					{
						id = rm.m_RockStarId, 
						mapId = managerObject.m_MapId, 
						isBroken = rm.m_IsBroken,
						isPresent = rm.m_IsNetworkPresent,
						itemId = (int)rm.m_RockStarItem,
						itemCount = rm.m_RockStarItemCount,
					});
			}
		}
		#endregion rockstar

		#region present
		present.presentIds = PlayerController.GetPresentIds();
		#endregion present

		#region savedata
		saveData.user = user;
		saveData.map = map;
		saveData.ordershop = ordershop;
		saveData.akindoshop = akindoshop;
		saveData.field = field;
		saveData.animal = animal;
		saveData.facility = facility;
		saveData.tree = tree;
		saveData.obj = obj;
		saveData.rockstar = rockStar;
		saveData.present = present;
		// quitForceDisposition stores ForceDispositionManager.IsEnded, and Load passes it back to
		// ForceDispositionManager.Init.
		saveData.quitForceDisposition = ForceDispositionManager.IsEnded;
		saveData.tutorial = TutorialSaveManager.GetSaveData();
		#endregion savedata
		return saveData;
	}

	/// <summary>
	/// セーブデータ作成して、セーブ
	/// </summary>
	public static SaveDataModel Save()
	{
		SaveDataModel data;
		if (!FriendIslandController.In())
		{
			data = CreateSaveDataModel();
			Save(data);
		}
		else
		{
			data = FriendIslandController.SaveMyIsland();
		}
		return data;
	}

	/// <summary>
	/// セーブデータを与えてセーブ
	/// </summary>
	/// <param name="saveData">Save data.</param>
	public static void Save(SaveDataModel saveData)
	{
		write(saveData);
		Debug.Log("SaveFinish!!!");
	}

	/// <summary>
	/// Restores every section from the local save, or from the friend's data when visiting. An
	/// exception in a section without its own try stops the load, and LoadFinishFlag then stays
	/// false.
	/// </summary>
	public static void Load()
	{
		var itemParam = GameController.sInstance.m_ItemList;
		SaveDataModel data;
		if (!FriendIslandController.In())
		{
			data = read();
		}
		else
		{
			data = FriendIslandController.GetFriendIslandData();
		}
		#region akindoshop
		// Three box formats are accepted, newest last: a list of item ids with one item per entry,
		// a dictionary of id to count, and a dictionary of name to count. Only the first non-empty
		// one is applied.
		if (data.akindoshop != null)
		{
			if (data.akindoshop.box_item_list != null && data.akindoshop.box_item_list.Count > 0)
			{
				foreach (var key in data.akindoshop.box_item_list)
				{
					PlayerController.AddBoxItemList(itemParam.Param[key].ObjectName, 1);
				}
			}
			else if (data.akindoshop.box_item_list2 != null && data.akindoshop.box_item_list2.Count > 0)
			{
				foreach (var items in data.akindoshop.box_item_list2)
				{
					var itemName = itemParam.Param[items.Key].ObjectName;
					for (var i = 0; i < items.Value; i++)
					{
						PlayerController.AddBoxItemList(itemName, 1);
					}
				}
			}
			else if (data.akindoshop.box_item_list3 != null)
			{
				foreach (var items in data.akindoshop.box_item_list3)
				{
					PlayerController.AddBoxItemList(items.Key, items.Value);
				}
			}

			foreach (var unlockedShopItemId in data.akindoshop.unlocked_shop_item_list)
			{
				PlayerController.AddShopLineItemList(itemParam.Param[unlockedShopItemId].ObjectName);
			}

			foreach (var newShopItemId in data.akindoshop.new_shop_item_list)
			{
				PlayerController.AddNewShopItemList(itemParam.Param[newShopItemId].ObjectName);
			}
		}
		#endregion akindoshop
		#region user
		PlayerController.SetUserId(data.user.id);
		PlayerController.SetLevel(data.user.lv);
		PlayerController.SetItemCount(data.user.itemcount);
		PlayerController.SetMoney(data.user.money);
		PlayerController.SetDummyMoney(data.user.money, false);
		PlayerController.SetAllGetMoney(data.user.all_get_money);
		PlayerController.SetAllUseMoney(data.user.all_use_money);
		PlayerController.SetExperience(data.user.exp);
		PlayerController.SetDummyExperience(data.user.exp);
		PlayerController.SetNextLevelExperience(data.user.next_exp);
		PlayerController.SetAllCatCount(data.user.all_cat);
		// delta_time and the other time fields are stored as strings, so long.Parse throws if they
		// are empty or malformed.
		GameController.sInstance.m_DeltaTime = long.Parse(data.user.delta_time);
		GameController.SetStarRockTime(long.Parse(data.user.starrock_create_time));
		#endregion user
		#region map
		// A non-empty grid means the old format, which is copied cell by cell. Otherwise grid2 is
		// applied: a positive stored id marks the cell extended, and the absolute value is the
		// grid index.
		if (data.map.grid != null && data.map.grid.Length > 0)
		{
			// 旧マップセーブデータ
			for (int i = 0; i < data.map.grid.Length; i++)
			{
				MapController.m_MapGrid[i] = data.map.grid[i];
			}
		}
		else
		{
			var mapGridsSaveData = data.map.grid2;

			// 新マップセーブデータ
			for (int i = 0; i < mapGridsSaveData.mapIdAndExtended.Count; i++)
			{
				var mapIdAndExtended = mapGridsSaveData.mapIdAndExtended[i];
				var extended = mapIdAndExtended > 0;
				var mapId = Mathf.Abs(mapIdAndExtended);
				var objectType = mapGridsSaveData.type[i];
				var map = MapController.m_MapGrid[mapId];
				map.m_ObjectType = objectType;
				map.m_IsExtended = extended;
			}

			// 拡張マス未設定の場合
			var mapGridIndex = 0;
			var mapIdAndExtendedIndex = 0;
			for (; mapGridIndex < MapController.m_MapGrid.Length; mapGridIndex++)
			{
				if (mapIdAndExtendedIndex < mapGridsSaveData.mapIdAndExtended.Count &&
				    Mathf.Abs(mapGridsSaveData.mapIdAndExtended[mapIdAndExtendedIndex]) == mapGridIndex)
				{
					mapIdAndExtendedIndex++;
				}
				else
				{
					MapController.m_MapGrid[mapGridIndex].m_IsExtended = true;
				}
			}
		}

		// A missing or broken object_turn list falls back to an empty set, so no object is shown
		// turned.
		try
		{
			var turnObjectMapIdList = new HashSet<int>();
			for (int id = 0; id < data.obj.object_turn.Count; id++)
			{
				turnObjectMapIdList.Add(data.obj.object_turn[id]);
			}
			PlayerController.SetTurnObjectMapId(turnObjectMapIdList);
		}
		catch (System.Exception e)
		{
			PlayerController.SetTurnObjectMapId(new HashSet<int>());
			Debug.LogError(e);
		}
			
		ExtendFieldManager.m_ExtendedFieldIds = data.map.extend_area;
		MapController.SetExtendView();
		for (var i = 0; i < data.map.extend_time.Count; i++)
		{
			MapController.sInstance.m_KanbanList[i].SetExtendStartTime(long.Parse(data.map.extend_time[i]));
		}
		MapController.sInstance.m_BrokenBridge.SetExtendStartTime(long.Parse(data.map.extend_bridge_time));
		#endregion map
		// 強制拡張
		ForceDispositionManager.Init(data.quitForceDisposition);
		// MapSet runs after the grid, extension and forced-disposition state are restored, and
		// before the later sections that look up their objects under the game boxes.
		GameController.sInstance.MapSet();

		#region ordershop
		// yet_count_item is read here although CreateSaveDataModel writes only yet_count_item2.
		ShopLevelController.Initialize(data.ordershop.max_shop_lv, data.ordershop.opened, data.ordershop.shop_exp, data.ordershop.yet_count_item, data.ordershop.yet_count_item2);
		PlayerController.SetSpecialOrderVisitDate(long.Parse(data.ordershop.special_order_visit_date));
		foreach (var visitor in data.ordershop.visitor_data)
		{
			ShopLineManager.sInstance.SetVisitor(new Vector3(visitor.x, visitor.y, visitor.z), visitor.OrderId, true, new OrderShopCatManager.CatLooks(visitor.CatColor, visitor.OptionList, visitor.FlowerColor), visitor.SpecialItems);
		}
		// After the visitors: a restored visitor is no arrival, and SetVisitor drops the earliest timer.
		ShopLineManager.sInstance.m_WaitTimeList = data.ordershop.wait_time_list.ConvertAll(i => long.Parse(i));
		#endregion ordershop

		#region field
		foreach (Transform child in GameController.sInstance.m_FieldBox.transform)
		{
			var objManager = child.GetComponent<ObjectManager>();
			var fieldManager = child.GetComponent<FieldManager>();
			if (objManager != null && fieldManager != null)
			{
				// The field's position in the saved lists becomes m_FieldId. A time of 0 or an
				// item of -1 leaves the field unplanted, and a parse or index error clears it.
				for (int i = 0; i < data.field.map_id.Count; i++)
				{
					if (objManager.m_MapId == data.field.map_id[i])
					{
						fieldManager.m_FieldId = i;
						try
						{
							if (long.Parse(data.field.time[i]) != 0 && data.field.item[i] != -1)
							{
								fieldManager.m_PlantTime = long.Parse(data.field.time[i]);
								var property = itemParam.Param[data.field.item[i]];
								fieldManager.m_GrowItem = property.ObjectName;
							}
						}
						catch (System.Exception)
						{
							fieldManager.m_PlantTime = 0;
							fieldManager.m_GrowItem = ItemList.NONE;
						}
					}
				}
			}
		}
		FieldManager.ReloadFieldList();
		#endregion field

		#region animal
		HashSet<GameObject> resumeList = new HashSet<GameObject>();
		Transform boxTra = null;
		Transform animalBoxTra = null;
		foreach (string animalTime in data.animal.time)
		{
			var splitdate = animalTime.Split(',');
			switch (int.Parse(splitdate[0]))
			{
				case 0:
					boxTra = GameController.sInstance.m_ChickenCoopBox.transform;
					break;
				case 1:
					boxTra = GameController.sInstance.m_ApiaryBox.transform;
					break;
				case 2:
					boxTra = GameController.sInstance.m_CowPastureBox.transform;
					break;
				case 3:
					boxTra = GameController.sInstance.m_PigPenBox.transform;
					break;
				default:
					break;
			}
			foreach (Transform child in boxTra)
			{
				DomesticAnimalManager dpManager = child.GetComponent<DomesticAnimalManager>();
				bool resumeFlag = false;
				if (dpManager != null && dpManager.m_DomesticAnimalProperId == int.Parse(splitdate[1]))
				{
					animalBoxTra = dpManager.m_AnimalsObject.transform;
					AnimalManager aManager = null;

					foreach (Transform animal_child in animalBoxTra)
					{
						aManager = animal_child.GetComponent<AnimalManager>();
						if (aManager != null && aManager.m_ProperId == int.Parse(splitdate[2]))
						{
							if (int.Parse(splitdate[3]) == 1)
							{
								aManager.gameObject.SetActive(true);
								aManager.m_CareTime = long.Parse(splitdate[4]);
								// An active animal whose care time has run less than GrowTime is
								// queued, and each pen is resumed once after all records are read.
								if (GameController.GetDiffTime(aManager.m_CareTime) < aManager.GrowTime)
								{
									resumeList.Add(dpManager.gameObject);
								}
							}
							else
							{
								aManager.gameObject.SetActive(false);
								aManager.m_CareTime = long.Parse(splitdate[4]);
							}
						}
					}
				}
			}
		}
		foreach (GameObject obj in resumeList)
		{
			CatController.ResumeAnimal(obj);
		}
		#endregion animal

		#region facility
		ProcessingFacilityManager PFManager = null;
		string madeName = string.Empty;
		HashSet<string> setList = new HashSet<string>();
		// Facility ids 1 to 10 map to child object names. Only the first record per name is
		// applied, and an unknown id reuses the previous name.
		foreach (string time in data.facility.time)
		{
			var splitdate = time.Split(',');
			switch (int.Parse(splitdate[0]))
			{
				case 1:
					madeName = "BAKERY";
					break;
				case 2:
					madeName = "DAIRY";
					break;
				case 3:
					madeName = "FRYER";
					break;
				case 4:
					madeName = "SMOKING";
					break;
				case 5:
					madeName = "GRILL";
					break;
				case 6:
					madeName = "BLENDER";
					break;
				case 7:
					madeName = "POT";
					break;
				case 8:
					madeName = "ICECREAMMAKER";
					break;
				case 9:
					madeName = "KITCHEN";
					break;
				case 10:
					madeName = "CAKEOVEN";
					break;
				default:
					break;
			}
			if (setList.Contains(madeName))continue;
			setList.Add(madeName);
			PFManager = GameController.sInstance.m_FacilityBox.transform.FindChild(madeName).GetComponent<ProcessingFacilityManager>();
			if (PFManager != null)
			{
				try
				{
					if (int.Parse(splitdate[1]) == 0)
					{
						PFManager.m_CookingStartTime = long.Parse(splitdate[3]);
						PFManager.SetBuildingCompletionFlag(bool.Parse(splitdate[2]));

						foreach (string item in data.facility.item)
						{
							var splititemdate = item.Split(',');
							if (int.Parse(splititemdate[0]) == PFManager.m_ProcessingFacilityId)
							{
								ItemListParam.InnerClass property = itemParam.Param[int.Parse(splititemdate[2])];
								PFManager.AddWaitItemList(int.Parse(splititemdate[1]), property.ObjectName);
							}
						}

						foreach (string item in data.facility.completion_item)
						{
							var splititemdate = item.Split(',');
							if (int.Parse(splititemdate[0]) == PFManager.m_ProcessingFacilityId)
							{
								// The completion record has one item after the facility id, so
								// this loop runs once.
								for (int i = 0; i < splititemdate.Length - 1; i++)
								{
									ItemListParam.InnerClass property = itemParam.Param[int.Parse(splititemdate[1 + i])];
									PFManager.SetCompletionItem(property.ObjectName);
								}
							}
						}

					}
					else
					{
						PFManager.m_BuildingStartTime = long.Parse(splitdate[3]);
					}
				}
				catch (System.Exception)
				{
					PFManager.m_CookingStartTime = 0;
					PFManager.SetBuildingCompletionFlag(true);
				}
				PFManager.StartSet();
			}
		}

		PlayerController.SetFacilityCount(data.facility.frame_count);
		#endregion facility

		#region tree
		try
		{
			// Dictionary.Add throws on a duplicate map id or a child without a TreeManager. The
			// outer catch then skips every tree.
			Dictionary<int, TreeManager> remainingTreeList = new Dictionary<int, TreeManager>();
			foreach (Transform child in GameController.sInstance.m_ValuableTreeBox.transform)
			{
				TreeManager subMana = child.GetComponent<TreeManager>();
				remainingTreeList.Add(subMana.m_ThisObjectManager.m_MapId, subMana);
			}
			foreach (string time in data.tree.tree_time)
			{
				TreeManager treeManager = null;
				try
				{
					var splitdate = time.Split(',');
					var id = int.Parse(splitdate[0]);
					if (!remainingTreeList.TryGetValue(id, out treeManager))
						continue;
					treeManager.m_HarvestCount = int.Parse(splitdate[1]);
					treeManager.m_PlantTime = long.Parse(splitdate[2]);
					treeManager.m_RemainingFruits = new int[8];
					// Fruits are restored only when all 8 values are present (at least 11 fields).
					// Otherwise the tree keeps an empty fruit array.
					if (splitdate.Length >= 3 + treeManager.m_RemainingFruits.Length)
					{
						for (int i = 0; i < treeManager.m_RemainingFruits.Length; i++ )
						{
							treeManager.m_RemainingFruits[i] = int.Parse(splitdate[3+i]);
						}
					}
				}
				catch (System.Exception e)
				{
					if (treeManager != null)
					{
						treeManager.m_HarvestCount = 0;
						treeManager.m_PlantTime = GameController.GetNowTime();
						treeManager.m_RemainingFruits = new int[8];
					}
					Debug.LogError(e);
				}
			}
		}
		catch (System.Exception e)
		{
			Debug.LogError(e);
		}

		try
		{
			TreeManager.ReloadTreeList(); 
		}
		catch (System.Exception e)
		{
			Debug.LogError(e);
		}
		#endregion tree

		#region starrock
		GameController.sInstance.m_RockStarUniqueId = data.rockstar.rock_star_unique_id;
		foreach (Transform child in GameController.sInstance.m_StarRockBox.transform)
		{
			var rm = child.GetComponent<RockManager>();
			var obj = child.GetComponent<ObjectManager>();
			if (rm != null && obj != null && rm.m_RockType == RockManager.RockType.STAR)
			{
				// If several entries share a map id, the last one wins. SettingRockStar runs even
				// when no entry matched.
				var list = data.rockstar.rock_star_list.Where(c => c.mapId == obj.m_MapId);
				foreach (var i in list)
				{
					rm.m_RockStarId = i.id;
					rm.m_IsBroken = i.isBroken;
					rm.m_IsNetworkPresent = i.isPresent;
					rm.m_RockStarItem = (ItemList)System.Enum.ToObject(typeof(ItemList), i.itemId);
					rm.m_RockStarItemCount = i.itemCount;
				}
				rm.SettingRockStar();
			}
		}
		#endregion rockstar

		#region present
		foreach (var id in data.present.presentIds) {
			PlayerController.AddPresentId(id);
		}
		#endregion present

        // チュートリアル
        try {
            TutorialSaveManager.SetSaveData(data.tutorial);
        } catch(System.Exception e) {
            Debug.LogError(e);
        }

		Debug.Log("LoadFinish!!!");
		// Set only when every section above finished without an uncaught exception.
		LoadFinishFlag = true;
	}

	//Create Reset Default SaveData
	public static void Default()
	{
		SaveDataModel saveData = new SaveDataModel();
		UserModel user = new UserModel();
		MapModel map = new MapModel();
		OrderShopModel ordershop = new OrderShopModel();
		AkindoShopModel akindoshop = new AkindoShopModel();
		FieldModel field = new FieldModel();
		AnimalModel animal = new AnimalModel();
		FacilityModel facility = new FacilityModel();
		TreeModel tree = new TreeModel();
		ObjectModel obj = new ObjectModel();
		RockStarModel rockStar = new RockStarModel();
		PresentModel present = new PresentModel();
		Debug.Log ("WebRequest.sInstance.m_UserId:" + WebRequest.sInstance.m_UserId);
		#region user
		user.id = WebRequest.sInstance.m_UserId;
		user.lv = 1;
		user.money = 500;
		user.name = string.Empty;
		user.exp = 0;
		user.next_exp = 0;
		user.all_cat = 3;
		for (int i = 0; i < user.itemcount.Length; i++)
		{
			user.itemcount[i] = 0;
		}
		user.delta_time = "0";
		user.starrock_create_time = "0";
		#endregion user
		#region map
		MapController.SetArea0();
		for (int i = 0; i < MapController.m_MapGrid.Length; i++)
		{
			// Type 0 cells become -1, so CreateGridSaveData drops them and Load marks them
			// extended.
			if (MapController.m_MapGrid[i].m_ObjectType == 0)
			{
				MapController.m_MapGrid[i].m_ObjectType = -1;
			}
		}
		map.grid = new MapGridController[] { };
		map.grid2 = CreateGridSaveData();
		map.extend_area = new List<int>();
		map.extend_time = new List<string>();
		#endregion map
		#region ordershop
		ordershop.max_shop_lv = -1;
		ordershop.special_order_visit_date = "-1";
		ordershop.wait_time_list = new List<string>();
		ordershop.visitor_data = new List<OrderShopModel.VisitorData>();
		#endregion ordershop
		#region akindoshop
		akindoshop.box_item_list = null;
		// An empty dictionary, so Load finds no box items in any format.
		akindoshop.box_item_list2 = new Dictionary<int, int>();
		akindoshop.unlocked_shop_item_list = new List<int>();
		akindoshop.new_shop_item_list = new List<int>();
		#endregion akindoshop
		#region field
		field.map_id = new List<int>();
		field.time = new List<string>();
		field.item = new List<int>();
		#endregion field
		#region animal
		animal.time = new List<string>();
		#endregion animal
		#region facility
		facility.time = new List<string>();
		facility.item = new List<string>();
		for (int i = 0; i < facility.frame_count.Length; i++)
		{
			facility.frame_count[i] = 3;
		}
		#endregion facility
		#region tree
		tree.tree_time = new List<string>();
		#endregion tree
		#region map
		obj.object_turn = new List<int>();
		#endregion map
		#region starrock
		rockStar.rock_star_unique_id = 1;
		rockStar.rock_star_list = new List<RockStarModel.RockStarData>();
		#endregion rockstar
		#region present
		present.presentIds = new List<int>();
		#endregion present

		#region savedata
		saveData.user = user;
		saveData.map = map;
		saveData.ordershop = ordershop;
		saveData.akindoshop = akindoshop;
		saveData.field = field;
		saveData.animal = animal;
		saveData.facility = facility;
		saveData.tree = tree;
		saveData.obj = obj;
		saveData.rockstar = rockStar;
		saveData.present = present;
		#endregion savedata

		write(saveData);
	}

}
