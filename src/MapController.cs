using UnityEngine;
using System.Collections.Generic;
using System;

public class MapGridController
{
    public int m_ObjectType;
    public int m_MapId;
    [NonSerialized]
    public Vector3 m_MapPoint;
    [NonSerialized]
    public Vector3 m_CharaWalkPoint;

    public bool m_IsExtended;
    public int m_ObjectId = int.MinValue;
}

public class MapController : MonoBehaviour
{
    public const int m_MaxMapColumn = 30;
    public const int m_MaxMapRow = 30;

    public const int m_MapColumn = 30;
    public const int m_MapRow = 30;
    private const int EXTEND_AREA_COUNT = 21;
    public const int CLEAR_OBJ_ID = int.MinValue;

    public static MapController sInstance;

	public GameObject m_GameObj;
	/// <summary>
	/// 900 must equal m_MapRow * m_MapColumn; MapPointCreate fills every slot and other methods
	/// assume none is null.
	/// </summary>
	public static MapGridController[] m_MapGrid = new MapGridController[ 900 ];
	public static List<int> m_EmptyMapId;

    public ExtendFieldManager[] m_KanbanList;
    public GameObject m_CompleteBridge;
    public ExtendFieldManager m_BrokenBridge;
    public GameObject m_OverBridgeField;

    private static readonly HashSet<ItemList> fenceObjectTable = new HashSet<ItemList>
    {
        ItemList.HEDGE,
        ItemList.SMALLHEDGE,
        ItemList.WOODFENCE,
        ItemList.BLACKFENCE,
        ItemList.BROWNFENCE,
        ItemList.REDFENCE,
        ItemList.YELLOWFENCE,
        ItemList.BLUEFENCE,
        ItemList.BRICKWALL
    };

    // 村クエストでブッシュの置かれた位置を記録しておく
    private Vector3 m_BushLineLeftDefPos = new Vector3(-13.0f, 5.0f, 0.0f);
    private Vector3 m_BushLineRightDefPos = new Vector3(-29.4f, 13.3f, 8.0f);

    //-----------------------------------

    void Awake()
    {
        sInstance = this;
        MapPointCreate();
    }

    void Start()
    {

    }

    void Update()
    {

    }

    public void MapPointCreate()
    {
        for (int i = 0; i < m_MapRow; i++)
        {
            for (int j = 0; j < m_MapColumn; j++)
            {
                m_MapGrid[j + i * m_MapColumn] = new MapGridController();
                m_MapGrid[j + i * m_MapColumn].m_MapId = j + i * m_MapColumn;
                m_MapGrid[j + i * m_MapColumn].m_ObjectType = -1;
                // Isometric layout: x grows with i+j in steps of 2 and is shifted left by (30/2)*4
                // = 60; y is i-j. Grid (0,0) sits 60 units left of m_GameObj.
                float x = (i + j) * 2 - Mathf.Floor(m_MapRow / 2) * 4f;
                float y = i - j;
                m_MapGrid[j + i * m_MapColumn].m_MapPoint = new Vector3(x + m_GameObj.transform.position.x, y + m_GameObj.transform.position.y, 0.0f);
                // The walk point is the tile point moved 2 units left.
                m_MapGrid[j + i * m_MapColumn].m_CharaWalkPoint = new Vector3(x + m_GameObj.transform.position.x - 2.0f, y + m_GameObj.transform.position.y, 0.0f);
            }
        }
    }

	public static string GetMapItemParamsToString()
	{
		string str = string.Empty;
        foreach ( MapGridController map in m_MapGrid )
        {
            if (map.m_ObjectType != -1)
            {
                // Each entry is mapId:objectType, comma separated, with the trailing comma removed
                // below.
                str += map.m_MapId + ":" + map.m_ObjectType + ",";
            }
        }
		if( str.Length > 0 )
		{
			// 最後のコンマを取る
			return str.Substring( 0 , str.Length - 1 );
		}
		// Returns null, not an empty string, when no tile has an object.
		return null;
	}

    public static void SetExtendView()
    {
        for (int i = 0; i < sInstance.m_KanbanList.Length; i++)
        {
            sInstance.m_KanbanList[i].ResetExtendField();
        }

        sInstance.m_BrokenBridge.ResetExtendField();
    }

