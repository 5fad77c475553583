using UnityEngine;

/// <summary>
/// Base for data assets. DATA_VERSION stamps the data format.
/// </summary>
public class DataClassBase : ScriptableObject {
	public int	DATA_VERSION;
}
