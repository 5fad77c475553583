using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class ExtendFieldManager : MonoBehaviour
{

    public int m_CreateCount;

    //拡張地区の証言版ID
    public int m_SignboardId;

    //拡張中かどうか
    public bool m_ExtendFlag;

    //キャラクターが生成された後に向かうポイント
    public Transform m_TurnPoint;

    public GameObject m_ExtendCharacter;
    public GameObject m_ExtendParticle;

    public GameObject m_BrokenBridge;
    public GameObject m_CompleteBridge;

    //拡張済みの地区IDリスト
    public static List<int> m_ExtendedFieldIds = new List<int>();

    // 拡張最大の地区ID
    private const int EXTEND_MAX_ID = 20;

    private long m_ExtendStartTime;

    //ループで侵入できない地区のGrid
    public static readonly Vector3 m_ExtendCharaCreatePoint = new Vector3(5f, -40f, -40f);
    public static readonly Vector3 m_BridgeCharaCreatePoint = new Vector3(30f, -16f, -16f);

    //拡張する際の支払い金額リスト
    private int[] m_ExtendPriceList = new int[] { 1000,   10000,  50000,   200000, 400000,
                                                  5000,    30000,  100000,  300000, 500000,
                                                  600000,  800000, 1000000, 2000000,3000000,
                                                  700000,  900000,1500000,  2500000,3000000,
													  500000};

    //拡張する際の時間リスト
    private long[] m_ExtendTimeList = new long[] {60,    600,   3600,  21600,  64800,
                                                  120,   1800,  10800, 43200,  86400,
                                                  93600, 108000,122400,136800, 151200,
                                                  100800,115200,129600,144000, 158400,
      86400};

    //拡張する際の解放レベルリスト
    private int[] m_ExtendLevelList = new int[] { 10,10,10,10,10,10,10,10,10,10,
                                                  30,30,30,30,30,30,30,30,30,30,20};

    /// <summary>
    /// Base map id where the workers' walk points start for each extension id; each walk point lies
    /// a further 30 ids on, one map row per step.
    /// </summary>
    private int[] m_ExtendWalkStartPointList = new int[] { 8,   6,   4,   2,   0,
                                                        21,  23,  25,  27,  29,
                                                        458, 456, 454, 452, 450,
                                                        471, 473, 475, 477, 479,
                                                        3350};

    Vector3 m_ThisDefaultPosition;

    private void Awake()
    {
        m_ThisDefaultPosition = transform.localPosition;
    }

    private void Start()
    {
        // A saved start time means the extension was running when the game was saved.
        if (m_ExtendStartTime != 0)
        {
            m_ExtendFlag = true;
        }
    }

    private void Update()
    {

        if (FriendIslandController.In())
        {
            return;
        }

        if (m_ExtendFlag)
            LoopExtend();
    }

    //拡張するウィンドウ表示
    public void SetExtendParam()
    {

        if (GetNextExtendId() >= 0)
        {
            UIController.OpenExtendFieldDialog(this);
        }
        else
        {
            Debug.Log("allOpen");
        }
    }
    public long GetExtendStartTime()
    {
        return m_ExtendStartTime;
    }
    public void SetExtendStartTime(long val)
    {
        m_ExtendStartTime = val;
        // A start time of 0 means no extension is running; any other value restarts the worker
        // characters.
        m_ExtendFlag = (val != 0);

        if (m_ExtendFlag)
        {
            _Resume();
        }
    }

    //拡張にかかる金額
    public int GetPrice()
    {
        return m_ExtendPriceList[GetNextExtendId()];
    }

    //拡張にかかる時間
    public long GetExtendTime()
    {
        return m_ExtendTimeList[GetNextExtendId()];
    }

    //残り時間
    public int GetExtendLimit()
    {
        // If the clock went backwards the start time is reset to now, restarting the wait rather
        // than returning more than the full time.
        if ( GameController.GetDiffTime( m_ExtendStartTime ) < 0 ) {
            m_ExtendStartTime = GameController.GetNowTime();
        }

        return (int)(GetExtendTime() - GameController.GetDiffTime(m_ExtendStartTime));
    }

    //解放レベル
    public int GetUnlockLevel()
    {
        return m_ExtendLevelList[GetNextExtendId()];
    }

    //ウォークさせるエリアを取得
    public List<int> GetCatWalkPointList()
    {
        List<int> result = new List<int>();

        // Signboards 0 and 1 use 12 walk points, the others 14; with base 8 this gives ids 38 to
        // 368.
        int catMax = m_SignboardId < 2 ? 12 : 14;
            for (int i = 1; i <= catMax; i++)
            {
                result.Add(m_ExtendWalkStartPointList[GetNextExtendId()] + (i * 30));
            }

        return result;
    }

    public int GetNextExtendId()
    {
        // With nothing yet extended for this signboard, the next id is its first one; for example
        // signboard 2 gives 10. Otherwise it is the highest matching id plus one, which assumes
        // ids are added in order.
        int result = m_SignboardId * 5;
        foreach (var extendId in m_ExtendedFieldIds)
        {
            if (m_SignboardId == (extendId / 5))
            {
                result = extendId + 1;
            }
        }
        return result;
    }

    public bool IsOpenedBridge()
    {
        return AlreadyExtended(EXTEND_MAX_ID);
    }
    public static bool IsExtendNum(int num)
    {
        return m_ExtendedFieldIds.Any(c => c == num);
    }

    public bool StartExtend()
    {
        if (PlayerController.GetMoney() < GetPrice())
        {
            // The message shows how much money is missing.
            var param = new Dictionary<string, int>();
            param.Add("LostMoney", GetPrice() - PlayerController.GetMoney());
            UIController.OpenCautionDialog(CautionDialog.CautionType.SHORTAGE_MONEY, param);
            return false;
        }

        if (PlayerController.AddMoney(-GetPrice(), false))
        {
            //メダルで拡張した時に、ダミーメダル表示が消えてしまうので
            PlayerController.AddDummyMoney(-GetPrice(),true);

            if( GetPrice() != 0 ) {
                LogController.I.SendCoinLogData( 0, GetPrice(), "ExtendField", null );
                Native.TrackPageView("/USECOIN/ExtendField");
            }
            long startTime = GameController.GetNowTime();

            m_ExtendStartTime = startTime;
            m_ExtendFlag = true;

            _CreateCatRoutine(false);
            return true;
        }
        return false;
    }

    private int _GetCreateCatCount()
    {
        if (m_SignboardId == 4)
            return 4;

        // Half the walk points, so 6 or 7 workers; the bridge always uses 4.
        int catCountMax = GetCatWalkPointList().Count / 2;

        return catCountMax;
    }
    
    //橋拡張の際、２匹は櫓まわりをウロウロするようにする
    Vector3 _GetBeginPosition( bool isBridge, int charaIndex )
    {
        Vector3 p;
        if (isBridge)
        {
            // For the bridge, the first two workers start at the main point and the rest at the
            // bridge point.
            if (charaIndex < 2)
            {
                p = m_ExtendCharaCreatePoint;
            }
            else
            {
                p = m_BridgeCharaCreatePoint;
            }
        }
        else
        {
            p = m_ExtendCharaCreatePoint;
        }

        return p;
    }

    IEnumerator _CreateCatRoutine( int catCount, int fieldId, int signboardId, Vector3 turnPosition, bool isBridge, List<int> walkPointList, bool resume )
    {

        int charaId = 0;
        while (charaId < catCount)
        {
            // When resuming after a load, all workers appear at once instead of one per second.
            if( !resume ) {
                yield return new WaitForSeconds(1f);
            }

            var pos = _GetBeginPosition(isBridge, charaId);

            var param = new CharacterState_ExtendCat.ExtendCatParam();
            param.extendFieldManager = this;
            param.fieldId = fieldId;
            param.signboardId = signboardId;
            param.extendCharacterId = charaId;
            param.walkPointList = walkPointList;
            param.turnPoint = turnPosition;

            var ins = (GameObject)Instantiate(m_ExtendCharacter);
            var c = ins.GetComponent<Character>();
            if (c != null)
            {
                c.transform.parent = GameController.sInstance.m_Game.transform;
                c.RandomMoveSpped = false;
                c.transform.localPosition = pos;

                if ( !resume ) {
                    c.SetStartState(CharacterState.ExtendCat, param);
                } else {
                    c.Resume(CharacterState.ExtendCat, param);
                }
            }

            charaId++;
        }
    }

    bool _IsBridge()
    {
        return m_SignboardId == 4;
    }
    void _CreateCatRoutine(bool resume)
    {
        var catCount = _GetCreateCatCount();
        var walkPositionList = GetCatWalkPointList();
        var isBridge = _IsBridge();
        var fieldId = GetNextExtendId();
        var turnPosition = m_TurnPoint != null ? m_TurnPoint.position : Vector3.zero;

        StartCoroutine(_CreateCatRoutine(catCount, fieldId, m_SignboardId, turnPosition, isBridge, walkPositionList, resume));
    }

    void _Resume()
    {
        _CreateCatRoutine(true);
    }

    public int GetDiffTime()
    {
        if (m_ExtendFlag)
        {
            return (int)(GetExtendTime() - GameController.GetDiffTime(m_ExtendStartTime));
        }
        return -1;
    }
    //スキップして終了
    public void SkipTime()
    {
        FinishExtend();
    }

    void LoopExtend()
    {
        if (GameController.GetDiffTime(m_ExtendStartTime) > GetExtendTime())
        {
            FinishExtend();
        }
    }

    public void FinishExtend()
    {

        var BridgeWalkPoints = new int[] { 374, 375, 404, 405, 434, 435 };

        //エフェクト生成
        if (!_IsBridge())
        {
            for (int i = 0; i < GetCatWalkPointList().Count; i++)
            {
                GameObject extendParticle = (GameObject)Instantiate(m_ExtendParticle);
                extendParticle.transform.position = MapController.GetPositionByMapID(GetCatWalkPointList()[i]);

                OneShot oneshot = extendParticle.GetComponent<OneShot>();
                if (oneshot != null)
                {
                    oneshot.SetOneShot(1.8f);
                }
            }
        }
        else
        {
            for (int i = 0; i < BridgeWalkPoints.Length; i++)
            {
                GameObject extendParticle = (GameObject)Instantiate(m_ExtendParticle);
                extendParticle.transform.position = MapController.GetPositionByMapID(BridgeWalkPoints[i]);

                OneShot oneshot = extendParticle.GetComponent<OneShot>();
                if (oneshot != null)
                {
                    oneshot.SetOneShot(1.8f);
                }
            }

        }
        // The finished id is recorded before the area is opened, because ResetExtendField and
        // SetBushVisibility read the next id from this list.
        m_ExtendedFieldIds.Add(GetNextExtendId());

        ResetExtendField();

        m_ExtendStartTime = 0;
        m_ExtendFlag = false;
        m_CreateCount = 0;

        var boxCol = transform.parent.GetComponent<BoxCollider>();
        if (boxCol != null)
        {
            // m_ExtendFlag is false here, so the parent's collider is always turned off when an
            // extension finishes.
            boxCol.enabled = m_ExtendFlag;
        }
    }

    public void ResetExtendField()
    {
        int nextExtendId = 0;
        switch (m_SignboardId)
        {
            case 0:
                nextExtendId = GetNextExtendId();
                MapController.OpenArea0(nextExtendId);
                break;
            case 1:
                // Turns the id into a 0-based step within the signboard; for example id 12 on
                // signboard 2 gives 12 % 10 = 2. This only holds for signboards whose ids are
                // below twice their first id.
                nextExtendId = GetNextExtendId() % (m_SignboardId * 5);
                MapController.OpenArea1(nextExtendId);
                break;
            case 2:
                nextExtendId = GetNextExtendId() % (m_SignboardId * 5);
                MapController.OpenArea2(nextExtendId);
                break;
            case 3:
                nextExtendId = GetNextExtendId() % (m_SignboardId * 5);
                MapController.OpenArea3(nextExtendId);
                break;
            case 4:
                // For the bridge, 0 when the next id is 20 and 1 otherwise.
                nextExtendId = GetNextExtendId() == EXTEND_MAX_ID ? 0 : 1;
                MapController.OpenArea4(nextExtendId);
                break;
        }
        SetBushVisibility();
    }

    public bool AlreadyExtended(int fieldId)
    {
        return m_ExtendedFieldIds.Contains(fieldId);
    }
    void SetBushVisibility()
    {
        var children = new List<Transform>();
        foreach (Transform child in GameController.sInstance.m_BushBox.transform)
            children.Add(child);

        for (int i = 0; i <= EXTEND_MAX_ID; i++)
        {
            IEnumerable<GameObject> bushLines = children.Where(c => c.name == "BushList" + i).Select(c => c.gameObject);
            foreach (GameObject go in bushLines)
            {
                go.SetActive(!AlreadyExtended(i));
                // Bushes of the next area to open are drawn plain white.
                if (go.transform.name == "BushList" + GetNextExtendId())
                {
                    SetBushWhiteColor(go.transform);
                }
            }
        }


        if (!_IsBridge())
        {
            // Signboards 0 and 2 have five steps and 1 and 3 four; the signboard moves one step
            // per finished extension and hides once all are done.
            var bushLineCount = m_SignboardId == 0 || m_SignboardId == 2 ? 5 : 4; 
            int count = m_ExtendedFieldIds.Count(c => c >= m_SignboardId * 5 && c < (m_SignboardId * 5) + bushLineCount);
            if (m_SignboardId == 0 || m_SignboardId == 2)
                transform.localPosition = m_ThisDefaultPosition + new Vector3(count * -4f, count * 2f, count * 2f);
            else if (m_SignboardId == 1 || m_SignboardId == 3)
                transform.localPosition = m_ThisDefaultPosition + new Vector3(count * 4f, count * -2f, count * -2f);

            gameObject.SetActive(count < bushLineCount);
        }
        else
        {
            // The broken bridge is shown only while the bridge, id 20, is still the next
            // extension.
            var flag = GetNextExtendId() != EXTEND_MAX_ID;
            MapController.sInstance.m_BrokenBridge.gameObject.SetActive(!flag);
            MapController.sInstance.m_CompleteBridge.gameObject.SetActive(flag);
        }
    }

    void SetBushWhiteColor(Transform obj)
    {
        foreach (Transform child in obj)
        {
            exSprite exspr = child.GetComponent<exSprite>();
            if (exspr != null) exspr.color = Color.white;
            SetBushWhiteColor(child);
        }
    }
}