    /// <summary>
    /// Rows 0-11 keep columns 10-20 opened and mark the rest -1000; rows 12-29 are all -1000.
    /// Columns 14 and 15 of rows 0-11 become -1002, the type IsThroughObjectType lets characters
    /// pass.
    /// </summary>
    public static void SetArea0()
    {
        for(int i = 0; i < 12; i++)
        {
            for(int j = 0; j < m_MapColumn; j++)
            {
                if (j == 14 || j == 15)
                {
                    m_MapGrid[j + i * m_MapColumn].m_ObjectType = -1002;
                }
                if(j > 9 && j < EXTEND_AREA_COUNT)
                {
                    m_MapGrid[j + i * m_MapColumn].m_IsExtended = true;
                }
                else
                {
                    m_MapGrid[j + i * m_MapColumn].m_ObjectType = -1000;
                }
            }
        }
        for(int i = 12; i < m_MapRow; i++)
        {
            for(int j = 0; j < m_MapColumn; j++)
            {
                m_MapGrid[j + i * m_MapColumn].m_ObjectType = -1000;
            }
        }

        // Tiles 130-133, 160-163 and 190-193 are columns 10-13 of rows 4, 5 and 6.
        m_MapGrid[130].m_ObjectType = (int)ObjectType.ToyBox;
        m_MapGrid[131].m_ObjectType = (int)ObjectType.ToyBox;
        m_MapGrid[132].m_ObjectType = (int)ObjectType.ToyBox;
        m_MapGrid[133].m_ObjectType = (int)ObjectType.ToyBox;

        m_MapGrid[160].m_ObjectType = (int)ObjectType.ToyBox;
        m_MapGrid[161].m_ObjectType = (int)ObjectType.ToyBox;
        m_MapGrid[162].m_ObjectType = (int)ObjectType.ToyBox;
        m_MapGrid[163].m_ObjectType = (int)ObjectType.ToyBox;

        m_MapGrid[190].m_ObjectType = (int)ObjectType.ToyBox;
        m_MapGrid[191].m_ObjectType = (int)ObjectType.ToyBox;
        m_MapGrid[192].m_ObjectType = (int)ObjectType.ToyBox;
        m_MapGrid[193].m_ObjectType = (int)ObjectType.ToyBox;

        for (int i = 0; i < 30; i++)
        {
            // The last column of every row and the last row (870-899) are blocked, overwriting
            // earlier values.
            m_MapGrid[(i + 1) * m_MapColumn - 1].m_ObjectType = (int)MapGridData.ObjectTypeList.BLOCK;
            m_MapGrid[899 - i].m_ObjectType = (int)MapGridData.ObjectTypeList.BLOCK;
        }

        SetExtendView();
    }

    /// <summary>
    /// Opening an area only turns locked ground (-1000) into empty (-1); tiles already holding a
    /// rock, tree or star rock keep their type and just get their collider enabled.
    /// </summary>
    private void OpenAreaCheck(int mapId)
    {
        var type = m_MapGrid[mapId].m_ObjectType;
        m_MapGrid[mapId].m_IsExtended = true;
        if (type == -1000) m_MapGrid[mapId].m_ObjectType = -1;
        else if (type == (int)ItemList.ROCK)
        {
            foreach (Transform child in GameController.sInstance.m_RockBox.transform)
            {
                if (child.GetComponent<ObjectManager>() != null && child.GetComponent<ObjectManager>().m_MapId == mapId)
                {
                    child.GetComponent<MeshCollider>().enabled = true;
                    break;
                }
            }
        }
        else if (type == (int)ItemList.TREE1 || type == (int)ItemList.TREE2 || type == (int)ItemList.TREE3)
        {
            foreach (Transform child in GameController.sInstance.m_TreeBox.transform)
            {
                if (child.GetComponent<ObjectManager>() != null && child.GetComponent<ObjectManager>().m_MapId == mapId)
                {
                    child.GetComponent<MeshCollider>().enabled = true;
                    break;
                }
            }
        }
        else if (type == (int)ItemList.ROCKSTAR)
        {
            foreach (Transform child in GameController.sInstance.m_StarRockBox.transform)
            {
                if (child.GetComponent<ObjectManager>() != null && child.GetComponent<ObjectManager>().m_MapId == mapId)
                {
                    child.GetComponent<MeshCollider>().enabled = true;
                    break;
                }
            }
        }
    }

