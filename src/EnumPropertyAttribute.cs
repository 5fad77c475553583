using System.Collections.Generic;
using System;
using UnityEngine;

/// <summary>
/// スクリプトからunity上でEnumを触れるようにします。<see cref="InspecterEnumProperty"/>
/// </summary>
public class EnumPropertyAttribute : PropertyAttribute {

	public readonly System.Type enumType;
	public readonly Dictionary<string, int> name2index;

	public readonly string[] index2name;

	public EnumPropertyAttribute(string enumTypeName){
		// The name has to resolve through Type.GetType, otherwise enumType is null and GetValues
		// throws.
		enumType = System.Type.GetType(enumTypeName);

		name2index = new Dictionary<string, int>();
		List<string> enumsNames = new List<string>();
		foreach (var enumValue in Enum.GetValues(enumType)) {
			
			var name = enumValue.ToString();
			// The index is the position in declaration order, not the enum value. Names repeated
			// for equal values make Add throw.
			name2index.Add(name, enumsNames.Count);
			enumsNames.Add(name);
		}
		index2name = enumsNames.ToArray(); 
	}

}
