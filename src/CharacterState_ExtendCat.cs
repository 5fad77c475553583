using UnityEngine;
using System.Collections;

using System.Collections.Generic;
using System;

/// <summary>
/// Cat that walks to a field being extended, works there until the field reports it is extended,
/// then walks back to its spawn point and is destroyed.
/// </summary>
public class CharacterState_ExtendCat : CharacterStateBase
{
	public class ExtendCatParam
	{
		public ExtendFieldManager extendFieldManager;
		public List<int> walkPointList;
		public Vector3? turnPoint;
		public int extendCharacterId;
		public int signboardId;
		public int fieldId;
	};
		
	private ExtendCatParam param = null;
	private bool setPosition = false;

	public CharacterState_ExtendCat( Character chara, CharacterAnimeManager anime ) :
		base( chara, anime, CharacterState.ExtendCat, CharacterStateType.Free )
	{
		RegisterInterrupt( _IsQuit, _GoBack );
	}

	/// <summary>
	/// signboardId picks the route: 0 and 1 go by turnPoint, 2 and 3 go around by map ids 15 and
	/// 465, 4 picks one of four fixed spots by extendCharacterId. Any other id leaves the path
	/// empty.
	/// </summary>
	public override IEnumerator Routine( object param_, bool resumed )
	{
		param = (ExtendCatParam)param_;
		SetPosition( NormalizePosition( GetPosition() ) );

		// 看板タイプ取得
		int id = param.signboardId;
		Vector3[] path = new Vector3[0];
		// For ids 0 to 3, turnPoint must hold a value and walkPointList must have more than
		// extendCharacterId * 2 entries. Each cat takes every second entry counted from the end,
		// so with 10 entries cat 0 uses index 9 and cat 1 uses index 7.
		if(id == 0 || id == 1)
		{
			path = new Vector3[]
			{
				param.turnPoint.Value, 
				MapController.GetPositionByMapID(param.walkPointList[param.walkPointList.Count - 1 - param.extendCharacterId * 2]) - new Vector3(2f, 1f, 0f),
			};
		}
		else if(id == 2 || id == 3)
		{
			path = new Vector3[]
			{
				GetPositionByMapId( 15 ) + new Vector3( -4f, -2f, -2f ),
				GetPositionByMapId( 465 ) + new Vector3( -0.5f, -0.25f, -0.25f ),
				param.turnPoint.Value,
				MapController.GetPositionByMapID(param.walkPointList[param.walkPointList.Count - 1 - param.extendCharacterId * 2]),
			};
		}
		else if(id == 4)
		{
			// For id 4, an extendCharacterId outside 0 to 3 leaves the path empty.
			switch (param.extendCharacterId) {
				case 0:
					path = new Vector3[]
					{
						GetPositionByMapId( 15 ) + new Vector3( -4f, -2f, -2f ),
						GetPositionByMapId( 375 ),
						GetPositionByMapId( 375 ) + new Vector3( 0.8f, -0.2f, -0.5f )
					};
					break;

				case 1:
					path = new Vector3[]
					{
						GetPositionByMapId( 15 ) + new Vector3( -4f, -2f, -2f ),
						GetPositionByMapId( 375 ),
						GetPositionByMapId( 375 ) + new Vector3( -0.1f, 0.5f, 0.5f )
					};
					break;

				case 2:
					path = new Vector3[]
					{
						GetPositionByMapId( 449 ) + new Vector3( 1f, 0.5f, -0.5f ),
						GetPositionByMapId( 465 ) + new Vector3( -1f, 0.5f, 0.5f )
					};
					break;

				case 3:
					path = new Vector3[]
					{
						GetPositionByMapId( 449 ) + new Vector3( 1f, 0.5f, -0.5f ),
						GetPositionByMapId( 465 ) + new Vector3( 1f, -0.5f, -0.5f )
					};
					break;
			}
		}

		// floatの誤差を無視する
        
		for (int i = 0; i < path.Length; ++ i) {
			path[i] = NormalizePosition(path[i]);
		}

		// On resume the cat is placed at the final point at once and waits a random fraction of a
		// second, which keeps resumed cats from all starting in step.
		if( !resumed ){
			GotoRunningLiner( path, false, false );
			yield return null;
		} else {
			// Throws if the path is empty, which happens for an unlisted signboardId or
			// extendCharacterId.
			SetPosition( path[path.Length - 1] );
			WaitAsync( UnityEngine.Random.value, true );
			yield return null;
		}

		// Set only once the cat is in place, so _IsQuit cannot send it home while it is still
		// walking out.
		setPosition = true;

		// Loops until the interrupt fires: hoe swings for every route except 4, which uses the
		// hammer.
		while( true ){
			if( id != 4 ){ 
				PlayAnimeAsync( CharaAnime.Kuwa, UnityEngine.Random.Range( 5, 15 ), false );
				yield return null;
			}else{ 
				PlayAnimeAsync( CharaAnime.Hammer, UnityEngine.Random.Range( 5, 10 ), false );
				yield return null;
			}

			PlayAnimeAsync( CharaAnime.FarmCare, false );
			yield return null;
		}
	}

