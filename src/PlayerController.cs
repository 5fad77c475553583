/*
 * Holds the player's progress in one static instance and exposes static methods that read and
 * change it: level, experience, money, m_Ruby, cat counts, per-item counts, box contents and the
 * shop unlock sets. Awake stores the instance, so every static accessor depends on Awake having
 * run. Real values (m_Level, m_Experience, m_Money) are kept apart from "dummy" values that drive
 * what the UI shows, and each side has its own add/set methods. Gaining real experience can
 * cascade: AddExperience calls AddLevel, which calls AddLevelItemSet to grant the level's items,
 * shop unlocks and coins from the level table, and then the leftover experience is re-added.
 */
using UnityEngine;
using System.Collections.Generic;

public class PlayerController : MonoBehaviour
{
    /// <summary>
    /// Move mode is available from this level upward, or at any level when Property.SkipTutorial is
    /// set; see IsMoveModeActived.
    /// </summary>
    public const int UNLOCK_MOVE_MODE_LEVEL = 9;

    /// <summary>
    /// Assigned in Awake and dereferenced by every static method, so none of them may run before
    /// this component has awakened.
    /// </summary>
    public static PlayerController sInstance;

    //育成の演出とか、アイテムの演出とか使いそうな情報
    public ItemListParam m_ItemList;
    /// <summary>
    /// Indexed by level in GetNextLevelExperience and GetDummyNextLevelExperience; AddLevelItemSet
    /// reads GameController's level table instead.
    /// </summary>
    public LevelController m_LvController;

    public int m_UserId;
    /// <summary>
    /// Real level, changed by AddLevel and SetLevel; unlock rewards and IsMoveModeActived go by
    /// this value.
    /// </summary>
    public int m_Level;
    //ボックスが100以上のやつだから、【0～99を取り出すとき】【カウント済み】【Upのポップが出ない】
    public int m_DummyLevel;	//一部（ショップになるまで）この数値でLvを参照しているので気をつける
    /// <summary>
    /// Real balance; AddMoney keeps it from going negative, and neither AddMoney nor SetMoney
    /// changes m_DummyMoney.
    /// </summary>
    public int m_Money;
    public int m_DummyMoney;	//見た目のお金。実際はm_Money以上にない時は加算される
    /// <summary>
    /// Running total updated by AddMoney: negative amounts add their absolute value here, and a
    /// zero amount also takes this branch and adds nothing.
    /// </summary>
    public int m_AllUseMoney;	//通貨を使ったってよりもらえたって情報が見れるようになったらついでに付ける。
    /// <summary>
    /// Running total of positive AddMoney amounts.
    /// </summary>
    public int m_AllGetMoney;
    public int m_AllCatCount;
    public int m_WorkingCatCount;
    /// <summary>
    /// No method here writes it; GetFreeCatCount works out total minus working instead.
    /// </summary>
    public int m_FreeCatCount;	//フリー猫数はフィールド上に実際いる猫のことをいう。なのでセーブには入れない。
    public int m_Ruby;
    public int m_Experience;
    public int m_DummyExperience;
    /// <summary>
    /// Written by SetNextLevelExperience, but the next-level getters look up the level table rather
    /// than reading this field.
    /// </summary>
    public int m_NextLevelExperience;
    public int m_MaxBarnCount;	//農家レベルで取得した倉庫の容量。
    public int m_MaxSiloCount;	//農家レベルで取得したサイロの容量。
    /// <summary>
    /// Set to true by AddDummyLevel whether or not the level-up dialog could be opened.
    /// </summary>
    public bool m_LvUpFlag;		//DummyレベルがRealレベルより1以上大きい場合に、ポップ表示を切る時ように使う。
    public bool m_LoodFinishingFlag;
    /// <summary>
    /// Has no initializer here, so it has to be assigned before AddPresentId, RemovePresentId or
    /// GetPresentIds are used.
    /// </summary>
    public List<int> m_AcceptedPresentIds;

    //屋外施設の増築数
    public int[] m_FacilityCount = new int[ 11 ];

    /// <summary>
    /// Stored and returned unchanged by the getter and setter; this class never reads the value.
    /// </summary>
    public long m_SpecialOrderVisitDate;    // スペシャルオーダー最終訪問日