    //フェーズ0の一部(外周以外)の地面をマップにセットする
    public static void OpenArea0(int phase)
    {
        // Phase n opens columns 10-2n to 9, growing leftward two columns per phase; phase 0 opens
        // nothing.
        int xMax = 10 - phase * 2;
        for (int i = 0; i < 12; i++)
        {
            for (int j = 0; j < m_MapColumn; j++)
            {
                if (xMax <= j && j < 10)
                {
                    sInstance.OpenAreaCheck(j + i * m_MapColumn);
                }
            }
        }
    }

    //フェーズ1の地面をマップにセットする
    public static void OpenArea1(int phase)
    {
        // Phase n opens columns 21 to 20+2n, growing rightward two columns per phase.
        int xMax = EXTEND_AREA_COUNT + phase * 2;
        for (int i = 0; i < 12; i++)
        {
            for (int j = 0; j < m_MapColumn; j++)
            {
                if (EXTEND_AREA_COUNT <= j && j < xMax)
                {
                    sInstance.OpenAreaCheck(j + i * m_MapColumn);
                }
            }
        }
    }

    //フェーズ2の一部(外周以外)の地面をマップにセットする
    public static void OpenArea2(int phase)
    {
        int xMax = 10 - phase * 2;
        for (int i = 15; i < 29; i++)
        {
            for (int j = 0; j < m_MapColumn; j++)
            {
                if (xMax <= j && j < 10)
                {
                    sInstance.OpenAreaCheck(j + i * m_MapColumn);
                }
            }
        }
    }

    //フェーズ3の地面をマップにセットする
    public static void OpenArea3(int phase)
    {
        int xMax = EXTEND_AREA_COUNT + phase * 2;
        for (int i = 15; i < 29; i++)
        {
            for (int j = 0; j < m_MapColumn; j++)
            {
                if (EXTEND_AREA_COUNT <= j && j < xMax)
                {
                    sInstance.OpenAreaCheck(j + i * m_MapColumn);
                }
            }
        }
    }

    //フェーズ4の地面と橋をマップにセットする
    public static void OpenArea4(int phase)
    {
        // Phase 0 leaves the lower middle and the bridge untouched.
        if (phase == 0) return;
        for (int i = 15; i < 29; i++)
        {
            for (int j = 0; j < m_MapColumn; j++)
            {
                if (j >= 10 && j < EXTEND_AREA_COUNT)
                {
                    sInstance.OpenAreaCheck(j + i * m_MapColumn);
                }
            }
        }

        // Rows 12-14, columns 14 and 15, become bridge tiles; ObjectId 0 and 1 separate the two
        // lanes so IsThroughObject lets a character cross between them.
        for (int i = 12; i < 15; i++)
        {
            int index = 14 + i * m_MapColumn;
            m_MapGrid[index].m_ObjectType = -1003;
            m_MapGrid[index].m_ObjectId = 0;
            m_MapGrid[index+1].m_ObjectType = -1003;
            m_MapGrid[index+1].m_ObjectId = 1;
        }

        // Tile 764 (row 25, column 14) is skipped and keeps the type it got from OpenAreaCheck.
        int bridgeIndex = 14 + 25 * m_MapColumn;
        for (int i = 0; 15 + i < 29; i++)
        {
            for (int j = 0; j < 2; j++)
            {
                int index = 14 + j + (15 + i) * m_MapColumn;
                if (index == bridgeIndex) continue;
                m_MapGrid[index].m_ObjectType = -1002;
            }
        }
    }

    public static void SetEmptyMapId()
    {
        // The list is reused and rebuilt from scratch, so callers holding it see the new contents.
        if (m_EmptyMapId == null)
        {
            m_EmptyMapId = new List<int>();
        }
        m_EmptyMapId.Clear();
        for (int i = 0; i < m_MapGrid.Length; i++)
        {
            if (m_MapGrid[i].m_ObjectType == -1)
            {
                m_EmptyMapId.Add(m_MapGrid[i].m_MapId);
            }
        }
    }

