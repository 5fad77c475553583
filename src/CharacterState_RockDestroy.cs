using UnityEngine;
using System.Collections;

using System.Collections.Generic;
using System;

/// <summary>
/// Runs to a rock, strikes it twice with the pickaxe, cheers, then returns to where it stood.
/// </summary>
public class CharacterState_RockDestroy : CharacterStateBase
{
	private static readonly Vector2Int[] goOffset = new Vector2Int[]
	{
		new Vector2Int( 0, 0 ),
		new Vector2Int( 1, 1 ),
	};

	public CharacterState_RockDestroy( Character chara, CharacterAnimeManager anime ) : 
		base( chara, anime, CharacterState.RockDestroy, CharacterStateType.Work )
	{
	}

	/// <summary>
	/// Returns false for a missing rock or when DestroyReserve throws, and the state then ends
	/// without moving.
	/// </summary>
	private bool _RockDestroyReserve( RockManager rock )
	{
		if (rock == null) { return false; }
		bool ret = true;

		try 
		{
			rock.DestroyReserve();
		}
		catch ( Exception )
		{
			ret = false;
		}

		return ret;
	}

	public override IEnumerator Routine( object param, bool resumed )
	{
		GameObject obj = (GameObject)param;
		RockManager rock = obj.GetComponent<RockManager>();
		ObjectManager objManager = obj.GetComponent<ObjectManager>();

		if (!_RockDestroyReserve(rock))
		{
			yield break ;
		}

		GotoRunning( objManager, goOffset, false );
		yield return null;

		// Taken after the approach, so the cat returns here and not to where it started.
		Vector3 resumePosition = GetPosition();

		// Stands on the side of the rock facing the cat, 1.2 units out.
		Vector3 pos = new Vector3( obj.transform.localPosition.x < GetPosition().x ? 1.2f : -1.2f, 1f, 1f );
		pos = NormalizePosition( pos );

		GotoRunningLiner( objManager.transform.localPosition + pos );
		yield return null;

		// The first swing only spawns particles. The second starts the destruction.
		PlayAnimeAsync( CharaAnime.Pickaxe, 6, () => {
			rock.CreateParticle();
		} );
		yield return null;

		PlayAnimeAsync( CharaAnime.Pickaxe, 6,() => {
			rock.DestroyStart();
		} );
		yield return null;

		RunAsyncAndBlockedResume( GladOrFarmCare() );
		yield return null;

		GotoWalkLiner( resumePosition );
		yield return null;
	}
};
