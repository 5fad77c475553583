/// <summary>
///		Class for Null.
///		e.g.  value = null
/// </summary>
public class JSONNullFieldValue : IJSONFieldValue
{
	public JSONNullFieldValue()
	{
	}
	
	public string Serialize()
	{
		// Writes the bare JSON literal null, without quotes.
		return "null";
	}
}
