// Json="value" as written: a number, true or false
public class JSONLiteralFieldValue : IJSONFieldValue
{
	public string value;

	public JSONLiteralFieldValue( string val )
	{
		this.value = val;
	}

	public string Serialize()
	{
		return this.value;
	}
}
