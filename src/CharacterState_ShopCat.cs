using UnityEngine;
using System.Collections;

using System.Collections.Generic;
using System;

/// <summary>
/// Shop cat that idles and may flip to face the other way every two seconds.
/// </summary>
public class CharacterState_ShopCat : CharacterStateBase
{
	public CharacterState_ShopCat( Character chara, CharacterAnimeManager anime ) :
		base( chara, anime, CharacterState.ShopCat, CharacterStateType.Free )
	{
		;
	}

	public override IEnumerator Routine( object param, bool resumed )
	{
		animeManager.PlayLoop( CharaAnime.Wait );
		while( true ){
			// Flips only during Wait, so other animations are not mirrored.
			if( UnityEngine.Random.Range( 0, 100 ) < 50 && animeManager.CurrentAnime == CharaAnime.Wait ){ character.FilpLR(); }
			yield return new WaitForSeconds( 2 );
		}
	}

	public void GoShopCounter( Vector3 counterPosition )
	{
		character.PushRoutine( _GoCounter( counterPosition ) );
	}

	/// <summary>
	/// Fixed route through map ids 223, 221 and 191 to the counter. Then the counter is activated
	/// and the cat is destroyed.
	/// </summary>
	private IEnumerator _GoCounter( Vector3 counterPosition )
	{
		GotoRunningLiner( GetPositionByMapId( 223 ) );
		yield return null;
		GotoRunningLiner( GetPositionByMapId( 221 ) );
		yield return null;
		GotoRunningLiner( GetPositionByMapId( 191 ) );
		yield return null;

		// オフセットはCounterの方で持っている。
		Vector3[] path = new Vector3[]{ counterPosition + new Vector3( 0f, -0.7f, 0f ) };
		GotoRunningLiner( path, true, false );
		yield return null;

		OrderShopPositionManager.sInstance.ActiveCat();

		character.Destroy();
	}
};