    /// <summary>
    /// ボックスのアイテムリスト。【ItemList】【数】
    /// </summary>
    public System.Collections.Generic.Dictionary<ItemList, int> m_BoxItemList2 = new Dictionary<ItemList, int>();

    /// <summary>おもちゃ箱で解放されたアイテムのリスト。【enum値】</summary>
    public System.Collections.Generic.HashSet<ItemList> m_UnlockedShopItemList = new HashSet<ItemList>();

    /// <summary>新着アイテムを含むリスト。【enum値】【数】。</summary>
    public System.Collections.Generic.HashSet<ItemList> m_NewShopItemList = new HashSet<ItemList>();

    /// <summary>
    /// レベル区切りで回転された物置物の マッ\プIDのリスト。後、猫の初期配置も保存され入り交じるのでやめてほしさはある。
    /// </summary>
    public System.Collections.Generic.HashSet<int> m_TurnObjectMapId = new HashSet<int>();

    /// <summary>
    /// アイテムのリスト数
    /// </summary>
    public int[] m_ItemCount;

    /// <summary>
    /// Updated only when SetUserId accepts a new id.
    /// </summary>
    public TextMeshHelper m_UserIdText;
    public TextMeshHelper m_MoneyText;



    void Awake()
    {
        sInstance = this;

        // One slot per row of the item table, so an ItemList value cast to int indexes its count;
        // m_ItemList must already be assigned when Awake runs.
        m_ItemCount = new int[m_ItemList.Param.Length];
    }

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
    }

	public static bool LoodFinishing ()
	{
		return sInstance.m_LoodFinishingFlag;
	}

    public static void SetUserId(int id)
    {
        // An id is taken only while the stored id is 0 or negative; once one is set, later calls
        // leave it and the label unchanged.
        if (sInstance.m_UserId <= 0)
        {
            sInstance.m_UserId = id;
            sInstance.m_UserIdText.SetText("UserId:" + id);
        }
    }

    public static int GetUserId()
    {
        return sInstance.m_UserId;
    }

    /// <summary>
    /// Order matters: experience is reset to 0 before the rewards are granted, and AddExperience
    /// adds the surplus back only after this returns. From level 10 upward every level-up calls
    /// SeasenDecoAdd again, and repeats are harmless because the line-up is a HashSet.
    /// </summary>
    public static void AddLevel()
    {
        sInstance.m_Level++;
        Native.TrackPageView("/Level/" + sInstance.m_Level);
        SetExperience(0);
        AddLevelItemSet();
        if (sInstance.m_Level >= 10)
        {
            sInstance.SeasenDecoAdd();
        }
        {
            // The log entry is wrapped in brackets so the server receives a one-element JSON
            // array.
            WebRequest.sInstance.sendLogData("[" + LogController.GenerateLogDataJson(1, 0, GetLevel()) + "]");
        }
    }

    /// <summary>
    /// Display-side level-up. The dialog and jingle play only when no touch is in progress, touch
    /// is enabled and no panel is open; otherwise only m_LvUpFlag records it. The UI level is
    /// refreshed in every case.
    /// </summary>
    public static void AddDummyLevel()
    {
        sInstance.m_DummyLevel++;
        SetDummyExperience(0);
		sInstance.m_LvUpFlag = true;
        //減らし忘れ注意
        if(!TouchController.GetTouchingFlag()
			&& TouchController.m_TouchableFlag
			&& PanelManager.m_CurrentPanel == null)
        {
            UIController.OpenDialog("DialogLevelUp");

            EL_Singleton<SoundManager>.GetInstance().Play(SoundManager.JINGLE.LevelUp);
        }
        UIController.SetLevel();
    }

    public static int GetDummyLevel()
    {
        return sInstance.m_DummyLevel;
    }


    public static int GetLevel()
    {
        return sInstance.m_Level;
    }


    /// <summary>
    /// Copies the real level onto the display level without refreshing the UI.
    /// </summary>
    public static void SyncDummyLevel()
    {
        sInstance.m_DummyLevel = sInstance.m_Level;
    }


    /// <summary>
    /// Sets both levels together, for example when loading, and refreshes the level display.
    /// </summary>
    public static void SetLevel(int lv)
    {
        sInstance.m_Level = lv;
        sInstance.m_DummyLevel = lv;
        UIController.SetLevel();
    }




    /// <summary>
    /// Returns false and changes nothing when the result would go below zero, e.g. a balance of 100
    /// with addMoney -150 gives -50, so the call is rejected. A negative amount schedules an
    /// autosave before this check, so even a rejected spend triggers it. The on-screen money is not
    /// refreshed here.
    /// </summary>
    public static bool AddMoney(int addMoney, bool sound = false)
    {
        if (addMoney < 0)
        {
            AutoSave.SaveWhenNextFrame();
        }
        if (sInstance.m_Money + addMoney >= 0)
        {
            sInstance.m_Money += addMoney;

            if (addMoney > 0)
            {
                sInstance.m_AllGetMoney += addMoney;
            }
            else
            {
                int absAddMoney = Mathf.Abs(addMoney);
                sInstance.m_AllUseMoney += absAddMoney;
            }
            return true;
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// Changes only the displayed amount and refreshes the money UI, with the sound flag passed
    /// through; the real balance is untouched.
    /// </summary>
    public static void AddDummyMoney(int addMoney, bool sound = true)
    {
        sInstance.m_DummyMoney += addMoney;
        UIController.SetMoney(sound);
    }

    /// <summary>
    /// リアル
    /// </summary>
    public static int GetMoney()
    {
        return sInstance.m_Money;
    }


    /// <summary>
    /// 表示中
    /// </summary>
    public static int GetDummyMoney()
    {
        return sInstance.m_DummyMoney;
    }


    /// <summary>
    /// リアルのお金をセット
    /// </summary>
    public static void SetMoney(int money)
    {
        // Overwrites the real balance with no range check and leaves the running totals unchanged.
        sInstance.m_Money = money;
        UIController.SetMoney(false);
    }


    public static void SetDummyMoney(int money, bool sound = true)
    {
        sInstance.m_DummyMoney = money;
        UIController.SetMoney(sound);
    }


    public static int GetAllUseMoney()
    {
        return sInstance.m_AllUseMoney;
    }


    public static void SetAllUseMoney(int count)
    {
        sInstance.m_AllUseMoney = count;
    }

    public static int GetAllGetMoney()
    {
        return sInstance.m_AllGetMoney;
    }

    public static void SetAllGetMoney(int count)
    {
        sInstance.m_AllGetMoney = count;
    }



    // 総猫数を増やす
    public static void AddAllCatCount(int addAllCatCount)
    {
        // Both cat counters refresh the cat display after every change; they are not
        // range-checked.
        sInstance.m_AllCatCount += addAllCatCount;
        UIController.SetCatCount();
    }

    // 作業猫を増やす
    public static void AddWorkingCatCount(int addWorkingCatCount)
    {
        sInstance.m_WorkingCatCount += addWorkingCatCount;
        UIController.SetCatCount();
    }


    // 総猫数を取得
    public static int GetAllCatCount()
    {
        return sInstance.m_AllCatCount;
    }

    // 総猫数をセット
    public static void SetAllCatCount(int count)
    {
        sInstance.m_AllCatCount = count;
        UIController.SetCatCount();
    }

    // 作業猫数を取得
    public static int GetWarkingCatCount()
    {
        return sInstance.m_WorkingCatCount;
    }

    //------------------------------
    /// <summary>
    /// 待機中の猫数を取得
    /// </summary>
    /// <returns>待機中の猫の数</returns>
    public static int GetFreeCatCount()
    {
        // Derived on every call rather than read from m_FreeCatCount, e.g. 8 cats in total with 3
        // working gives 5.
        return GetAllCatCount() - GetWarkingCatCount();
    }

    public static bool UpdateRuby( int count, bool sound = true )
    {
		// Sets an absolute value rather than adding. A negative count is rejected and returns
		// false, but the display is refreshed either way.
		if( count >= 0 )
		{
			sInstance.m_Ruby = count;
			UIController.SetRuby(sound);
			return true;
		}
		UIController.SetRuby(sound);
        return false;
    }


    public static int GetRuby()
    {
        return sInstance.m_Ruby;
    }




    /// <summary>
    /// Recursive level-up. Example: threshold 100, experience 80, add 50 gives 130, so the surplus
    /// is 30. AddLevel moves up a level and resets experience to 0, and the recursive call adds 30
    /// and checks it against the new level's threshold. One call can therefore cross several
    /// levels.
    /// </summary>
    public static void AddExperience(int addExperience)
    {
        sInstance.m_Experience += addExperience;

        if (GetExperience() >= GetNextLevelExperience())
        {
            int surplus = (GetExperience() - GetNextLevelExperience());
            AddLevel();
            AddExperience(surplus);
        }

    }

    /// <summary>
    /// Same cascade on the display side. The experience UI refresh and sound run at every recursion
    /// depth, so a call that crosses one level plays the sound twice.
    /// </summary>
    public static void AddDummyExperience(int addExperience)
    {
        sInstance.m_DummyExperience += addExperience;
        if (GetDummyExperience() >= GetDummyNextLevelExperience())
        {
            int surplus = (GetDummyExperience() - GetDummyNextLevelExperience());
            AddDummyLevel();
            AddDummyExperience(surplus);
        }

        UIController.SetExperience();

        EL_Singleton<SoundManager>.GetInstance().Play(SoundManager.SE.ExperienceEnter);
    }


    //リアル
    public static int GetExperience()
    {
        return sInstance.m_Experience;
    }

    //表示上
    public static int GetDummyExperience()
    {
        return sInstance.m_DummyExperience;
    }


    //リアル
    public static void SetExperience(int exp)
    {
        // Does not refresh the UI, unlike SetDummyExperience.
        sInstance.m_Experience = exp;
    }

    //表示上
    public static void SetDummyExperience(int exp)
    {
        sInstance.m_DummyExperience = exp;
        //do unity event				
        UIController.SetExperience();
    }

    public static int GetNextLevelExperience()
    {
        //レベル
        return sInstance.m_LvController.Param[GetLevel()].Experience;
    }

    public static int GetDummyNextLevelExperience()
    {
        //レベル
        return sInstance.m_LvController.Param[GetDummyLevel()].Experience;
    }

    public static void SetNextLevelExperience(int exp)
    {
        sInstance.m_NextLevelExperience = exp;
        //do unity event
        UIController.SetExperience();

    }

    //効果アイテムに使用しているので、変更する時は注意する事
    // アイテムを増やす
    public static bool AddItemCount(ItemList addItemKind, int addItemCount)
    {
        {
            // アイテム数を増やす
            sInstance.m_ItemCount[(int)addItemKind] += addItemCount;
            // The count above is added without the range check that GetItemCount does. The shutter
            // refresh runs only when its manager exists, and the method always returns true.
            if (ShutterNormalManager.sInstance != null)
                ShutterNormalManager.sInstance.SetInnerShutter(null);

            // The tutorial is told the kind and the amount of every item gained.
            TutorialController.OnGetItem(addItemKind, addItemCount);

            return true;
        }
    }




    // アイテム数を取得
    public static int GetItemCount(ItemList ItemKind)
    {
        int itemKindIndex = (int)ItemKind;
        // An enum value outside the count array reads as 0 instead of throwing.
        if (itemKindIndex < 0 || sInstance.m_ItemCount.Length <= itemKindIndex)
            return 0;
        return sInstance.m_ItemCount[itemKindIndex];
    }






    public static void SetItemCount(int[] itemlist)
    {
        // Copies only the overlapping prefix: a longer saved array is cut short, and a shorter one
        // leaves the remaining slots at their current values, e.g. 3 saved values into 5 slots
        // leaves slots 3 and 4 as they were.
        System.Array.Copy(itemlist, sInstance.m_ItemCount, Mathf.Min(itemlist.Length, sInstance.m_ItemCount.Length));
    }


    public static void AddMaxBarnCount(int addCount)
    {
        // Capacity is only ever increased here; there is no setter.
        sInstance.m_MaxBarnCount += addCount;
    }


    public static int GetMaxBarnCount()
    {
        return sInstance.m_MaxBarnCount;
    }

    public static void AddMaxSiloCount(int addCount)
    {
        // Adds to the silo capacity; the check on UIController.sInstance has an empty body, so
        // nothing else happens.
        sInstance.m_MaxSiloCount += addCount;
        if (UIController.sInstance != null)
        {
        }
    }


    public static int GetMaxSiloCount()
    {
        return sInstance.m_MaxSiloCount;
    }


    public static void SetLvUpFlag(bool flag)
    {
        sInstance.m_LvUpFlag = flag;
    }

    public static bool GetLvUpFlag()
    {
        return sInstance.m_LvUpFlag;
    }



    public static int GetFacilityCount(int facilityId)
    {
        // facilityId indexes the array directly, so a value outside it throws.
        return sInstance.m_FacilityCount[facilityId];
    }


    public static void SetFacilityCount(int[] list)
    {
        // Stores the caller's array itself, so later changes through either reference are shared.
        sInstance.m_FacilityCount = list;
    }


    public static void AddFacilityCount(int facilityId)
    {
        sInstance.m_FacilityCount[facilityId]++;
    }

    public static long GetSpecialOrderVisitDate()
    {
        return sInstance.m_SpecialOrderVisitDate;
    }

    public static void SetSpecialOrderVisitDate( long date )
    {
        sInstance.m_SpecialOrderVisitDate = date;
    }




    /// <summary>
    /// Adds n to an existing count, or creates the entry with n, e.g. calling it twice with the
    /// default gives 2.
    /// </summary>
    public static void AddBoxItemList(ItemList item, int n = 1)
    {
        Dictionary<ItemList, int> dict = sInstance.m_BoxItemList2;

        int count;
        if (dict.TryGetValue(item, out count))
        {
            dict[item] = count + n;
        }
        else
        {
            dict.Add(item, n);
        }
    }

    /// <summary>
    /// Removes one unit at a time and deletes the key when the count reaches 0, so InBox stays
    /// accurate; an item that is not in the box is ignored.
    /// </summary>
    public static void RemoveBoxItemList(ItemList item)
    {
        Dictionary<ItemList, int> dict = sInstance.m_BoxItemList2;

        int count;
        if (dict.TryGetValue(item, out count))
        {
            --count;
            if (count <= 0)
            {
                dict.Remove(item);
            }
            else
            {
                dict[item] = count;
            }
        }
    }

    public static bool InBox(ItemList item)
    {
        return sInstance.m_BoxItemList2.ContainsKey(item);
    }

    public static int GetCountInBox(ItemList item)
    {
        int count;
        if (sInstance.m_BoxItemList2.TryGetValue(item, out count))
        {
            return count;
        }
        return 0;
    }

    /// <summary>
    /// Returns the live dictionary, so callers' edits change the player's box directly.
    /// </summary>
    public static Dictionary<ItemList, int> GetBox()
    {
        return sInstance.m_BoxItemList2;
    }

    /// <summary>
    /// Replaces the set reference, for example from loaded data.
    /// </summary>
    public static void SetNewShopItemList(HashSet<ItemList> list)
    {
        sInstance.m_NewShopItemList = list;
    }

    public static HashSet<ItemList> GetNewShopItemList()
    {
        return sInstance.m_NewShopItemList;
    }

    public static void AddNewShopItemList(ItemList item)
    {
        sInstance.m_NewShopItemList.Add(item);
    }

    public static void RemoveNewShopItemList(ItemList item)
    {
        if (sInstance.m_NewShopItemList.Contains(item))
        {
            sInstance.m_NewShopItemList.Remove(item);
        }
    }

    public static bool CheckNewShopItemList(ItemList item)
    {
        return sInstance.m_NewShopItemList.Contains(item);
    }




    /// <summary>
    /// The unlocked line-up is what CheckShopLineItem consults; being in it does not by itself give
    /// a "new" mark.
    /// </summary>
    public static void AddShopLineItemList(ItemList item)
    {
        sInstance.m_UnlockedShopItemList.Add(item);
    }


    public static void RemoveShopLineItemList(ItemList item)
    {
        if (sInstance.m_UnlockedShopItemList.Contains(item))
        {
            sInstance.m_UnlockedShopItemList.Remove(item);
        }
    }

    public static HashSet<ItemList> GetUnlockedShopLineItemList()
    {
        return sInstance.m_UnlockedShopItemList;
    }

    public static void SetUnlockedShopLineItemList(HashSet<ItemList> list)
    {
        sInstance.m_UnlockedShopItemList = list;
    }

    public static bool CheckShopLineItem(ItemList item)
    {
        return sInstance.m_UnlockedShopItemList.Contains(item);
    }




    public static HashSet<int> GetTurnObjectMapId()
    {
        return sInstance.m_TurnObjectMapId;
    }

    public static void SetTurnObjectMapId(HashSet<int> turnMapId)
    {
        sInstance.m_TurnObjectMapId = turnMapId;
    }


    public static bool IsMoveModeActived()
    {
        // True from UNLOCK_MOVE_MODE_LEVEL upward, or at any level when the tutorial is skipped.
        return Property.SkipTutorial ||
                PlayerController.GetLevel() >= PlayerController.UNLOCK_MOVE_MODE_LEVEL;
    }

    /// <summary>
    /// Processes the six unlock slots of the row for the level just reached. For each slot a
    /// positive non-coin count goes to the item counts. A non-NONE item whose shop type is neither
    /// NONE nor ITEM is marked new, added to the line-up and has its color variants unlocked. A
    /// COIN slot sets the coin reward, which is assigned rather than summed, so if several slots
    /// hold COIN the last one wins.
    /// </summary>
    public static void AddLevelItemSet()
    {
        int level = GetLevel();
        int newMoney = 0;
        // Reads GameController's level and item tables, not this instance's m_LvController and
        // m_ItemList.
        LevelController levelController = GameController.sInstance.m_LevelController;
        ItemListParam itemList = GameController.sInstance.m_ItemList;
        List<ItemList> levelUpNewShopList = new List<ItemList>();

        levelUpNewShopList.Add(levelController.Param[level].LevelUnLockItem_0);
        // COIN is skipped here because coins are paid once through AddMoney at the end.
        if (levelController.Param[level].LevelUnLockItemCount_0 > 0 && levelController.Param[level].LevelUnLockItem_0 != ItemList.COIN)
        {
            AddItemCount(levelController.Param[level].LevelUnLockItem_0, levelController.Param[level].LevelUnLockItemCount_0);
        }
        // おもちゃ箱にアイテムが追加されたら、newマーク表示、ショップラインアップに追加。お金やルビーはなぜか不可。
        if (levelController.Param[level].LevelUnLockItem_0 != ItemList.NONE)
        {
            // The item table is indexed by the ItemList value cast to int, so every unlock item
            // must have a row there.
            if (itemList.Param[(int)levelController.Param[level].LevelUnLockItem_0].ShopType
                    != ShopType.NONE
                    && itemList.Param[(int)levelController.Param[level].LevelUnLockItem_0].ShopType 
                    != ShopType.ITEM)
            {
                AddNewShopItemList(levelController.Param[level].LevelUnLockItem_0);
                AddShopLineItemList(levelController.Param[level].LevelUnLockItem_0);
                ColorVariationDecoAdd(levelController.Param[level].LevelUnLockItem_0);
            }
            else if (levelController.Param[level].LevelUnLockItem_0 == ItemList.COIN)
            {
                newMoney = levelController.Param[level].LevelUnLockItemCount_0;
            }
        }
        levelUpNewShopList.Add(levelController.Param[level].LevelUnLockItem_1);
        if (levelController.Param[level].LevelUnLockItemCount_1 > 0 && levelController.Param[level].LevelUnLockItem_1 != ItemList.COIN)
        {
            AddItemCount(levelController.Param[level].LevelUnLockItem_1, levelController.Param[level].LevelUnLockItemCount_1);
        }
        if (levelController.Param[level].LevelUnLockItem_1 != ItemList.NONE)
        {
            if (itemList.Param[(int)levelController.Param[level].LevelUnLockItem_1].ShopType
                    != ShopType.NONE
                    && itemList.Param[(int)levelController.Param[level].LevelUnLockItem_1].ShopType
                    != ShopType.ITEM)
            {
                AddNewShopItemList(levelController.Param[level].LevelUnLockItem_1);
                AddShopLineItemList(levelController.Param[level].LevelUnLockItem_1);
                ColorVariationDecoAdd(levelController.Param[level].LevelUnLockItem_1);
            }
            else if (levelController.Param[level].LevelUnLockItem_1 == ItemList.COIN)
            {
                newMoney = levelController.Param[level].LevelUnLockItemCount_1;
            }
        }
        levelUpNewShopList.Add(levelController.Param[level].LevelUnLockItem_2);
        if (levelController.Param[level].LevelUnLockItemCount_2 > 0 && levelController.Param[level].LevelUnLockItem_2 != ItemList.COIN)
        {
            AddItemCount(levelController.Param[level].LevelUnLockItem_2, levelController.Param[level].LevelUnLockItemCount_2);
        }
        if (levelController.Param[level].LevelUnLockItem_2 != ItemList.NONE)
        {
            if (itemList.Param[(int)levelController.Param[level].LevelUnLockItem_2].ShopType
                    != ShopType.NONE
                    && itemList.Param[(int)levelController.Param[level].LevelUnLockItem_2].ShopType
                    != ShopType.ITEM)
            {
                AddNewShopItemList(levelController.Param[level].LevelUnLockItem_2);
                AddShopLineItemList(levelController.Param[level].LevelUnLockItem_2);
                ColorVariationDecoAdd(levelController.Param[level].LevelUnLockItem_2);
            }
            else if (levelController.Param[level].LevelUnLockItem_2 == ItemList.COIN)
            {
                newMoney = levelController.Param[level].LevelUnLockItemCount_2;
            }
        }
        levelUpNewShopList.Add(levelController.Param[level].LevelUnLockItem_3);
        if (levelController.Param[level].LevelUnLockItemCount_3 > 0 && levelController.Param[level].LevelUnLockItem_3 != ItemList.COIN)
        {
            AddItemCount(levelController.Param[level].LevelUnLockItem_3, levelController.Param[level].LevelUnLockItemCount_3);
        }
        if (levelController.Param[level].LevelUnLockItem_3 != ItemList.NONE)
        {
            if (itemList.Param[(int)levelController.Param[level].LevelUnLockItem_3].ShopType
                    != ShopType.NONE
                    && itemList.Param[(int)levelController.Param[level].LevelUnLockItem_3].ShopType
                    != ShopType.ITEM)
            {
                AddNewShopItemList(levelController.Param[level].LevelUnLockItem_3);
                AddShopLineItemList(levelController.Param[level].LevelUnLockItem_3);
                ColorVariationDecoAdd(levelController.Param[level].LevelUnLockItem_3);
                // CHICKENCOOP in slot 3 joins the line-up but its "new" mark is removed at once;
                // no other slot does this.
                if (levelController.Param[level].LevelUnLockItem_3 == ItemList.CHICKENCOOP)
                {
                    RemoveNewShopItemList(levelController.Param[level].LevelUnLockItem_3);
                }
            }
            else if (levelController.Param[level].LevelUnLockItem_3 == ItemList.COIN)
            {
                newMoney = levelController.Param[level].LevelUnLockItemCount_3;
            }
        }
        levelUpNewShopList.Add(levelController.Param[level].LevelUnLockItem_4);
        if (levelController.Param[level].LevelUnLockItemCount_4 > 0 && levelController.Param[level].LevelUnLockItem_4 != ItemList.COIN)
        {
            AddItemCount(levelController.Param[level].LevelUnLockItem_4, levelController.Param[level].LevelUnLockItemCount_4);
        }
        if (levelController.Param[level].LevelUnLockItem_4 != ItemList.NONE)
        {
            if (itemList.Param[(int)levelController.Param[level].LevelUnLockItem_4].ShopType
                    != ShopType.NONE
                    && itemList.Param[(int)levelController.Param[level].LevelUnLockItem_4].ShopType
                    != ShopType.ITEM)
            {
                AddNewShopItemList(levelController.Param[level].LevelUnLockItem_4);
                AddShopLineItemList(levelController.Param[level].LevelUnLockItem_4);
                ColorVariationDecoAdd(levelController.Param[level].LevelUnLockItem_4);
            }
            else if (levelController.Param[level].LevelUnLockItem_4 == ItemList.COIN)
            {
                newMoney = levelController.Param[level].LevelUnLockItemCount_4;
            }
        }
        levelUpNewShopList.Add(levelController.Param[level].LevelUnLockItem_5);
        if (levelController.Param[level].LevelUnLockItemCount_5 > 0 && levelController.Param[level].LevelUnLockItem_5 != ItemList.COIN)
        {
            AddItemCount(levelController.Param[level].LevelUnLockItem_5, levelController.Param[level].LevelUnLockItemCount_5);
        }
        if (levelController.Param[level].LevelUnLockItem_5 != ItemList.NONE)
        {
            if (itemList.Param[(int)levelController.Param[level].LevelUnLockItem_5].ShopType
                    != ShopType.NONE
                    && itemList.Param[(int)levelController.Param[level].LevelUnLockItem_5].ShopType
                    != ShopType.ITEM)
            {
                AddNewShopItemList(levelController.Param[level].LevelUnLockItem_5);
                AddShopLineItemList(levelController.Param[level].LevelUnLockItem_5);
                ColorVariationDecoAdd(levelController.Param[level].LevelUnLockItem_5);
            }
            else if (levelController.Param[level].LevelUnLockItem_5 == ItemList.COIN)
            {
                newMoney = levelController.Param[level].LevelUnLockItemCount_5;
            }
        }
        // Called even when newMoney is 0, which passes AddMoney's check and changes nothing; the
        // coin log is sent only for a nonzero amount.
        AddMoney(newMoney, false);
        if (newMoney != 0)
        {
            LogController.I.SendCoinLogData(
                    LogController.CoinGetHistoryTable.LevelUp, newMoney, "LevelUp", null);
        }
    }

    /// <summary>
    /// Unlocking a base decoration also unlocks its listed color variants in both the new set and
    /// the line-up, e.g. HYDRANGEA adds HYDRANGEARED. Any item not in the switch leaves the list
    /// empty, so nothing happens.
    /// </summary>
    public static void ColorVariationDecoAdd(ItemList item)
    {
        List<ItemList> list = new List<ItemList>();
        switch (item)
        {
            case ItemList.FLOWERRED:
                list.Add(ItemList.FLOWERLIGHTBLUE);
                list.Add(ItemList.FLOWERWHITE);
                break;
            case ItemList.CHAIRBROWN:
                list.Add(ItemList.CHAIRWHITE);
                list.Add(ItemList.CHAIRBLACK);
                list.Add(ItemList.CHAIRRED);
                list.Add(ItemList.CHAIRYELLOW);
                list.Add(ItemList.CHAIRBLUE);
                break;
            case ItemList.WOODFENCE:
                list.Add(ItemList.BLACKFENCE);
                list.Add(ItemList.BROWNFENCE);
                list.Add(ItemList.REDFENCE);
                list.Add(ItemList.YELLOWFENCE);
                list.Add(ItemList.BLUEFENCE);
                break;
            case ItemList.TULIP:
                list.Add(ItemList.TULIPWHITE);
                list.Add(ItemList.TULIPYELLOW);
                break;
            case ItemList.CATCUSHION:
                list.Add(ItemList.BLUECUSHION);
                list.Add(ItemList.YELLOWCUSHION);
                break;
            case ItemList.ROSERED:
                list.Add(ItemList.ROSE);
                list.Add(ItemList.ROSEBLUE);
                break;
            case ItemList.WHITEBENCH:
                list.Add(ItemList.BLACKBENCH);
                list.Add(ItemList.BROWNBENCH);
                list.Add(ItemList.REDBENCH);
                list.Add(ItemList.YELLOWBENCH);
                list.Add(ItemList.BLUEBENCH);
                break;
            case ItemList.HYDRANGEA:
                list.Add(ItemList.HYDRANGEARED);
                break;
        }
        for (int i = 0; i < list.Count; i++)
        {
            AddNewShopItemList(list[i]);
            AddShopLineItemList(list[i]);
        }
    }

    /// <summary>
    /// Instance method that scans the whole item table and adds every SEASON or NONSEASON row to
    /// the line-up, using its ObjectName as the item. These are not added to the new set, so they
    /// get no "new" mark.
    /// </summary>
    public void SeasenDecoAdd()
    {
        for (int i = 0; i < m_ItemList.Param.Length; ++i)
        {
            if (m_ItemList.Param[i].ShopType
                    == ShopType.SEASON ||
                m_ItemList.Param[i].ShopType
                    == ShopType.NONSEASON)
            {
                AddShopLineItemList(m_ItemList.Param[i].ObjectName);
            }
        }
    }

    public static void AddPresentId(int id)
    {
        // A List allows duplicates, and RemovePresentId removes only the first match.
        sInstance.m_AcceptedPresentIds.Add(id);
    }

    public static void RemovePresentId(int id)
    {
        if (sInstance.m_AcceptedPresentIds.Contains(id))
        {
            sInstance.m_AcceptedPresentIds.Remove(id);
        }
    }

    public static List<int> GetPresentIds()
    {
        return sInstance.m_AcceptedPresentIds;
    }
}
