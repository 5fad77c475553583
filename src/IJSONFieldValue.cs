/// <summary>
/// One JSON value; Serialize gives its JSON text.
/// </summary>
public interface IJSONFieldValue
{
	string Serialize();
}
