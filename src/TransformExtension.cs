using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public static class TransformExtension
{
	public static void AddChild(this Transform parent, Transform child, bool keepLocalValues = true)
	{
		if(child == null)
		{
			return;
		}

		// Setting parent keeps world pose and rewrites local values, so they are saved and
		// restored.
		if(keepLocalValues)
		{
			var childPos = child.localPosition;
			var childRot = child.localRotation;
			var childScale = child.localScale;
			
			child.parent = parent;
			child.localPosition = childPos;
			child.localRotation = childRot;
			child.localScale = childScale;
		}
		else
		{
			child.parent = parent;
		}
	}

	public static IEnumerable<Transform> GetChildren(this Transform parent)
	{
		// Null parent yields null, not an empty sequence.
		if(parent == null)
		{
			return null;
		}

		var list = new List<Transform>();
		for(var i = 0; i < parent.childCount; i++)
		{
			list.Add(parent.GetChild(i));
		}
		return list;
	}

	public static void SetLocalX(this Transform t, float x)
	{
		var v = t.localPosition;
		v.x = x;
		t.localPosition = v;
	}

	public static void SetLocalY(this Transform t, float y)
	{
		var v = t.localPosition;
		v.y = y;
		t.localPosition = v;
	}

	public static void SetLocalZ(this Transform t, float z)
	{
		var v = t.localPosition;
		v.z = z;
		t.localPosition = v;
	}

	public static void SetWorldPosZ(this Transform t, float z)
	{
		var v = t.position;
		v.z = z;
		t.position = v;
	}

	/// <summary>
	/// Reparents then resets local scale to one and position to zero; rotation is left as is.
	/// </summary>
	public static void SetLocalInit(this Transform t, Transform p)
	{
		t.parent = p;
		t.localScale = Vector3.one;
		t.localPosition = Vector3.zero;
	}
}
