using UnityEngine;

/// <summary>
/// Hack to keep enums (unreliably) serialized/persisted. It persists fine while the game is running, but may nor may not persist loaded states. In those cases it persists if it's a different state than the first state in the enum.
/// </summary>
[System.Serializable]
public class CharacterStateProperty 
{
	[SerializeField]
	private string enumValueString;
	[SerializeField]
	private CharacterState enumValue;

	public CharacterStateProperty( CharacterState value ) 
	{
		enumValue = value;
		// Stores the name alongside the value.
		enumValueString = value.ToString();
	}

	public override string ToString() {
		return this.enumValue.ToString();
	}
	
	public override int GetHashCode() {
		return this.enumValue.GetHashCode();
	}
	
	public override bool Equals(object obj) {
		CharacterStateProperty other = obj as CharacterStateProperty;
		// Equals and GetHashCode both use only enumValue, so they stay consistent. A boxed
		// CharacterState is not a CharacterStateProperty, so comparing against one returns false.
		return other != null && this.enumValue == other.enumValue;
	}
	
	/// <summary>
	/// Throws NullReferenceException when property is null.
	/// </summary>
	public static implicit operator CharacterState(CharacterStateProperty property) {
		return property.enumValue;
	}
	
	/// <summary>
	/// Each implicit conversion allocates a new instance.
	/// </summary>
	public static implicit operator CharacterStateProperty(CharacterState value) {
		return new CharacterStateProperty(value);
	}
	
	public static implicit operator int(CharacterStateProperty property) {
		return (int) property.enumValue;
	}
}