	public static List<int> GetEmptyMapId()
	{
		return m_EmptyMapId;
	}

    //周辺調査キャッシュ
    private static int[] _GetGridOffsets()
    {
        int row = m_MapRow;
        int rowAdd1 = row + row;
        int rowAdd2 = row + row + row;
        // Offsets for a square footprint growing up-left from gridId, grouped so that the first 1,
        // 4, 9 or 16 entries cover sizes 1 to 4. They shift by rows of m_MapRow, so they only work
        // while rows and columns are equal.
        int[] offsets = new int[]
        {
            0,              -1,                     row-1,                   row,            -2,                 row-2,  rowAdd1-2,      rowAdd1-1,      rowAdd1,
            -3,             row-3,                  rowAdd1-3,              rowAdd2-3,      rowAdd2-2,          rowAdd2-1,              rowAdd2
        };
        return offsets;
    }

    public static void SetObjectType(int gridId, int size, int objectType)
    {
        int[] offsets = _GetGridOffsets();

        var matrix = m_MapGrid;
        // size becomes the tile count; footprints larger than 4x4 overrun the offset table.
        size *= size;

        if (objectType == -1)
        {
            for (int i = 0; i < size; ++i)
            {
                int index = gridId + offsets[i];
                matrix[index].m_ObjectType = -1;
                matrix[index].m_ObjectId = CLEAR_OBJ_ID;
            }
        }
        else
        {
            // フィールドアイテム一つ毎にユニークID(マスが同じもの)
            int objectId = UnityEngine.Random.Range(int.MinValue + 1, int.MaxValue);
            matrix[gridId].m_ObjectType = objectType;
            matrix[gridId].m_ObjectId = objectId;
            RemoveMole(gridId);

            for (int i = 1; i < size; ++i)
            {
                int index = gridId + offsets[i];
                // Secondary footprint tiles keep the negated type, so the object's origin tile is
                // the only one with a positive type.
                matrix[index].m_ObjectType = -objectType;
                matrix[index].m_ObjectId = objectId;
                RemoveMole(index);
            }
        }
    }

    public static bool IsSpaced(int gridId, int size)
    {
        int[] offsets = _GetGridOffsets();
        size *= size;

        var matrix = m_MapGrid;
        for (int i = 0; i < size; ++i)
        {
            // Only the array bounds are checked, so a footprint near the left edge can wrap onto
            // the previous row.
            if (gridId + offsets[i] < 0 || matrix.Length <= gridId + offsets[i] || matrix[gridId + offsets[i]].m_ObjectType != -1)
            {
                return false;
            }
        }

        return true;
    }

    public static bool IsRoadObject(ItemList type)
    {
        return false;
    }

    public static bool IsThroughObjectType(int type)
    {
        // Abs makes a secondary tile of an object match its origin tile; types -1 and -1002 pass.
        type = Mathf.Abs(type);
        return type == Mathf.Abs(-1)
            || type == Mathf.Abs(-1002)
            || IsRoadObject((ItemList)type);
    }

    public static bool IsThroughObject(MapGridController grid)
    {
        if( !grid.m_IsExtended )
        {
            return false;
        }

        return IsThroughObjectType( grid.m_ObjectType );
    }

    public static bool IsFenceObject(int id)
    {
        return fenceObjectTable.Contains((ItemList)id);
    }

    public static bool IsFenceObject(MapGridController grid)
    {
        return IsFenceObject(grid.m_ObjectType);
    }

    public static bool IsThroughObject( MapGridController a , MapGridController b )
    {
        bool unused;
        return IsThroughObject(a, b, out unused);
    }

