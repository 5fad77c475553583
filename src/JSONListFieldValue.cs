/*
 * Holds a list of JSON values and writes it as a JSON array, joining each element's own Serialize
 * output with commas inside brackets.
 */
using System.Collections.Generic;

// Json="[ value.0, value.1, ... ]"
public class JSONListFieldValue : IJSONFieldValue
{
	public List< IJSONFieldValue > value;

	public JSONListFieldValue()
	{
		this.value = new List< IJSONFieldValue >();
	}

	public JSONListFieldValue( List< IJSONFieldValue > val )
	{
		this.value = val;
	}

	public string Serialize()
	{
		string ret = "[";

		// An empty list gives "[]", and only elements after the first get a leading comma.
		if( this.value.Count > 0 )
		{
			ret += this.value[0].Serialize();
		}

		for( int i=1; i < this.value.Count; ++i )
		{
			ret += "," + this.value[i].Serialize();
		}
		
		return ret + "]";
	}
}
