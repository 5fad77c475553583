/// <summary>
/// Response to a log upload with only the common fields.
/// </summary>
public class LogModel : BaseModel<LogModel>
{
}
