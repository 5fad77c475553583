/*
 * Builds the quoted text in a StringBuilder, one character at a time.
 */
using System.Text;

// Json="\"value\"", with quotes, backslashes and control characters escaped
public class JSONStringFieldValue : IJSONFieldValue
{
	public string value;

	public JSONStringFieldValue( string val )
	{
		this.value = val;
	}

	public string Serialize()
	{
		StringBuilder sb = new StringBuilder( "\"" );
		// A null value throws here, since foreach cannot walk a null string.
		foreach( char c in this.value )
		{
			switch( c )
			{
			case '"':  sb.Append( "\\\"" ); break;
			case '\\': sb.Append( "\\\\" ); break;
			case '\n': sb.Append( "\\n" ); break;
			case '\r': sb.Append( "\\r" ); break;
			case '\t': sb.Append( "\\t" ); break;
			default:
				if( c < ' ' )
				{
					sb.Append( "\\u" ).Append( ((int)c).ToString( "x4" ) );
				}
				else
				{
					sb.Append( c );
				}
				break;
			}
		}
		return sb.Append( '"' ).ToString();
	}
}
