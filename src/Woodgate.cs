using UnityEngine;

/// <summary>
/// Marks map cells around the gate as fence or passable whenever it is moved or turned.
/// </summary>
public class Woodgate : DecopartsManager
{
    protected override void OnChangePosition()
    {
        _SetObjectId();
    }

    protected override void OnChangeTurn()
    {
        _SetObjectId();
    }

    void _SetObjectId()
    {
        int thisId = objManager.m_MapId;
        // The map grid is treated as 30 cells wide, so thisId + width is one row over and thisId -
        // 1 one column over.
        int width = MapController.m_MapColumn;
        MapGridController[] mapGrid = MapController.m_MapGrid;
        int fenceId = thisId;
        // Cells marked with passId (thisId + 1) count as passable; fenceId cells block.
        int passId = thisId + 1;

        mapGrid[thisId].m_ObjectId = fenceId;                    // hanare
        mapGrid[thisId + (width -1 )].m_ObjectId = passId;       // enguru

        // TurnFlag swaps which side neighbour is fence and which is passable, so the gate opens
        // across the other axis.
        mapGrid[thisId - 1].m_ObjectId = objManager.TurnFlag ? passId : fenceId;     // yoko_L
        mapGrid[thisId + width].m_ObjectId = objManager.TurnFlag ? fenceId : passId; // yoko_R
    }

}
