using UnityEngine;
using System.Collections;
using System.Linq;

using System.Collections.Generic;
using System;

/// <summary>
/// Waters every growing field of one crop, nearest first, and ends once no growing field of that
/// crop is left.
/// </summary>
public class CharacterState_Farming : CharacterStateBase
{
	private static readonly Vector2Int[] moveOffset = new Vector2Int[]
	{ 
		new Vector2Int( 0, 0 ),
		new Vector2Int( 1, 1 ),
	};

	private ItemList targetItem;

	private FieldManager currentTargetField = null;

	private HashSet<FieldManager> fieldSet;

	public CharacterState_Farming( Character chara, CharacterAnimeManager anime ) :
		base( chara, anime, CharacterState.Farming, CharacterStateType.Work )
	{
		RegisterInterrupt( _IsCompleted, GladAndQuitRoutine );
	}

	public override IEnumerator Routine( object param, bool resumed )
	{
		targetItem = (ItemList)(int)param;
		currentTargetField = null;

		fieldSet = FieldManager.GetGrowingField( targetItem );
		List<FieldManager> nonWateredField = new List<FieldManager>( fieldSet );

		// A resumed cat is set beside a random target field at one of four offsets, or at map id
		// 194 when none are left.
		if( resumed ){
			if( fieldSet.Count > 0 ){
				FieldManager[] fields = new FieldManager[fieldSet.Count];
				fieldSet.CopyTo( fields );
				Vector3 pos = fields[UnityEngine.Random.Range( 0, fields.Length )].transform.localPosition;

				float[] x = { -1.0f, 1.0f, 1.0f, -1.0f};
				float[] y = {  1.5f, 1.5f, 0.5f,  0.5f};
				int i = UnityEngine.Random.Range( 0, x.Length );
				SetNormalizePosition( pos + new Vector3( x[i], y[i], 0 ) );

			} else {
				SetPosition( GetPositionByMapId( 194 ) );
			}
		}

		while( true ){
			currentTargetField = null;

			// 一番近いまだ水が撒かれていないフィールドを探す。
			float nearFieldDistance = float.MaxValue;
			Vector3 pos = GetPosition();
			int nearFieldIndex = -1;

			// Fields that have moved past Sowing_1 are dropped from the list. The index is stepped
			// back so the next entry is not skipped.
			for( int i = 0; i < nonWateredField.Count; ++ i ){
				FieldManager field = nonWateredField[i];

				// それ以上の状態のフィールドは処理対象外
				if (field.m_State != FieldManager.FieldState.Sowing_1)
				{
					nonWateredField.RemoveAt(i);
					i--;
					continue;
				}
				// Measured from points two units to each side of the cat, and the nearer one
				// counts. These are squared lengths.
				float distance = Mathf.Min( 
						( ( pos + new Vector3( -2f, 1f ) ) - field.transform.localPosition ).sqrMagnitude,
						( ( pos + new Vector3(  2f, 1f ) ) - field.transform.localPosition ).sqrMagnitude
				);

				if( nearFieldDistance > distance )	// Distanceだが、ベクトルの長さではないため、ルートは外している
				{
					nearFieldIndex		= i;
					nearFieldDistance	= distance;
					currentTargetField	= field;
				}
			}

			if( nearFieldIndex >= 0 ){
				nonWateredField.RemoveAt( nearFieldIndex );
			}

			// Once the list is used up it is refilled from fieldSet, so the cat keeps going round
			// until fieldSet empties.
			if( currentTargetField == null ){
				// すべてのフィールドに水を撒き終わっている状態であれば
				if (fieldSet.Count == 0) break;

				nonWateredField.Clear();
				nonWateredField.AddRange( fieldSet );
				yield return null;
				continue;
			}

			ObjectManager objManager = currentTargetField.GetComponent<ObjectManager>();

			RegisterMoveTarget( objManager );

			// The distance is squared, so 100 means about 10 units: farther than that the cat
			// runs, otherwise it walks.
			if( nearFieldDistance > 100.0f ){
				GotoRunning( objManager, moveOffset, false );
			} else {
				GotoWalk( objManager, moveOffset );
			}

			yield return null;

			// 再チェック。移動中に水撒かれた場合とかもありえるので。
			if( currentTargetField.m_State == FieldManager.FieldState.Sowing_1 ){
				RunAsyncAndBlockedResume( Watering( currentTargetField ) );
				yield return null;
			}

			UnregisterMoveTarget();

			// When only one field is left and it still needs water, the cat walks over the top to
			// the other side and waters it again.
			if( currentTargetField.m_State == FieldManager.FieldState.Sowing_1 &&  fieldSet.Count == 1)
			{
				Vector3 basePosition = currentTargetField.transform.localPosition;
				Vector3 up = basePosition + new Vector3( 0f, 2f );
				Vector3 opposite = basePosition.x < GetPosition().x ? new Vector3( -2f, 1f ) : new Vector3( 2f, 1f );
				GotoWalkLiner( new Vector3[]{ up, basePosition + opposite } );
				yield return null;

				RunAsyncAndBlockedResume( Watering( currentTargetField ) );
				yield return null;

				opposite.x = -opposite.x;
				GotoWalkLiner( new Vector3[]{ up, basePosition + opposite } );
				yield return null;
            }
        }
	}

	/// <summary>
	/// Interrupt test: completes as soon as fieldSet holds no fields, even in the middle of a move.
	/// </summary>
	private bool _IsCompleted()
	{
		return ( fieldSet != null && fieldSet.Count <= 0 );
	}
};