    public static bool IsThroughObject(MapGridController a, MapGridController b, out bool jump)
    {
        // 動物のシークに伴うパフォーマンス低下回避のためnull用の処理を追加
        if (a == null && b == null)
        {
            jump = false;
            return false;
        }
        if (a != null && b != null)
        {
            int aType = a.m_ObjectType;
            // -1003 is a bridge tile: two bridge tiles connect only across differing ids, a bridge
            // meets -1002 freely, and a bridge meets nothing else.
            int bType = b.m_ObjectType;
            if (aType == -1003 && bType == -1003)
            {
                jump = false;
                return a.m_ObjectId != b.m_ObjectId;
            }
            if ((aType == -1003 && bType == -1002) || (bType == -1003 && aType == -1002))
            {
                jump = false;
                return true;
            }
            if(aType == -1003 || bType == -1003)
            {
                jump = false;
                return false;
            }
            if (!a.m_IsExtended && !b.m_IsExtended)
            {
                jump = false;
                return false;
            }
            aType = Mathf.Abs(aType);
            bType = Mathf.Abs(bType);
            if (aType == bType)
            {
                // A fence edge is crossed by jumping; two tiles of the same non-passable object
                // block movement.
                jump = IsFenceObject(aType);
                if (a.m_ObjectId == b.m_ObjectId
                    && !IsThroughObjectType(aType))
                {
                    // 途中の躓くような崖の判定
                    return false;
                }
            }
            else
            {
                jump = false;
            }
        }
        else
        {
            // 単方向移動なので、末端に到達時はどちらの方向にも移動できない
            var temp = a != null ? a : b;
            jump = false;
            if (temp.m_ObjectType == -1000 || !temp.m_IsExtended)
            {
                return false;
            }
        }

        return true;
    }

    public static Vector2Int GetCoordinateByMapId(int mapId)
    {
        // Dividing by m_MapRow is correct only because rows and columns are both 30.
        return new Vector2Int(mapId % m_MapColumn, mapId / m_MapRow);
    }

    public static int GetMapId(Vector2Int p)
    {
        return p.x + p.y * m_MapColumn;
    }

    public static MapGridController GetGrid(Vector2Int p)
    {
        if (!Inside(p))
        {
            return null;
        }

        return m_MapGrid[GetMapId(p)];
    }

    public static MapGridController GetGrid(Vector3 p)
    {
        int id = _GetMapId(p);
        return id < 0 ? null : m_MapGrid[id];
    }

    static public bool Inside(Vector2Int v)
    {
        int width = m_MapColumn;
        int depth = m_MapRow;
        return 0 <= v.x && v.x < width && 0 <= v.y && v.y < depth;
    }

    static public Vector2 WorldPosition2GridPosition(Vector2 p)
    {
        // グリッドによる移動を前提に、基準からのオフセットで各グリッドの位置を決定
        p -= new Vector2(-62.0f, 0);
        Vector2 axis1 = new Vector2(0.25f, -0.50f);
        Vector2 axis2 = new Vector2(0.25f, 0.50f);
        return new Vector2(Vector2.Dot(p, axis1), Vector2.Dot(p, axis2));
    }

    static public bool Inside(Vector2 p)
    {
        p = WorldPosition2GridPosition(p);
        // The 0.1 margin accepts points slightly past the grid edge.
        const float eps = 0.1f;
        return (-eps <= p.x && p.x <= m_MapColumn + eps) && (-eps <= p.y && p.y <= m_MapRow + eps);
    }

    public static bool IsMovable(int cur, int next, out bool jump)
    {
        var grid = m_MapGrid;
        int width = m_MapColumn;
        int size = grid.Length;

        if ((uint)cur >= size || (uint)next >= size)
        {
            jump = false;
            return false;
        }

        int delta = next - cur;
        // Splitting by width-1 rounds cardinal steps of ±1 and ±30 into dx/dy; e.g. delta 30 gives
        // dy=1, dx=0.
        int dy = (delta) / (width - 1);
        int dx = delta - dy * width;

        // Moves that would wrap past the left or right column are refused.
        if ((cur % width == 0 && dx < 0) || ((cur + 1) % width == 0 && dx > 0))
        {
            // 上下の右端、左端は判定から除外する
            jump = false;
            return false;
        }

        if (Mathf.Abs(dx) + Mathf.Abs(dy) == 1)
        {
            // 直線上にあるグリッドへの移動なら引っ掛からないか条件を追加でチェック
            int rightTopOffset = -dy + dx;
            int leftTopOffset = dx + dy;
            int rightTopIndex = cur + (rightTopOffset < 0 ? -1 : 0) + (leftTopOffset < 0 ? -width : 0);
            int rightBottomIndex = rightTopIndex - dx * width + dy;
            var rightTopGrid = (uint)rightTopIndex < size ? grid[rightTopIndex] : null;
            var rightBottomGrid = (uint)rightBottomIndex < size ? grid[rightBottomIndex] : null;
            if( !IsThroughObject(rightTopGrid, rightBottomGrid, out jump) )
            {
                return false;
            }
        }
        else
        {
            jump = false;
            // 斜め方向への移動なら、行き先のグリッドが途中で引っ掛かるかどうかをチェック
            int target = cur + (dx > 0 ? 0 : -1) + (dy > 0 ? 0 : -width);
            if (!IsThroughObject(grid[target]))
            {
                return false;
            }
        }

        return true;
    }

