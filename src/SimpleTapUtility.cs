using UnityEngine;
using System.Collections.Generic;

public class SimpleTapUtility
{
	private List<Camera> cameras = new List<Camera>();
	public bool EnabledTap = true;
	private List<SimpleTapObject> touchingObject = new List<SimpleTapObject>();
	private Vector3 prevPosition = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue);
	private TouchPhase prevPhase = TouchPhase.Canceled;

	public delegate void TapDelegate(GameObject obj);
	public event TapDelegate OnTapBegin;
	public event TapDelegate OnTapEnd;

	public void AddCamera(Camera camera)
	{
		if(camera == null)
		{
			return;
		}

		cameras.Add(camera);
	}

	private bool _Tap(out Vector3 outPos, out TouchPhase outPhase)
	{
		var phase = TouchPhase.Ended;
		var pos = Vector3.zero;
		var result = true;

		if(Input.touchCount > 0)
		{
			phase = Input.GetTouch(0).phase;
			pos = Input.GetTouch(0).position;
		}
		else
		{
			result = false;
		}

		outPos = pos;
		outPhase = phase;
		prevPhase = phase;
		return result;
	}

	/// <summary>
	/// Call once per frame: objects still hit get Touching, newly hit get TouchStart, no-longer-hit
	/// get TouchEnd.
	/// </summary>
	public void CheckTouch()
	{
		if(!EnabledTap)
		{
			return;
		}

		Vector3 pos;
		TouchPhase phase;
		var updateSimpleTapObjects = new List<SimpleTapObject>();

		// Only the first touch is read; with no touch, Ended or Canceled, the hit list stays empty
		// so every touching object ends.
		if(_Tap(out pos, out phase) && (phase != TouchPhase.Canceled && phase != TouchPhase.Ended))
		{
			foreach(var c in cameras)
			{
				if(c == null)
				{
					continue;
				}

				var ray = c.ScreenPointToRay(pos);
				// RaycastAll reports every collider on the ray, so overlapping tappable objects
				// all receive events.
				RaycastHit[] rhs = Physics.RaycastAll(ray);
				foreach(var rh in rhs)
				{
					var obj = rh.collider.gameObject;
					var stapObj = obj.GetComponent<SimpleTapObject>();
					if(stapObj == null)
					{
						continue;
					}
					updateSimpleTapObjects.Add(stapObj);
				}
			}
		}

		var endSimpleTapObjects = new List<SimpleTapObject>();
		foreach(var sc in touchingObject)
		{
			if(sc == null)
			{
				continue;
			}

			int index = updateSimpleTapObjects.IndexOf(sc);
			if(index != -1)
			{
				sc.Touching();
				// Removed so the object is not started again as a new touch below.
				updateSimpleTapObjects.RemoveAt(index);
			}
			else
			{
				sc.TouchEnd();
				endSimpleTapObjects.Add(sc);
			}
		}
		// Adding null also purges entries whose objects were destroyed; Remove drops one match per
		// call.
		endSimpleTapObjects.Add(null);
		foreach(var stapObj in endSimpleTapObjects)
		{
			touchingObject.Remove(stapObj);
		}

		foreach(var uso in updateSimpleTapObjects)
		{
			if(uso == null)
			{
				continue;
			}
			uso.TouchStart();
			touchingObject.Add(uso);
		}
	}
}
