/// <summary>
/// Response with no fields beyond the common ones.
/// </summary>
public class EmptyModel : BaseModel<EmptyModel>
{
}
