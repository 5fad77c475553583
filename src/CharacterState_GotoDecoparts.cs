using UnityEngine;
using System.Collections;

using System.Collections.Generic;
using System;

/// <summary>
/// Walks to a free entry point of a decoration and uses it. It gives up, gets angry or sleeps when
/// none is free.
/// </summary>
public class CharacterState_GotoDecoparts : CharacterStateBase
{
	public class DecopartsParam
	{
		public readonly ObjectManager	Obj;
		public DecopartsParam( ObjectManager obj )
		{
			Obj		= obj;
		}
	};

	private object busyInterruptHandle = null;

	private Vector3 entryPoint = new Vector3( float.MaxValue, float.MaxValue, float.MaxValue );
	private int entryPointIndex = -1;
	private DecopartsManager decoparts = null;

	public CharacterState_GotoDecoparts( Character chara, CharacterAnimeManager anime ) : 
		base( chara, anime, CharacterState.GotoDecoparts, CharacterStateType.Free )
	{
		RoutineTraits = Character.ROUTINE_TRAITS.DelayMovedState;
		RegisterInterrupt( RequestingAbort, _AbortRoutine );
		// Fires during the last straight leg of the move if the chosen entry gets taken. Clearing
		// the index makes Routine pick again.
		busyInterruptHandle = RegisterInterruptImmediateAction( _IsBusyAndVisiable, _FaildUse );
	}

	private bool _IsBusy()
	{
		// Reports not busy when no entry has been chosen.
		if( decoparts == null || entryPointIndex == -1 ){ return false; }
		return ( decoparts.IsAllBusy() || decoparts.IsBusyByEntryPoint( entryPointIndex ) );
	}

	/// <summary>
	/// Picks the free entry nearest to the cat in the decoration's local space, after RevisionTurn.
	/// It returns false when every entry is busy.
	/// </summary>
	private bool _GetNearEntryPoint( out Vector3 entryPoint )
	{
		entryPoint = Vector3.zero;

		if( decoparts == null || decoparts.IsAllBusy() ){ return false; }

		Vector3[] entryPoints = decoparts.GetEntryPoints();

		Vector3 target = GetPosition() - decoparts.transform.localPosition;

		float nowdist = float.MaxValue;
		Vector3 eTarget = Vector3.zero;
		int eTargetIndex = -1;
		for( int i = 0; i < entryPoints.Length; ++ i ){
			if( decoparts.IsBusyByEntryPoint( i ) ){ continue; }

			float distanceSq = ( target - decoparts.RevisionTurn( entryPoints[i] ) ).sqrMagnitude;
			if( distanceSq > nowdist ){ continue; }

			eTarget			= entryPoints[i];
			nowdist			= distanceSq;
			eTargetIndex	= i;
		}

		// Still MaxValue means no free entry was found.
		if( nowdist == float.MaxValue ){ return false; }

		entryPoint		= eTarget;
		entryPointIndex	= eTargetIndex;

		return true;
	}

	public override IEnumerator Routine( object param_, bool resumed )
	{
		DecopartsParam param = (DecopartsParam)param_;

		decoparts = param.Obj.GetComponent<DecopartsManager>();
		if( decoparts == null ){ QuitCurrentState(); yield return null; }

		if( !decoparts.CanUsing() ){ QuitCurrentState(); yield return null; }

		RegisterMoveTarget( param.Obj );

		while( true ){
			if( !_GetNearEntryPoint( out entryPoint ) ){
				UnregisterMoveTarget();
				RunAsyncAndBlockedResume( _NoUseRoutine() );
				yield return null;
			}

			GotoRunning( param.Obj, entryPoint, false );
			yield return null;

			if( IsObjectDestroyed() ){
				PlayAnimeAsync( CharaAnime.Angry, false );
				QuitCurrentState();
				yield return null;
			}

			// Another cat took the entry during the move, so search again.
			if( decoparts.IsBusyByEntryPoint( entryPointIndex ) ){ continue; }

			// 小数点まで合わせないと演出が崩れるので・・・
			if( !IsAdjusted( (Vector2)( decoparts.transform.localPosition + entryPoint ) ) ){ continue; }

			break;
		}

		UnregisterMoveTarget();

		ResetUseDecoparsTime();
		if( !RequestingAbort() ){ TryUseDecoparts(); }

		QuitCurrentState();
		yield break;
	}

	public IEnumerator _AbortRoutine()
	{
		PlayAnimeAsync( CharaAnime.Angry, false );
		yield return null;
		QuitCurrentState();
	}

	public bool _IsBusyAndVisiable()
	{
		if( !MoveOnLastLinear ){ return false; }

		return _IsBusy();
	}

	public void _FaildUse()
	{
		ResetMove();
		entryPointIndex = -1;
	}

	public IEnumerator _NoUseRoutine()
	{
		// Always angry when there is no decoration. Otherwise the Param value sets the chance out
		// of 100.
		if( decoparts == null || UnityEngine.Random.Range( 0, 100 ) < Param.AngryInNouseDecoparts ){
			PlayAnimeAsync( CharaAnime.Angry, false );
			yield return null;
		}

		if( UnityEngine.Random.Range( 0, 100 ) < Param.SleepInNouseDecoparts && DoesPossiableSleep() ){
			ChangeState( CharacterState.Sleep );
			yield break;
		}

		QuitCurrentState();
		yield break;
	}
};
