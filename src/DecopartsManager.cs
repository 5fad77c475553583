using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Registers the map cells from which characters can use this decoration, so a character can find
/// usable decorations by looking up only the cells next to it.
/// </summary>
public class DecopartsManager : MonoBehaviour
{
    [System.Serializable]
    public class EntryGrid
    {
        [System.NonSerialized]
        public LinkedListNode<EntryGrid> node;
        [System.NonSerialized]
        public DecopartsManager manager;
        [System.NonSerialized]
        public int index;
        public Vector2Int offset;
    }

    public class Param
    {
        public readonly DecopartsManager manager;
        public readonly System.Object param;
        public readonly CharacterState state;
        public Param( DecopartsManager manager_, System.Object param_, CharacterState state_ ) {
            this.manager = manager_;
            this.param = param_;
            this.state = state_;
         }
    }

    [SerializeField]
    public int attracts = 1;
    [SerializeField]
    public int extraUseInterval;

    protected ObjectManager objManager;

    protected int edgeLength;
    /// <summary>
    /// Last map id this object was registered at, so a move is detected and re-registered once.
    /// </summary>
    int beforeMpaId = -1;

    private bool register;
    /// <summary>
    /// Null until the first registered frame, so the starting facing never counts as a turn change.
    /// </summary>
    private bool? beforeTurnFlag;
    /// <summary>
    /// Shared across all instances, one list per map cell, indexed by map id; GetMapId must stay
    /// below 900 or registration goes out of range.
    /// </summary>
    private static LinkedList<EntryGrid>[] decopartsMap = new LinkedList<EntryGrid>[900];
    private List<EntryGrid> entryGrids;

    static DecopartsManager()
    {
        for ( var i=0; i<decopartsMap.Length; ++i ) {
            decopartsMap[i] = new LinkedList<EntryGrid>();
        }
    }

    virtual protected void OnChangePosition()
    {}
    virtual protected void OnChangeTurn()
    {
    }

    virtual protected Param IsUsable( Character chara )
    {
        return null;
    }

    public Vector3 RevisionTurn( Vector3 p )
    {
        if ( objManager == null || objManager.TurnFlag==false ) {
            return p;
        }
        p.x = -p.x;
        return p;
    }
    public Vector3[] RevisionTurn( Vector3[] p )
    {
        // Each point is mirrored on x when the object is turned; a null array is not handled here.
        return Array.ConvertAll( p, ( v ) => { return RevisionTurn( v ); } );
    }

    virtual public bool IsPlayingAnimation() { return false; }
    virtual public bool IsBusy() { return false; }
    virtual public bool IsAllBusy() { return false; }
    virtual public bool IsBusyByEntryPoint( int entryPointIndex ) { return false; }
    virtual public Vector3[] GetEntryPoints() { return null; }
    public bool CanUsing()
    {
        var entryPoints = GetEntryPoints();
        return entryPoints != null && entryPoints.Length > 0;
    }

    public static Param GetUsableDecoparts( Character chara )
    {
        var pos = chara.transform.localPosition;
        var adjustGrids = MapController.GetAdjustGrid( pos );
        if ( adjustGrids.Length==0 ) {
            return null;
        }

        var decoparts = new List<DecopartsManager>();
        foreach ( var grid in adjustGrids ) {
            if ( grid == -1 ) {
                continue;
            }
            foreach ( var entry in decopartsMap[grid] ) {
                // One decoration registers several border cells, so the same manager can appear in
                // more than one adjacent cell; it is collected once.
                if ( decoparts.IndexOf( entry.manager ) == -1 ) {
                    decoparts.Add( entry.manager );
                }
            }
        }
        if ( decoparts.Count==0 ) {
            return null;
        }

        // Shuffled so that characters do not always pick the same decoration when several are
        // usable.
        ListShuffle.Shuffle( decoparts );
        foreach ( var dp in decoparts ) {
            var p = dp.IsUsable( chara );
            if ( p != null ) {
                return p;
            }
        }

        return null;
    }

    protected Param CreateParam( CharacterState state, System.Object param )
    {
        return new Param( this, param, state );
    }

    /// <summary>
    /// Collects only the border cells of an edgeLength square; for edgeLength 3 that is the 8 outer
    /// cells, skipping the centre. Offsets grow toward negative x and positive y from the object's
    /// own cell.
    /// </summary>
    virtual protected void SetEntryGrid()
    {
        if ( entryGrids == null ) {
            entryGrids = new List<EntryGrid>();
        }
        for ( var i=0; i<edgeLength*edgeLength; ++i ) {
            var x = i%edgeLength;
            var y = i/edgeLength;
            if ( x==0 || x == edgeLength-1 || y==0 || y==edgeLength-1 ) {
                var g = new EntryGrid();
                g.offset = new Vector2Int( -x, y );
                entryGrids.Add( g );
            }
        }
    }

    virtual protected void Awake()
    {
        objManager = GetComponent<ObjectManager>();
        edgeLength = objManager.EdgeLength();

        SetEntryGrid();

        for ( var i=0; i<entryGrids.Count; ++i ) {
            var e = entryGrids[i];
            e.manager = this;
            e.index = i;
            // Each entry owns one node, so it can be in only one cell list at a time and removal
            // needs no search.
            e.node = new LinkedListNode<EntryGrid>( e );
        }
    }

    virtual protected void Update()
    {
        // An object that is not fixed in place, for example while being dragged, is taken off the
        // map so no character tries to use it.
        if ( !objManager.IsFixed() ) {
            _UnregisterMap();
            return;
        }

        var mapId = objManager.m_MapId;
        if ( mapId != beforeMpaId || !register ) {
            _UnregisterMap();
            _RegisterMap();
            beforeMpaId = mapId;
        }

        if ( register ) {
            var turnFlag = objManager.TurnFlag;
            if ( beforeTurnFlag != null ) {
                if ( turnFlag != beforeTurnFlag ) {
                    OnChangeTurn();
                }
            }
            beforeTurnFlag = turnFlag;
        }
    }

    void _RegisterMap()
    {
        if ( register ) {
            return;
        }
        register = true;

        var center = MapController.GetCoordinateByMapId( objManager.m_MapId ) ;
        foreach ( var e in entryGrids ) {
            var pos = center + e.offset;
            if ( !MapController.Inside( pos ) ) {
                continue;
            }
            var mapId = MapController.GetMapId( pos );
            // Cells outside the map are skipped above, so an object near the edge registers fewer
            // cells.
            decopartsMap[mapId].AddLast( e.node );
        }

        OnChangePosition();
    }

    void _UnregisterMap()
    {
        if ( !register ) {
            return;
        }
        register = false;

        foreach ( var e in entryGrids ) {
            // A node whose cell was outside the map was never added, so its List is null and it is
            // skipped.
            var list = e.node.List;
            if ( list != null ) {
                list.Remove( e.node );
            }
        }
    }

    /// <summary>
    /// The map is static and outlives scene objects; it must be cleared when the game state is
    /// reset or stale managers stay registered.
    /// </summary>
    static public void ResetStaticValues()
    {
        for ( var i=0;i<decopartsMap.Length;++i ) {
            decopartsMap[i].Clear();
        }
    }
    protected Vector3 NormalizePositionOnMap( Vector3 p )
    {
        // Sets depth from y and the object's size so that lower objects draw in front; the extra
        // -0.01 puts this just in front of the base value.
        p.z = p.y - GetComponent<ObjectManager>().EdgeLength() + -0.01f; 
        return p;
    }
}
