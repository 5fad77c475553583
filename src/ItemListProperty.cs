using System;
using UnityEngine;

[Serializable]
public class ItemListProperty
{
    /// <summary>
    /// The name is stored next to the value so the Inspector can show it; only enumValue is read
    /// back.
    /// </summary>
    [SerializeField]
    string enumValueString;
    [SerializeField]
    ItemList enumValue;

    public ItemListProperty(ItemList value)
    {
        enumValue = value;
        enumValueString = value.ToString();
    }

    public override string ToString()
    {
        return enumValue.ToString();
    }

    public override int GetHashCode()
    {
        return enumValue.GetHashCode();
    }

    public override bool Equals(object obj)
    {
        // Equality and hash use enumValue only, so two instances of the same item are
        // interchangeable in sets and dictionaries.
        return (obj as ItemListProperty) != null && enumValue == (obj as ItemListProperty).enumValue;
    }

    /// <summary>
    /// Converting a null property throws NullReferenceException.
    /// </summary>
    public static implicit operator ItemList(ItemListProperty property)
    {
        return property.enumValue;
    }

    public static implicit operator ItemListProperty(ItemList value)
    {
        return new ItemListProperty(value);
    }

    public static implicit operator int(ItemListProperty property)
    {
        return (int)property.enumValue;
    }
}
