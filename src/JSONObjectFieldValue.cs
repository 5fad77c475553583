/*
 * Builds a JSON object from key and value pairs kept in a list. Keys are written in insertion
 * order, and a key added twice is written twice.
 */
using System.Collections.Generic;

// Json="{ \"key.0\":value.0, \"key.1\":value.1, ... }", keys in the order they were added
public class JSONObjectFieldValue : IJSONFieldValue
{
	public List< KeyValuePair< string, IJSONFieldValue > > value = new List< KeyValuePair< string, IJSONFieldValue > >();

	public void Add( string key, IJSONFieldValue val )
	{
		this.value.Add( new KeyValuePair< string, IJSONFieldValue >( key, val ) );
	}

	public string Serialize()
	{
		List< string > members = new List< string >();
		foreach( KeyValuePair< string, IJSONFieldValue > kv in this.value )
		{
			// Keys go through JSONStringFieldValue, so quotes and control characters in them are
			// escaped. An empty list gives {}.
			members.Add( new JSONStringFieldValue( kv.Key ).Serialize() + ":" + kv.Value.Serialize() );
		}
		return "{" + string.Join( ",", members.ToArray() ) + "}";
	}
}
