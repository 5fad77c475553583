using UnityEngine;

public class SimpleTapObject : MonoBehaviour
{
	[SerializeField] public GameObject targetObject;
	[SerializeField] public string touchStart;
	[SerializeField] public string touching;
	[SerializeField] public string touchEnd;

	/// <summary>
	/// Does nothing without a target or method name; SendMessage passes this object as the
	/// argument.
	/// </summary>
	private void _Callback(string method)
	{
		if(targetObject == null || string.IsNullOrEmpty(method))
		{
			return;
		}
		targetObject.SendMessage(method, gameObject);
	}

	public void TouchStart()
	{
		_Callback(touchStart);
	}
	public void Touching()
	{
		_Callback(touching);
	}
	public void TouchEnd()
	{
		_Callback(touchEnd);
	}
}
