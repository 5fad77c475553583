/*
 * Holds one language's message strings, looked up by numeric id, along with suffix codes indexed
 * by LANGUAGE value.
 */
using UnityEngine;
using System.Collections.Generic;

public class MessageData : DataClassBase
{
	public enum LANGUAGE
	{
		JAPAN = 0,
		ENGLISH,
		KOREAN,
		CHINESE,
		MAX_NUM
	}

	public static readonly string[] language_suffix = 
	{
		"ja",
		"en",
		"kr",
		"ch"
	};
	
	public LANGUAGE language = LANGUAGE.JAPAN;

	public List<string> data = new List<string>();

	public static string GetCurrentSuffix( LANGUAGE lang = LANGUAGE.JAPAN )
	{
		return language_suffix[(int)lang];
	}

	public string GetString(int id)
	{
		// An id at or past the end of the list logs an error and returns an empty string instead
		// of throwing.
		if( id >= this.data.Count )
		{
			Debug.LogError( "Invalid Message Key:" + id );
			return string.Empty;
		}
		return this.data[id];
	}
}
