using UnityEngine;

[ExecuteInEditMode]
public class ScreenPlacement : MonoBehaviour
{
	public enum HORIZONTAL_ALIGN
	{
		NONE,
		SCREEN_LEFT,
		SCREEN_RIGHT,
		SCREEN_CENTER
	}

	public enum VERTICAL_ALIGN
	{
		NONE,
		SCREEN_TOP,
		SCREEN_BOTTOM,
		SCREEN_CENTER
	}

	public Camera m_Camera;

	public HORIZONTAL_ALIGN m_HorizontalState;

	public VERTICAL_ALIGN m_VerticalState;

	public Vector3 m_ScreenPosition;

	public Vector3 m_DefaultPosition;

	private Vector2 m_ScreenSize;

	private Vector3 m_ViewportPosition;

	private Vector3 m_WorldPosition;

	[SerializeField]
	private bool updateAlways;

	[SerializeField]
	private bool enabledZ = true;

	protected void Awake()
	{
		_Reposition();
	}

	private void _Reposition()
	{
		float x = 0f;
		float y = 0f;
		// NONE leaves the coordinate at 0, which is the same as left or bottom.
		switch (m_HorizontalState)
		{
		case HORIZONTAL_ALIGN.SCREEN_LEFT:
			x = 0f;
			break;
		case HORIZONTAL_ALIGN.SCREEN_RIGHT:
			x = 1f;
			break;
		case HORIZONTAL_ALIGN.SCREEN_CENTER:
			x = 0.5f;
			break;
		}
		switch (m_VerticalState)
		{
		case VERTICAL_ALIGN.SCREEN_TOP:
			y = 1f;
			break;
		case VERTICAL_ALIGN.SCREEN_BOTTOM:
			y = 0f;
			break;
		case VERTICAL_ALIGN.SCREEN_CENTER:
			y = 0.5f;
			break;
		}
		// With no camera assigned the transform is left untouched; the alignment switches above
		// still run but their result is discarded.
		if (!(m_Camera == null))
		{
			m_ViewportPosition = new Vector3(x, y, 0f);
			m_WorldPosition = m_Camera.ViewportToWorldPoint(m_ViewportPosition);
			if (enabledZ)
			{
				// The Z offset applies only to m_ScreenPosition.z, not the camera's world Z, so
				// depth is fixed per object regardless of camera distance.
				m_DefaultPosition = new Vector3(m_WorldPosition.x + m_ScreenPosition.x, m_WorldPosition.y + m_ScreenPosition.y, m_ScreenPosition.z - 500f);
			}
			else
			{
				m_DefaultPosition = new Vector3(m_WorldPosition.x + m_ScreenPosition.x, m_WorldPosition.y + m_ScreenPosition.y, base.transform.position.z);
			}
			base.transform.position = m_DefaultPosition;
		}
	}

	protected void Update()
	{
		// In the editor this runs every frame so edits to alignment show live; at runtime only
		// when updateAlways is set, otherwise once from Awake.
		if (!Application.isPlaying || updateAlways)
		{
			_Reposition();
		}
	}
}