	public static Vector3 GetPositionByMapID(int mapid)
	{
		return m_MapGrid[ mapid ].m_MapPoint;
	}

    public static Vector3 GetPosition(Vector2Int p)
    {
        return GetPositionByMapID(GetMapId(p));
    }

	public static Vector3 GetCharaWalkPositionByMapID(int mapid)
	{
		return CharacterStateBase.NormalizePosition( m_MapGrid[ mapid ].m_CharaWalkPoint );
	}

    public static int Position2NearMapId(Vector3 pos)
    {
        Vector2 gridOriginPosition = new Vector2(pos.x, pos.y);

        gridOriginPosition -= new Vector2(-64.0f, 0);
        Vector2 axis1 = new Vector2(0.25f, -0.50f);
        Vector2 axis2 = new Vector2(0.25f, 0.50f);

        int x = Mathf.FloorToInt(Vector2.Dot(gridOriginPosition, axis1));
        int y = Mathf.FloorToInt(Vector2.Dot(gridOriginPosition, axis2));

        int max = m_MapRow - 1;
        x = Mathf.Clamp(x, 0, max);
        y = Mathf.Clamp(y, 0, max);
        // x が大きくなると、右に移動し、y が大きくなると、下に移動するインデックス配列
        return x + y * m_MapColumn;
    }

	public static int[] GetUniqueGrid( Vector3 p , Vector3[] offsets )
	{
		List<int> ret = new List<int>();
		foreach( var subP in offsets )
		{
            int index = _GetMapId(p + subP);
			// An index that lands off the grid adds -1 once.
			if( ret.IndexOf( index ) == -1 )
			{
				ret.Add( index );
			}
		}
		return ret.ToArray();
	}

    private static readonly Vector3[] adjustOffsets = new Vector3[]
    {
        new Vector3(-0.15f, 0.0f, 0.0f),
        new Vector3(0.0f, -0.15f, -0.15f),
        new Vector3(adjustEps, 0.0f, 0.0f),
        new Vector3(0.0f, adjustEps, adjustEps)
    };
    /// <summary>
    /// Declared after adjustOffsets, but as a const it is already set when the array is built.
    /// </summary>
    private const float adjustEps = 0.15f;

    //厳密には0.15f便りの、それ故にバグの可能性を含むが
    //バグの修正量と見比べて良しとする
    public static int[] GetAdjustGrid(Vector3 p)
    {
        return GetUniqueGrid(p, adjustOffsets);
    }

    private static int _GetMapId(Vector3 p)
    {
        Vector2 v = WorldPosition2GridPosition(p);
        int width = m_MapColumn;
        int x = Mathf.FloorToInt(v.x);
        int y = Mathf.FloorToInt(v.y);
        return Inside(new Vector2Int(x, y)) ? x + y * width : -1;
    }

    public static void RemoveMole(int mapId)
    {
        // Destroy is deferred to frame end, so removing children during this loop does not break
        // the enumeration.
        foreach (Transform child in AnimalController.sInstance.m_MoleBox)
        {
            var moleAnimationManager = child.GetComponent<MoleAnimationManager>();
            if (moleAnimationManager != null && moleAnimationManager.m_MapId == mapId)
            {
                //穴の生み出すmoleは元となる穴を消したら消す必要が有る
                Destroy(moleAnimationManager.gameObject);
            }
        }
    }
}
