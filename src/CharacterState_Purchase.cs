using UnityEngine;
using System.Collections;

using System.Collections.Generic;

/// <summary>
/// Plays the clacker effect and a five-count cheer after a purchase, then goes back to walking.
/// </summary>
public class CharacterState_Purchase : CharacterStateBase
{
	public CharacterState_Purchase( Character chara, CharacterAnimeManager anime ) :
		base( chara, anime, CharacterState.Purchase, CharacterStateType.Work )
	{
		;
	}

	public override IEnumerator Routine( object param, bool resumed )
	{
		UIController.sInstance.ShowClackerParticle();
		PlayAnimeAsync( CharaAnime.Glad, 5, false );
		yield return null;
		// Hidden only after the animation, so the effect lasts as long as the cheer.
		UIController.sInstance.HideClackerParticle();
		ChangeState( CharacterState.Walk );
	}
};
