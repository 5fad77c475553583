using UnityEngine;
using System.Collections;

using System.Collections.Generic;

/// <summary>
/// Cat that runs to a processing facility and stays there while it bakes. EndWorking releases it.
/// </summary>
public class CharacterState_Facility : CharacterStateBase
{
	private ProcessingFacilityManager facility = null;
	private ObjectManager objManager = null;

	public CharacterState_Facility( Character chara, CharacterAnimeManager anime ) :
		base( chara, anime, CharacterState.Facility, CharacterStateType.Work )
	{
		;
	}

	public override IEnumerator Routine( object param, bool resumed )
	{
		GameObject obj = (GameObject)param;
		facility = obj.GetComponent<ProcessingFacilityManager>();
		objManager = obj.GetComponent<ObjectManager>();
		RegisterMoveTarget( objManager );
		if( ! resumed ){
			GotoRunning( objManager, facility.GoCatTarget, false );
			yield return null;
		}

		// If baking has already ended on arrival, the cat goes back to walking instead of standing
		// still.
		if( !facility.IsBaking ){
			ChangeState( CharacterState.Walk );
			yield return null;
		}

		character.Stop();

		if( !resumed ){
			// Skipped on resume so the facility does not start a second walk animation.
			facility.PlayWalkAnimation( character );
		}

		// Idles until EndWorking changes the state from outside.
		while( true ){
			yield return null;
		}
	}

	public void EndWorking()
	{
		// Puts the cat back at the facility approach point before it resumes walking.
		SetPosition( NormalizePosition( objManager.transform.localPosition + facility.GoCatTarget ) );
		ChangeState( CharacterState.Walk );
		character.Restart();
	}
};