	/// <summary>
	/// Interrupt test. It is false until Routine has run and the cat has arrived, then true once
	/// the field is extended.
	/// </summary>
	private bool _IsQuit()
	{
		if( param == null || param.extendFieldManager == null ){ return false; }
		return setPosition && param.extendFieldManager.AlreadyExtended( param.fieldId );
	}

	/// <summary>
	/// Reverses the outbound route, ends at the shared spawn point and destroys the character, so
	/// this state never returns.
	/// </summary>
	private IEnumerator _GoBack()
	{
		Vector3[] path = new Vector3[0];

		int id = param.signboardId;
		PlayAnimeAsync( CharaAnime.GladMute, 3, false );
		yield return null;

		if(id == 0 || id == 1)
		{
			path = new Vector3[]
			{
				param.turnPoint.Value,
				ExtendFieldManager.m_ExtendCharaCreatePoint
			};
		}
		else if(id == 2 || id == 3)
		{
			path = new Vector3[]
			{
				param.turnPoint.Value,
				GetPositionByMapId( 465 ),
				GetPositionByMapId( 15 ) + new Vector3(-4f, -2f, -2f),
				ExtendFieldManager.m_ExtendCharaCreatePoint
			};
		}
		else if(id == 4)
		{
			switch (param.extendCharacterId) {
				case 0:
					path = new Vector3[]
					{
						GetPositionByMapId( 375 ) + new Vector3( -1f, -0.5f, -0.5f ),
						GetPositionByMapId( 15 ) + new Vector3( -4f, -2f, -2f ),
						ExtendFieldManager.m_ExtendCharaCreatePoint
					};
					break;

				case 1:
					path = new Vector3[]
					{
						GetPositionByMapId( 375 ) + new Vector3( 1f, 0.5f, 0.5f ),
						GetPositionByMapId( 15 ) + new Vector3( -4f, -2f, -2f ),
						ExtendFieldManager.m_ExtendCharaCreatePoint
					};
					break;

				case 2:
					path = new Vector3[]
					{
						GetPositionByMapId( 465 ) + new Vector3( 0.5f, 0.25f, 0.25f ),
						GetPositionByMapId( 15 ) + new Vector3( -4f, -2f, -2f ),
						ExtendFieldManager.m_ExtendCharaCreatePoint
					};
					break;

				case 3:
					path = new Vector3[]
					{
						GetPositionByMapId( 465 ) + new Vector3( -0.5f, -0.25f, -0.25f ),
						GetPositionByMapId( 15 ) + new Vector3( -4f, -2f, -2f ),
						ExtendFieldManager.m_ExtendCharaCreatePoint
					};
					break;
			}
		}

		// floatの誤差を無視する
        
		for (int i = 0; i < path.Length; ++ i) {
			path[i] = NormalizePosition(path[i]);
		}

		GotoRunningLiner( path, false, false );
		yield return null;

		// Destroy comes last, after the run home has finished.
		character.Destroy();
	}
}
