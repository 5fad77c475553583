using UnityEngine;
using System;

public class GameString : EL_Singleton<GameString>
{
    [Serializable]
	public class LocalStrings : EL_IDMapValue<string>, IComparable<LocalStrings>
	{
        public bool IsWord = false;
		public string			ID = string.Empty;
        public string[] Strings = new string[4];

		public LocalStrings()
		{
			for( int idx = 0 ; idx < 4 ; idx++ )
			{
				Strings[ idx ] = string.Empty;
			}
		}

		public string GetID()
		{
			return ID;
		}
		public int CompareTo( LocalStrings other ) {
			return ID.CompareTo( other.ID );
		}

	}
	
	public float[] characterSpacings;
	public float[] lineSpacings;
	public LocalStrings[] Strings;


	static LocalStrings[]		sStrings	= null;
	static EL_IDMap<string,LocalStrings>		sStringMap;
	static int					sIndex;


	public static void SetIndex( int iIndex ){
		sIndex = iIndex;
	}
	
	public static int GetIndex(){
		return sIndex;
	}

	public static string GetString( string iID, bool haveAppend = false, bool size = true, bool orNull = true )
	{
        bool isWord;
        string retStr = _GetString( iID, out isWord, haveAppend, size ) ?? (orNull ? null : iID);
        // Single words in English drop the plural markers and are shown in capitals.
        if (Property.IsEN() && isWord)
        {
            retStr = retStr.Replace("(s)", string.Empty);
            retStr = retStr.Replace("(es)", string.Empty);
            retStr = retStr.ToUpper();
        }
        return retStr;
	}

    public static string GetStringInSentence(string iID, bool useKana = false, bool size = true)
    {
        bool isWord;    // This parameter isn’t used.
        return _GetString(iID, out isWord, useKana, size);
    }

    private static string _GetString(string iID, out bool isWord, bool useKana, bool size)
    {
        isWord = false;

        if (!sStringMap.ContainsKey(iID))
        {
            return null;
        }

        // Uses the "<id>_r" variant only when it exists and falls back to the plain entry
        // otherwise.
        useKana = useKana && sStringMap.ContainsKey(iID + "_r");
        LocalStrings String = sStringMap[useKana ? iID + "_r" : iID];

        isWord = String.IsWord;
        // sIndex is the language column. If it is out of range the result is null, the same as for
        // an unknown key.
        if (sIndex >= String.Strings.Length)
        {
            return null;
        }

        string aStr = String.Strings[sIndex];
        aStr = aStr.Replace("\\n", "\n").Replace("<C>", ",").Trim();
        // An underscore in the data means a line break, so literal underscores cannot appear in
        // the text.
        aStr = aStr.Replace("_", "\r\n");

        if (useKana && Property.IsJP())
        {
            int idx = aStr.IndexOf("(");

            if (idx >= 0 && size)
            {
                // Shrinks everything from the first "(" to the end, e.g. a reading in parentheses,
                // to size 24.
                aStr = aStr.Insert(idx, "<size='24'>") + "</size>";
            }
        }

        return aStr;
    }

    public static string GetAllString()
    {
        var tmp = string.Empty;

        foreach ( var value in sStrings )
        {
            tmp += value.Strings[ 0 ];
        }

        return tmp;
    }

    protected override void Initialize()
    {
    	sStrings = Strings;
    	// An empty ID marks an invalid entry, and those entries are left out of the lookup.
    	sStringMap = new EL_IDMap<string,LocalStrings>( sStrings, string.Empty );
    	sIndex = (int)Property.LanguageIndex;;
    	// Disabled because it only serves static lookups and needs no per-frame updates.
    	enabled = false;
    }

    public static int GetStringLength(string iID)
    {
        if (!sStringMap.ContainsKey(iID))
        {
            return -1;
        }

        LocalStrings String = sStringMap[iID];

        // Applies the same cleanup as _GetString except the underscore expansion, so the length
        // can differ from the displayed text.
        if (sIndex >= String.Strings.Length)
        {
            return -1;
        }

        string aStr = String.Strings[sIndex];
        aStr = aStr.Replace("\\n", "\n").Replace("<C>", ",").Trim();
        return aStr.Length;
    }
}
