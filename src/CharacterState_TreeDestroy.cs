using UnityEngine;
using System.Collections;

using System.Collections.Generic;
using System;

/// <summary>
/// Runs to a tree, chops it three times, lets it fall away from the cat, cheers, then returns.
/// </summary>
public class CharacterState_TreeDestroy : CharacterStateBase
{
	private static readonly Vector2Int[] goOffset = new Vector2Int[]
	{
		new Vector2Int( 0, 0 ),
		new Vector2Int( 1, 1 ),
	};

	public CharacterState_TreeDestroy( Character chara, CharacterAnimeManager anime ) : 
		base( chara, anime, CharacterState.TreeDestroy, CharacterStateType.Work )
	{
		;
	}

	public override IEnumerator Routine( object param, bool resumed )
	{
		GameObject obj = (GameObject)param;
		ObstacleTreeManager tree = obj.GetComponent<ObstacleTreeManager>();
		ObjectManager objManager = obj.GetComponent<ObjectManager>();
		// Reserved before moving, so no other cat is sent to the same tree.
		tree.DestroyReserve();

		GotoRunning( objManager, goOffset, false );
		yield return null;

		Vector3 resumePosition = GetPosition();

		Vector3 pos = new Vector3( obj.transform.localPosition.x < GetPosition().x ? 1.2f : -1.2f, 1f, 1f );
		pos = NormalizePosition( pos );

		GotoRunningLiner( objManager.transform.localPosition + pos );
		yield return null;

		Action action = () => {
			tree.SetChopAction();
		};

		// One chop effect for each of frames 3, 9 and 15 of the chop animation.
		CharacterAnimeManager.CALLBACK_INFO[] callbacks = new CharacterAnimeManager.CALLBACK_INFO[]
		{
			new CharacterAnimeManager.CALLBACK_INFO( 3, action ),
			new CharacterAnimeManager.CALLBACK_INFO( 9, action ),
			new CharacterAnimeManager.CALLBACK_INFO( 15, action )
		};

		PlayAnimeAsync( CharaAnime.Chop, callbacks, false );
		yield return null;

		// True when the cat is to the right of the tree, so the fall direction follows the cat's
		// side.
		tree.SetFallsDownAction( GetPosition().x > tree.transform.localPosition.x );

		RunAsyncAndBlockedResume( GladOrFarmCare() );
		yield return null;

		GotoWalkLiner( resumePosition );
		yield return null;
	}
};
