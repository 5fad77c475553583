using UnityEngine;
using System.Collections;

using System.Collections.Generic;
using System;

/// <summary>
/// Sleeps for a random time. A tap wakes it angry or surprised, and it may fall back asleep.
/// </summary>
public class CharacterState_Sleep : CharacterStateBase
{
	private bool backToSleeping = false;

	public CharacterState_Sleep( Character chara, CharacterAnimeManager anime ) : 
		base( chara, anime, CharacterState.Sleep, CharacterStateType.Play )
	{
		RoutineTraits = Character.ROUTINE_TRAITS.DelayMovedState;
		DefaultTapReaction = TapReactionContext.CreateRoutine( _TapReaction );
		// If the cat ends up where it cannot move, it jumps to open space.
		RegisterInterrupt( IsNotMovable, JumpToSpaceRoutine );
	}

	public override IEnumerator Routine( object param, bool resumed )
	{
		PlayAnimeAsync( CharaAnime.SleepBegin, false );
		yield return null;

		// Runs again only when a tap set backToSleeping, which also stops the current sleep.
		do {
			backToSleeping = false;
			PlaySleepingAnimeWithRequestingAbort(
				UnityEngine.Random.Range( Param.MinSleepTime, Param.MaxSleepTime ),
				() => { return backToSleeping; }
			);
			yield return null;
		} while( backToSleeping && !RequestingAbort() );

		PlayAnimeAsync( CharaAnime.SleepEnd, false );
		yield return null;

		QuitCurrentState();
	}

	private IEnumerator _TapReaction()
	{
		CharaAnime currentAnime = animeManager.CurrentAnime;
		// Taps during the wake-up animation are ignored.
		if( currentAnime == CharaAnime.SleepEnd ){ yield break; }

		if( UnityEngine.Random.Range( 0, 100 ) < Param.AngryInSleeping ){
			PlayAnimeAsync( CharaAnime.Angry, true );
		} else {
			PlayAnimeAsync( CharaAnime.Surprise, true );
		}
		yield return null;

		if( RequestingAbort() ){
			QuitCurrentState();
			yield break;
		}

		// Falling back asleep sets the flag that makes Routine start a new sleep cycle.
		if( UnityEngine.Random.Range( 0, 100 ) < Param.ReSleep ){
			PlayAnimeAsync( CharaAnime.SleepBegin, false );
			backToSleeping = true;
			yield return null;
		} else {
			QuitCurrentState();
			yield return null;
		}
	}
};
