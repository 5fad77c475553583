using UnityEngine;

// Platform independent screen placement
[ExecuteInEditMode]
public class UICameraScreenPlacement : ScreenPlacement
{
    /// <summary>
    /// Finds the camera by the name "UICamera" before the base setup runs, which needs it.
    /// </summary>
    void Awake()
    {
        m_Camera = GameObject.Find("UICamera").camera;
				
	    base.Awake();
    }
}
