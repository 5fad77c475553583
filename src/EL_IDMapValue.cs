/// <summary>
/// A value that EL_IDMap keys by its own ID.
/// </summary>
public interface EL_IDMapValue< T_ID >
{
	T_ID GetID();
}
