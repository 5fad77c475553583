using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ProcessingFacilityManager : MonoBehaviour {
    public exSprite m_ThisSprite;
    public int m_ProcessingFacilityId;
    public float m_DeltaTime;
    public float m_FixedTime;
    public float m_WaitTime;
    private bool m_CountDownStartFlag;
    private bool m_ShortTimeFlag;
    public List<ItemList> m_ItemMenuList = new List<ItemList>();
    public List<float> m_WaitTimeList = new List<float>();
    private List<ItemList> m_WaitItemList = new List<ItemList>();
    public exSprite[] m_CompletionItem = new exSprite[9];
    private int m_CompletionItemCount;
    private List<ItemList> m_CompletionItemList = new List<ItemList>();
    public FacilityCharaManager m_FacilityChara;
    public GameObject[] m_ExpStarList = new GameObject[9];
    public GameObject m_GetItem;
    public string m_SpriteName;
    public List<UnityEngine.Animation> m_AnimationObjects = new List<UnityEngine.Animation>();
    public List<GameObject> m_WorkObjects;
    public List<GameObject> m_WorkNonActiveObjects;
    // Character which is working in this facility.
    private Character m_WaitingChara;
    private bool m_BuildingFlag;
    private bool m_BuildingCompletionFlag;
    public float m_BuildingFixedTime;
    public float m_BuildingDeltaTime;
    public float m_BuildingTime;
    public long m_BuildingStartTime;
    public GameObject m_BuildingCover;
    public CatBuildingAnimationManager m_BuildingCat;
    private Vector3[] m_AnimationObjectsDefoultPosition;
    public exSpriteAnimation m_BaseAnimation;
    public long m_CookingStartTime;
    public Transform m_RunStartPoint;
    public Transform m_RunFinishPoint;
    public Transform m_WorkPoint;
    // 工場へ向かうためのアニメーションフラグ
    private bool m_GoRunFlag;
    // 工場から戻るためのアニメーションフラグ
    private bool m_BackRunFlag;
    private bool m_WalkFalg;
    // 工場までの目的地
    private Vector3 m_FromPosition;
    private Vector3 m_MoveNormalized;
    // 残りの距離
    private float m_Remain;
    private float m_Speed = 4.0f;
    private bool m_FrontFlag;
    public bool IsBuilding { get { return m_BuildingFlag; } }
    public bool IsBaking { get { return m_WaitItemList.Count > 0; } }
    public bool HasCompletedItem { get { return m_CompletionItemList.Count > 0; } }
    public int FacilityItemListId { get { return 19 + m_ProcessingFacilityId - 1; } }

    // Catが向かう目的地
    public Vector3 GoCatTarget {
        get {
            return _TurnPosition(m_RunStartPoint);
        }
    }

    private Vector3 _TurnPosition(Transform trans) {
        if(trans == null) {
            return Vector3.zero;
        }
        var position = trans.localPosition;
        if(transform.localScale.x < 0.0f) {
            position = Vector3.Scale(position, new Vector3(-1f, 1f, 1f) );
        }
        return position;
    }

    [SerializeField]
    private GameObject[] activateWhenOpen;

    void Start() {
    }

    public void StartSet() {
        // Two resume paths: a facility still under construction (or built but not yet opened) goes
        // back behind the cover, otherwise an active cooking queue is rebuilt from saved state.
        if( m_BuildingStartTime != 0 || GetBuildingCompletionFlag()) {
            PurchaseSet();
            ItemListParam li = GameController.sInstance.m_ItemList;
            ItemList item = ItemList.NONE;
            for( int i = 0; i < li.Param.Length; i++ ) {
                if( li.Param[i].ObjectName.ToString() == this.name ) {
                    item = li.Param[i].ObjectName;
                }
            }
            // The item whose ObjectName matches this GameObject's name supplies the build time; if
            // no entry matches, item stays NONE and its entry is read instead.
            m_BuildingTime = li.Param[(int)item].WaitTime;
            m_BuildingFlag = true;
            SetBuildingCover( true );
            m_BuildingCat.SetHammerAnimation();
            // Only a build still in progress hands the cat back to the build; a finished but
            // unopened build just keeps the cover up.
            if ( !GetBuildingCompletionFlag() ) {
                CatController.ResumeBuild( this.gameObject );
            }
        } else if( m_CookingStartTime != 0 ) {
            foreach( Transform child in this.transform ) {
                child.gameObject.SetActive( true );
            }
            m_ThisSprite.SetSprite( m_ThisSprite.atlas, m_ThisSprite.atlas.GetIndexByName( m_SpriteName ) );
            StopWorking();
            StopWorkingCat();
            ItemListParam il = GameController.sInstance.m_ItemList;
            // m_WaitTimeList is rebuilt from the restored m_WaitItemList so both lists stay
            // index-aligned; m_WaitItemList must hold at least one entry or the [0] read below
            // fails.
            for( int i = 0; i < m_WaitItemList.Count; i++ ) {
                m_WaitTimeList.Add( il.Param[(int)GetWaitItemList()[i]].WaitTime );
            }
            m_WaitTime = m_WaitTimeList[0];
            m_CountDownStartFlag = true;
            SetBuildingCover( false );
            // Remembers the character doing the work so FinishGoBack can send it back with
            // EndFacilityWorking.
            m_WaitingChara = CatController.ResumeFacility(this.gameObject );
            // 工場への移動をスキップする
            StopRunAnimation();
        } else {
            foreach( Transform child in this.transform ) {
                child.gameObject.SetActive( true );
            }
            m_ThisSprite.SetSprite( m_ThisSprite.atlas, m_ThisSprite.atlas.GetIndexByName( m_SpriteName ) );
            StopWorking();
            StopWorkingCat();
            SetBuildingCover( false );
        }
    }

    void Update() {
        // Nothing ticks while a friend's island is shown, so no timer completes and the cat does
        // not move there.
        if( FriendIslandController.In() ) {
            return;
        }
        // 経過時間-表示
        if( m_CountDownStartFlag ) {
            ItemCountDown();
        }

        if( m_BuildingFlag ) {
            BuildingCountDown();
        }
        var dt = Time.deltaTime;
        if( m_GoRunFlag ) {
            //　移動終了したら待機動作にする
            if( m_FrontFlag ) {
                LoopRunFrontAnimation();
            } else {
                LoopRunBackAnimation();
            }
            // The step is clamped to the remaining distance so the cat never overshoots the
            // target; m_Remain reaches zero exactly on the arrival frame.
            var delta = Mathf.Min( m_Remain, (m_Speed * dt) );
            m_FromPosition += m_MoveNormalized * delta;
            m_FacilityChara.transform.localPosition = m_FromPosition;
            // On arrival, if the queue emptied during the walk the cat turns round at once instead
            // of starting to work.
            if( m_Remain <= 0 ) {
                if( IsBaking ) {
                    StopRunAnimation();
                } else {
                    FinishWorkingCat();
                    m_GoRunFlag = false;
                }
            }
            // m_Remain is decremented after the check, so arrival is handled one frame after the
            // final step lands.
            m_Remain -= delta;
        }

        if( m_BackRunFlag ) {
            //　移動終了したら待機時間になったことが伝わる
            if( m_FrontFlag ) {
                LoopWalkAnimation();
            } else {
                LoopBackWalkAnimation();
            }
            var delta = Mathf.Min( m_Remain, (m_Speed * dt) );
            m_FromPosition += m_MoveNormalized * delta;
            m_FacilityChara.transform.localPosition = m_FromPosition;
            if( m_Remain <= 0 ) {
                // もう一度焼き動作を始める
                if( !IsBaking ) {
                    FinishGoBack();
                } else {
                    PlayWalkAnimation( m_WaitingChara );
                    m_BackRunFlag = false;
                }
            }
            m_Remain -= delta;
        }
    }

    public void SetFacilityUI() {
        SetItemMenu();
        UIController.SetFacility( this );
    }

    public void SetItemMenu() {
        m_ItemMenuList = new List<ItemList>();
        ItemListParam li = GameController.sInstance.m_ItemList;
        // Menu holds every item whose FacilityId matches this facility, ordered by unlock level.
        foreach( ItemList item in System.Enum.GetValues( typeof( ItemList ) ) ) {
            if( item != ItemList.NONE && li.Param[(int)item].FacilityId == m_ProcessingFacilityId ) {
                m_ItemMenuList.Add( item );
            }
        }
        m_ItemMenuList.Sort( new ItemMenuComparer() );
    }

    private class ItemMenuComparer : Comparer<ItemList> {
        public override int Compare( ItemList x, ItemList y ) {
            ItemListParam li = GameController.sInstance.m_ItemList;
            // Plain subtraction is fine here as unlock levels are small integers.
            return li.Param[(int)x].UnLockLevel - li.Param[(int)y].UnLockLevel;
        }
    }

    /// <summary>
    /// itemIndex is both the table row and the ItemList value. Materials are deducted slot by slot
    /// and stop at the first failed deduction; earlier deductions are then restored.
    /// </summary>
    public bool SetItem( int itemIndex ) {
        ItemListParam li = GameController.sInstance.m_ItemList;
        bool execute = true;
        Dictionary<ItemList, int> itemDic = new Dictionary<ItemList, int>();
        if( li.Param[itemIndex].Material_0 != ItemList.NONE ) {
            execute = PlayerController.AddItemCount( li.Param[itemIndex].Material_0, -li.Param[itemIndex].MaterialCount_0 );
            if( execute ) { itemDic.Add( li.Param[itemIndex].Material_0, li.Param[itemIndex].MaterialCount_0 ); }
        }

        if( execute && li.Param[itemIndex].Material_1 != ItemList.NONE ) {
            execute = PlayerController.AddItemCount( li.Param[itemIndex].Material_1, -li.Param[itemIndex].MaterialCount_1 );
            if( execute ) { itemDic.Add( li.Param[itemIndex].Material_1, li.Param[itemIndex].MaterialCount_1 ); }
        }
        if( execute && li.Param[itemIndex].Material_2 != ItemList.NONE ) {
            execute = PlayerController.AddItemCount( li.Param[itemIndex].Material_2, -li.Param[itemIndex].MaterialCount_2 );
            if( execute ) { itemDic.Add( li.Param[itemIndex].Material_2, li.Param[itemIndex].MaterialCount_2 ); }
        }
        if( execute && li.Param[itemIndex].Material_3 != ItemList.NONE ) {
            execute = PlayerController.AddItemCount( li.Param[itemIndex].Material_3, -li.Param[itemIndex].MaterialCount_3 );
            if( execute ) { itemDic.Add( li.Param[itemIndex].Material_3, li.Param[itemIndex].MaterialCount_3 ); }
        }

        // シャッター内素材減らす 
        if( execute ) {
            ShutterNormalManager.sInstance.SetInnerShutter( itemDic );
        } else {
            foreach( var pair in itemDic ) {
                PlayerController.AddItemCount( pair.Key, pair.Value );
            }
        }


        if( execute ) {
            // 新しいアイテムの生産を始める
            // もしもういないならば、カウントダウンを始める他こ
            if( m_WaitItemList.Count == 0 ) {
                m_CookingStartTime = GameController.GetNowTime();
            }
            m_WaitItemList.Add( (ItemList)itemIndex );
            UIController.SetFacilityReserve( m_WaitItemList, this );
            m_WaitTimeList.Add( li.Param[itemIndex].WaitTime );
            // The countdown always targets the head of the queue.
            m_WaitTime = m_WaitTimeList[0];
            m_CountDownStartFlag = true;

            return true;
        } else {
            return false;
        }
    }

    public List<ItemList> GetWaitItemList() {
        return m_WaitItemList;
    }
    public void AddWaitItemList( int framecount, ItemList item ) {
        // Capped at 9, matching the nine completion icon slots.
        if( m_WaitItemList.Count < 9 ) {
            m_WaitItemList.Insert( framecount, item );
        }
    }
    public void ItemCountDown() {
        // GetDiffTime is compared against WaitTime in seconds; a negative value resets the start
        // time to now.
        m_DeltaTime = GameController.GetDiffTime( m_CookingStartTime );
        m_FixedTime = GameController.GetDiffTime( m_CookingStartTime );
        if( m_DeltaTime < 0 ) {
            m_CookingStartTime = GameController.GetNowTime();
        }
        // SetShortTimeFlag forces the head item to finish on the next tick regardless of elapsed
        // time.
        if( ( m_DeltaTime >= m_WaitTime || m_ShortTimeFlag ) && m_CompletionItemList.Count < 9 ) {
            m_CountDownStartFlag = false;
            m_DeltaTime = 0;

            UIController.GetDialog<UseRubyDialog>().m_FinishTimerFlag = true;

            SetCompletionItem( m_WaitItemList[0] );
            // Head entries of both lists are removed together to keep them aligned.
            m_WaitItemList.Remove( m_WaitItemList[0] );
            UIController.SetFacilityReserve( m_WaitItemList, this );
            m_WaitTimeList.Remove( m_WaitTimeList[0] );

            if( m_WaitTimeList.Count == 0 ) {
                FinishWorkingCat();
            }

            if( m_WaitItemList.Count > 0 && m_WaitTimeList.Count > 0 ) {
                m_CountDownStartFlag = true;
                // Normal completion chains the next item from the exact moment the previous one
                // ended, in 100 ns ticks (1 s = 10,000,000), so offline time counts across several
                // items. Example: WaitTime 30 s advances start by 300,000,000 ticks. A forced
                // finish restarts from now instead.
                m_CookingStartTime = m_ShortTimeFlag ? GameController.GetNowTime() : m_CookingStartTime + (long)( m_WaitTime * 1000 * 1000 * 10 );
                m_WaitTime = m_WaitTimeList[0];
            }
            m_ShortTimeFlag = false;
        }
    }
    public int GetFacilityCount() {
        return PlayerController.GetFacilityCount( m_ProcessingFacilityId );
    }
    public void AddFacilityCount() {
        PlayerController.AddFacilityCount( m_ProcessingFacilityId );
    }

    public void SetShortTimeFlag() {
        m_ShortTimeFlag = true;
    }

    public void SetCompletionItem( ItemList item ) {
        // At most nine finished items are kept; further completions are dropped.
        if( m_CompletionItemList.Count >= 9 ) {
            return;
        }
        m_CompletionItemList.Add( item );
        SetCompletionItemIcon();
    }

    public List<ItemList> GetCompletionItemList() {
        return m_CompletionItemList;
    }
    public void SetCompletionItemIcon() {
        // Icon sprites are laid out in the atlas in ItemList order starting at "Item000", so atlas
        // index = start + item value.
        int start = m_CompletionItem[0].atlas.GetIndexByName( "Item000" );
        for( int i = 0; i < m_CompletionItem.Length; i++ ) {
            m_CompletionItem[i].gameObject.SetActive( false );
        }
        for( int i = 0; i < m_CompletionItemList.Count; i++ ) {
            m_CompletionItem[i].gameObject.SetActive( true );
            m_CompletionItem[i].SetSprite( m_CompletionItem[0].atlas, ( (int)m_CompletionItemList[i] + start ) );
        }
        // A full completion tray closes the facility menu.
        if( GetCompletionItemCount() == m_CompletionItem.Length ) { UIController.CloseFasility(); }
    }
    public void GetCompletionItem() {
        int start = m_CompletionItem[0].atlas.GetIndexByName( "Item000" );
        // The item is recovered from the first icon's sprite index, the inverse of the mapping in
        // SetCompletionItemIcon, so icon order must match the list.
        int ItemNum = m_CompletionItem[0].index - start;
        ItemListParam li = GameController.sInstance.m_ItemList;
        if( PlayerController.AddItemCount( (ItemList)ItemNum, 1 ) ) {
            m_CompletionItemList.Remove( m_CompletionItemList[0] );
            SetCompletionItemIcon();
            GameObject obj = (GameObject)Instantiate( m_GetItem );
            obj.transform.parent = UIController.sInstance.m_ShutterIcon;
            // Converts the icon's world position to screen and back into UI camera space so the
            // pickup animation starts over the icon.
            Vector3 temp = GameController.sInstance.m_MainCamera.WorldToScreenPoint( m_CompletionItem[0].transform.position );
            obj.transform.position = UIController.sInstance.m_UICamera.ScreenToWorldPoint( new Vector3( temp.x, temp.y, 0 ) );
            obj.transform.localPosition = new Vector3( obj.transform.localPosition.x, obj.transform.localPosition.y, 1 );
            obj.GetComponent<UIGetItemAnimation>().SetItemSprite( (ItemList)ItemNum );
            // Uses the first idle experience star; if all nine are active, the item is still
            // collected but no star or experience is given.
            for( int i = 0; i < m_ExpStarList.Length; i++ ) {
                if( m_ExpStarList[i].activeSelf == false ) {
                    m_ExpStarList[i].SetActive( true );
                    m_ExpStarList[i].GetComponent<ExperienceStar>().m_GrowItem = (ItemListProperty)li.Param[ItemNum].ObjectName;
                    PlayerController.AddExperience( li.Param[(int)li.Param[ItemNum].ObjectName].ExperiencePoint );
                    break;
                }
            }
        }
    }
    public int GetCompletionItemCount() {
        int count = 0;
        for( int i = 0; i < m_CompletionItem.Length; i++ ) {
            if( m_CompletionItem[i].gameObject.activeSelf ) {
                count++;
            }
        }
        return count;
    }

    public void SetBuilding() {
        ItemListParam li = GameController.sInstance.m_ItemList;
        ItemList item = ItemList.NONE;
        for( int i = 0; i < li.Param.Length; i++ ) {
            if( li.Param[i].ObjectName.ToString() == this.name ) {
                item = li.Param[i].ObjectName;
            }
        }
        // Build start time is stored in the same tick units used by GetDiffTime and SkipTime.
        m_BuildingStartTime = GameController.GetNowTime();
        m_BuildingTime = li.Param[(int)item].WaitTime;
        m_BuildingFlag = true;
    }

    private void BuildingCountDown() {
        m_BuildingDeltaTime = GameController.GetDiffTime( m_BuildingStartTime );
        m_BuildingFixedTime = GameController.GetDiffTime( m_BuildingStartTime );
        if( m_BuildingDeltaTime < 0 ) {
            m_BuildingStartTime = GameController.GetNowTime();
        }
        if( m_BuildingDeltaTime >= m_BuildingTime ) {
            BuildingCompletion();
        }
    }

    public int GetBuildingRemainingTime() {
        int time = 0;
        if( m_BuildingFlag ) {
            // Can go negative for a frame after the time elapses; the cast truncates toward zero.
            time = (int)( m_BuildingTime - m_BuildingFixedTime );
        }
        return time;
    }
    public int GetRemainingTime() {
        int time = 0;
        if( m_WaitTimeList.Count > 0 ) {
            for( int i = 0; i < m_WaitTimeList.Count; i++ ) {
                // Sums full durations of all queued items, including time already spent on the
                // head.
                time += (int)m_WaitTimeList[i];
            }
        }
        return time;
    }
    public void SkipTime() {
        if( !m_BuildingFlag ) {
            return;
        }
        // Moves the start back by the full build time in 100 ns ticks (e.g. 60 s → 600,000,000),
        // so the next BuildingCountDown completes the build.
        m_BuildingStartTime = GameController.GetNowTime() - (long)m_BuildingTime * 10000000;
    }
    private void BuildingCompletion() {
        m_BuildingDeltaTime = 0;
        m_BuildingFixedTime = 0;
        m_BuildingFlag = false;
        m_BuildingCompletionFlag = true;
        // 建設完成時の演出
        SetBuildingCover( true, true );
        TutorialController.OnBuildCompletion( Tutorial.BuildingType.FACILITY );
    }
    public bool CheckBuildingFlag() {
        return m_BuildingFlag;
    }
    public bool CheckBuildingCompletionFlag() {
        return m_BuildingCompletionFlag;
    }
    public void CheckCompletion() {
        ItemListParam li = GameController.sInstance.m_ItemList;
        // Requires this GameObject's name to match an ItemList member exactly; Enum.Parse throws
        // otherwise.
        ItemList item = (ItemList)(int)System.Enum.Parse( typeof( ItemList ), this.name );
        // Opening a facility gives ten times its item experience value.
        PlayerController.AddExperience( li.Param[(int)item].ExperiencePoint * 10 );
        m_BuildingCompletionFlag = false;
        StartCoroutine( OpenFacility() );
        // Shown once the opening has turned touch off, so a level-up's dialog waits for the effect's end.
        PlayerController.AddDummyExperience( li.Param[(int)item].ExperiencePoint * 10 );
    }

    IEnumerator OpenFacility() {
        TutorialController.OnStartEffect();
        // Touch stays disabled for the full seven seconds of the effect and is only re-enabled at
        // the end.
        TouchController.m_TouchableFlag = false;
        TutorialController.sInstance.SetMoveCamera( transform.position + new Vector3( 0, 400f * 7 / 800, 0 ), 8.0f );
        UIController.sInstance.ShowClackerParticle();
        // Moves the facility 300 units toward the camera for the effect; restored by the +300
        // below, so both steps must stay paired.
        transform.localPosition += new Vector3( 0, 0, -300 );
        var effect = (GameObject)Instantiate( GameController.sInstance.m_OpenEffectsPrefab );
        effect.transform.parent = transform;
        // 400 * 6 / 800 is integer arithmetic and evaluates to 3.
        effect.transform.position = transform.position + new Vector3( 0, 400 * 6 / 800, 3 );
        EL_Singleton<SoundManager>.GetInstance().Play( SoundManager.SE.DRUMROLL, -1 );
        yield return new WaitForSeconds( 5 );
        SetBuildingCover( false );
        // 完成時の演出
        m_ThisSprite.SetSprite( m_ThisSprite.atlas, m_ThisSprite.atlas.GetIndexByName( m_SpriteName ) );
        ChildObjectAllActive();
        // Hides completion icons and experience stars that ChildObjectAllActive just turned on.
        for( int i = 0; i < m_CompletionItem.Length; i++ ) {
            m_CompletionItem[i].gameObject.SetActive( false );
        }
        foreach( GameObject star in m_ExpStarList ) {
            star.SetActive( false );
        }
        StopWorking();
        StopWorkingCat();
        transform.localPosition += new Vector3( 0, 0, 300 );

        UIController.InstantiateParticle(
            UIController.sInstance.m_ColorfulStarParticle,
            transform,
            new Vector3( 0, 0, 5 ),
            1.5f
        );

        foreach( Transform child in effect.transform ) {
            if( child.name == "Bg" ) {
                child.gameObject.SetActive( false );
                break;
            }
        }
        yield return new WaitForSeconds( 2 );

        UIController.sInstance.HideClackerParticle();
        TouchController.m_TouchableFlag = true;
        Destroy( effect );
        TutorialController.OnStopEffect();
    }

    #region ProcessingFacility
    void StartWorking() {
        m_FacilityChara.gameObject.SetActive( true );
        m_FacilityChara.AllMaterialActiveOnOff( true );
        SetWorkingCat();
        SetWorking();
        SetWorkingAnimation();
    }

    void SetWorking() {
        var count = m_WorkObjects.Count;
        for( int i = 0; i < count; i++ ) {
            m_WorkObjects[i].SetActive( true );
        }
        count = m_WorkNonActiveObjects.Count;
        for( int i = 0; i < count; i++ ) {
            m_WorkNonActiveObjects[i].SetActive( false );
        }
    }

    void StopWorking() {
        int count = m_WorkObjects.Count;
        for( int i = 0; i < count; i++ ) {
            m_WorkObjects[i].SetActive( false );
        }
        count = m_WorkNonActiveObjects.Count;
        for( int i = 0; i < count; i++ ) {
            m_WorkNonActiveObjects[i].SetActive( true );
        }
    }

    void SetWorkingCat() {
        var objectManager = GetComponent<ObjectManager>();
        // Facility 2's art faces the other way, so its flip is the reverse of the rest.
        switch( m_ProcessingFacilityId ) {
        case 0:
        case 1:
        case 3:
        case 4:
        case 5:
        case 6:
        case 7:
        case 8:
        case 9:
        case 10:
            if( objectManager.TurnFlag ) {
                LFlip();
            } else {
                RFlip();
            }
            break;
        case 2:
            if( objectManager.TurnFlag ) {
                RFlip();
            } else {
                LFlip();
            }
            break;
        }
        // Animation is chosen by facility id.
        m_FacilityChara.PlayAnimation( m_ProcessingFacilityId );
        if( m_BaseAnimation != null ) {
            m_BaseAnimation.PlayDefault();
        }
    }

    void StopWorkingCat() {
        m_FacilityChara.gameObject.SetActive( false );
    }

    /// <summary>
    /// オブジェクト反転状態に応じて、アニメーションを再生するときのポストフィックスを返す
    /// </summary>
    /// <returns>The animation postfix.</returns>
    string _GetAnimePostfix() {
        return GetComponent<ObjectManager>().TurnFlag ? "_animation___turn" : "_animation";
    }

    /// <summary>
    /// 工場で稼動するオブジェクトのアニメーションを再生する
    /// </summary>
    void SetWorkingAnimation() {
        var postfix = _GetAnimePostfix();
        foreach( var anime in m_AnimationObjects ) {
            _PlayAndReset( anime, anime.name + postfix );
        }
    }

    /// <summary>
    /// 工場で稼動するオブジェクトのアニメーションを停止する
    /// </summary>
    void StopWorkingAnimation() {
        foreach( var anime in m_AnimationObjects ) {
            anime.Stop();
        }
    }

    /// <summary>
    /// Animationコンポーネントのアニメーションを先頭から再生する
    /// </summary>
    /// <param name="anime">Animationコンポーネント</param>
    /// <param name="clipName">再生したいアニメーションの名前</param>
    void _PlayAndReset( Animation anime, string clipName ) {
        var clip = anime.GetClip( clipName );
        if( clip == null ) {
            // そんなアニメーションはないので再生しない
            return;
        }
        // Rewinds and samples so the first frame shows at once even when the clip was already
        // playing.
        anime[clipName].time = 0.0f;
        anime.clip = clip;
        anime.Play( clipName );
        anime.Sample();
    }

    /// <summary>
    /// 工場稼動状態を反転させる
    /// </summary>
    public void ObjectTurn() {
        var postfix = _GetAnimePostfix();
        m_BuildingCat.Turn();
        // 建設中であれば、工場で稼動するオブジェクトのアニメーションの反転処理は行わない
        if( !IsBuilding ) {
            foreach( var anime in m_AnimationObjects ) {
                if( !anime.isPlaying ) {
                    continue;
                }
                _PlayAndReset( anime, anime.name + postfix );
            }
        }
        var turnFlag = GetComponent<ObjectManager>().TurnFlag;
        // Swaps every child clip between its plain name and its "___turn" variant to match the
        // current turn state.
        foreach( var anime in GetComponentsInChildren<Animation>( true ) ) {
            var clip = anime.clip;
            if( clip == null ) {
                continue;
            }
            string expected;
            if( turnFlag ) {
                expected = clip.name + "___turn";
            } else {
                expected = clip.name.Replace( "___turn", string.Empty );
            }
            if( anime.isPlaying ) {
                _PlayAndReset( anime, expected );
            } else {
                // 再生されていないモノは、向きだけ反転させる
                clip = anime.GetClip( expected );
                if( clip != null ) {
                    anime.clip = clip;
                    anime.Sample();
                }
            }
        }
    }

    public void SetAnimationObjectsDefoultPosition() {
        m_AnimationObjectsDefoultPosition = new Vector3[m_AnimationObjects.Count];
        for( int i = 0; i < m_AnimationObjects.Count; i++ ) {
            m_AnimationObjectsDefoultPosition[i] = m_AnimationObjects[i].transform.localPosition;
        }
    }

    private void ChildObjectAllActive() {
        ObjectManager om = this.GetComponent<ObjectManager>();
        if( om != null ) {
            for( int i = 0; i < om.m_ObjectAllSprite.Count; i++ ) {
                if( om.m_ObjectAllSprite[i] != null ) {
                    om.m_ObjectAllSprite[i].gameObject.SetActive( true );
                }
            }
        }

        foreach( var obj in activateWhenOpen ) {
            obj.SetActive( true );
        }
    }

    public bool GetBuildingFlag() {
        return m_BuildingFlag;
    }
    public void SetBuildingFlag( bool flag ) {
        m_BuildingFlag = flag;
    }

    public bool GetBuildingCompletionFlag() {
        return m_BuildingCompletionFlag;
    }
    public void SetBuildingCompletionFlag( bool flag ) {
        m_BuildingCompletionFlag = flag;
    }

    public void PurchaseSet() {
        SetBuildingCover( true );
        foreach( Transform child in this.transform ) {
            // The completion tray and the cover stay active while the facility is behind the
            // cover.
            if( child.name != "CompletionItems" && child.name != "BuildingCover" ) {
                child.gameObject.SetActive( false );
            }
        }
    }

    Character GetWaitingChara() {
        return m_WaitingChara;
    }

    public void PlayWalkAnimation( Character chara ) {
        m_WaitingChara = chara;
        m_FacilityChara.gameObject.SetActive( true );
        m_FacilityChara.AllMaterialActiveOnOff( false );
        // The walk always starts at the run start point, whatever the cat's current position.
        m_FacilityChara.transform.localPosition = m_RunStartPoint.transform.localPosition;
        m_FromPosition = m_FacilityChara.transform.localPosition;
        m_MoveNormalized = m_RunFinishPoint.transform.localPosition - m_RunStartPoint.transform.localPosition;

        // XValue正の向きで設定したスプライトの向きを反転させる
        var xFlip = m_MoveNormalized.x >= 0 ? true : false;
        if( xFlip ) {
            RFlip();
        } else {
            LFlip();
        }

        var yFlip = m_MoveNormalized.y >= 0 ? true : false;
        if( yFlip ) {
            m_FrontFlag = false;
            LoopRunBackAnimation();
        } else {
            m_FrontFlag = true;
            LoopRunFrontAnimation();
        }

        // 目的地までの距離
        m_Remain = m_MoveNormalized.magnitude;
        // Normalises by the distance just taken; if the start and finish points coincide this
        // divides by zero.
        m_MoveNormalized /= m_Remain;
        // 工場へ向かうアニメーション
        m_GoRunFlag = true;
    }

    public void StopRunAnimation() {
        m_GoRunFlag = false;
        m_FacilityChara.transform.localPosition = m_WorkPoint.localPosition;
        // 工場稼動状態の時に画面に復帰したら、工場にいるネコを動作中に移行する
        StartWorking();
    }

    void FinishWorkingCat() {
        StopWorking();
        StopWorkingAnimation();
        if( m_BaseAnimation != null ) {
            m_BaseAnimation.Stop();
            m_BaseAnimation.SetDefaultSprite();
        }
        // Zero cooking time marks the facility as idle for StartSet on the next load.
        m_CookingStartTime = 0;
        m_FacilityChara.AllMaterialActiveOnOff( false );
        m_FromPosition = m_FacilityChara.transform.localPosition;
        // The return path runs finish → start, the reverse of PlayWalkAnimation.
        m_MoveNormalized = m_RunStartPoint.transform.localPosition - m_RunFinishPoint.transform.localPosition;

        // XValue正の向きで設定したスプライトの向きを反転させる
        var xFlip = m_MoveNormalized.x >= 0 ? true : false;
        if( xFlip ) {
            RFlip();
        } else {
            LFlip();
        }

        var yFlip = m_MoveNormalized.y >= 0 ? true : false;
        if( yFlip ) {
            m_FrontFlag = false;
        } else {
            m_FrontFlag = true;
        }

        // 目的地までの距離
        m_Remain = m_MoveNormalized.magnitude;
        m_MoveNormalized /= m_Remain;
        m_BackRunFlag = true;
    }

    void FinishGoBack() {
        m_BackRunFlag = false;
        m_FacilityChara.transform.localPosition = m_RunStartPoint.transform.localPosition;
        StopWorkingCat();
        if( GetWaitingChara() != null ) {
            GetWaitingChara().EndFacilityWorking();
        }
    }

    /// <summary>
    /// ネコが工場から帰ってくるときのアニメーションへ移行する
    /// </summary>
    void LoopRunBackAnimation() {
        if( !m_FacilityChara.m_ThisAnimation.IsPlaying( "runBack" ) ) {
            m_FacilityChara.m_ThisAnimation.Play( "runBack" );
        }
    }

    /// <summary>
    /// ネコが工場に移動するときのアニメーションへ移行する
    /// </summary>
    void LoopRunFrontAnimation() {
        if( !m_FacilityChara.m_ThisAnimation.IsPlaying( "runFlont" ) ) {
            m_FacilityChara.m_ThisAnimation.Play( "runFlont" );
        }
    }

    /// <summary>
    /// ネコが工場で動作が終わってから戻ってくるときのアニメーションへ移行する
    /// </summary>
    void LoopWalkAnimation() {
        if( !m_FacilityChara.m_ThisAnimation.IsPlaying( "walk" ) ) {
            m_FacilityChara.m_ThisAnimation.Play( "walk" );
        }
    }

    void LoopBackWalkAnimation() {
        if( !m_FacilityChara.m_ThisAnimation.IsPlaying( "backwalk" ) ) {
            m_FacilityChara.m_ThisAnimation.Play( "backwalk" );
        }
    }

    void RFlip() {
        _SetFlip( 1 );
    }

    void LFlip() {
        _SetFlip( -1 );
    }

    void _SetFlip( float xScale ) {
        var sprites = m_FacilityChara.GetComponentsInChildren<exSprite>();
        foreach( var sprite in sprites ) {
            var scale = sprite.scale;
            // Keeps each sprite's size and only sets the sign of x, so repeated flips do not
            // compound.
            sprite.scale = new Vector2( xScale * Mathf.Abs( scale.x ), scale.y );
        }
    }

    void StopAnimation() {
        m_FacilityChara.m_ThisAnimation.Stop();
    }
    float _GetXScale() {
        var obj = GetComponent<ObjectManager>();
        return obj.TurnFlag ? -1.0f : 1.0f;
    }
    public void SetBuildingCover( bool visibility, bool isPresent = false ) {
        if( m_BuildingCover != null ) {
            m_BuildingCover.SetActive( visibility );
            // The cover must have "isPresent", "Cat" and "isBuilding" children; FindChild returns
            // null if any is missing.
            m_BuildingCover.transform.FindChild( "isPresent" ).gameObject.SetActive( isPresent );
            m_BuildingCover.transform.FindChild( "Cat" ).gameObject.SetActive( !isPresent );
            m_BuildingCover.transform.FindChild( "isBuilding" ).gameObject.SetActive( !isPresent );
        }

        var scaleX = _GetXScale();
        if( visibility ) {
            // The cover sprite and the building sprite use different scales; x keeps the
            // facility's turn direction.
            m_ThisSprite.scale = new Vector2( 0.18f * scaleX, 0.18f );
            m_ThisSprite.SetSprite( m_ThisSprite.atlas, m_ThisSprite.atlas.GetIndexByName( "BuildingCoverCollider" ) );
        } else {
            m_ThisSprite.scale = new Vector2( 0.0315f * scaleX, 0.0315f );
            m_ThisSprite.SetSprite( m_ThisSprite.atlas, m_ThisSprite.atlas.GetIndexByName( m_SpriteName ) );
        }
    }

    public void SetBuildingCat() {
        m_BuildingCat.SetAnimationFlag();
    }
    #endregion
}
