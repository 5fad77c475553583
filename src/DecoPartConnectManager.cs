using UnityEngine;

public class DecoPartConnectManager : MonoBehaviour {
	/// <summary>
	/// -2 only at start, so the first frame with no moving object always runs a check; -1 means
	/// nothing is being moved.
	/// </summary>
	private int	beforeMapId = -2;
	
	public DecoPartConnectManager()
	{
		
	}
	
	private	DecoPartConnect	_GetMovingObject()
	{
		if(TouchController.sInstance == null || TouchController.GetMovingModeFlag() == false)
		{
			return	null;
		}
		
		GameObject	go = TouchController.sInstance.GetMovingObject();
		if(go == null)
		{
			return	null;
		}
		return	go.GetComponent<DecoPartConnect>();
	}
	
	private void Update()
	{
		DecoPartConnect	movingParts = _GetMovingObject();
		if(movingParts == null)
		{
			// Re-checks once when a move ends so parts can reconnect without the moving piece.
			if(beforeMapId != -1)
			{
				AllDecoPartCheck();
			}
			beforeMapId = -1;
			return;
		}
		
		int	mapId = movingParts.objManager.m_MapId;
		// Only checks again when the moving piece has changed map cell.
		if(mapId == beforeMapId)
		{
			return;
		}
		
		beforeMapId = mapId;
		AllDecoPartCheck();
	}
	
	public void AllDecoPartCheck()
	{
		DecoPartConnect	movingParts = _GetMovingObject();

		foreach(Transform child in transform)
		{
			var	decopart = child.GetComponent<DecoPartConnect>();
			if(decopart == null)
			{
				continue;
			}
			
			// movingParts may be null, meaning no piece is being dragged.
			decopart.CheckConnect(movingParts);
		}
	}
}
