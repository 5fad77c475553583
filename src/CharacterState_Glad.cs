using UnityEngine;
using System.Collections;

using System.Collections.Generic;
using System;

/// <summary>
/// Short cheer, then the cat snaps to the nearest grid cell if it is standing where it cannot move,
/// then walks.
/// </summary>
public class CharacterState_Glad : CharacterStateBase
{
	public CharacterState_Glad( Character chara, CharacterAnimeManager anime ) :
		base( chara, anime, CharacterState.Glad, CharacterStateType.Free )
	{
		;
	}

	public override IEnumerator Routine( object param, bool resumed )
	{
		PlayAnimeAsync( CharaAnime.Glad, UnityEngine.Random.Range( 2, 3 ), false );
		yield return null;

		// 小数点以下の判定は必要なのかどうか不明だけど、値だからやっとくか・・・
		if (IsNotMovable())
		{
			Vector3 currentPosition = GetPosition();
			int currentGrid = MapController.Position2NearMapId(currentPosition);
			Vector3 currentGridPosition = GetPositionByMapId(currentGrid);
			Vector3 diff = (currentGridPosition-currentPosition);
			// 0.01 squared means an offset larger than 0.1 units.
			if( diff.sqrMagnitude > 0.01f )
			{
				GotoWalkLiner(currentGridPosition);
				yield return null;
			}
		}

		ChangeState( CharacterState.Walk );
	}
};
