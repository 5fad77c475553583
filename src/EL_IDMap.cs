using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Dictionary built from an array, keyed by each value's own ID.
/// </summary>
public class EL_IDMap<T_ID,T_VALUE> : Dictionary<T_ID,T_VALUE>
	where T_ID : IComparable
	where T_VALUE : EL_IDMapValue<T_ID>
{

	readonly T_ID			mInvalidID;


	public EL_IDMap(T_VALUE[] iArray,T_ID iInvalidID)
	{
		mInvalidID = iInvalidID;
		
		for( int idx = 0 ; idx < iArray.Length ; idx++ )
		{
			T_ID id = iArray[ idx ].GetID();

			// Entries whose ID equals the invalid ID are skipped.
			if( id.CompareTo( mInvalidID ) == 0 )
			{
				continue;
			}

			// If an ID appears twice, the first entry wins and later ones are dropped silently
			// instead of throwing.
			if( ContainsKey( id ) )
			{
				continue;
			}

			Add( id , iArray[ idx ] );
		}
	}

	public T_VALUE Get( T_ID iID )
	{
		T_VALUE value;
		if( TryGetValue( iID, out value ) == false )
		{
			// Returns null or default instead of throwing when the key is missing.
			value = default(T_VALUE);
		}
		return value;
	}
}
