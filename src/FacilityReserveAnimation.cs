using UnityEngine;

public class FacilityReserveAnimation : MonoBehaviour
{
	public enum UIState
	{
		NONE = -1,
		STARTOPEN,
		OPEN,
		CLOSE,
	}

	private FacilityReserveAnimation.UIState m_UIState;

	private Vector3 m_ClosedPosition;

	private Vector3 m_OpenedPosition;

	private float m_DeltaTime;

	private void Start()
	{
		this.m_OpenedPosition = base.transform.localPosition;
		// The closed position is 180 units below where the panel sits at start.
		this.m_ClosedPosition = new Vector3(this.m_OpenedPosition.x, this.m_OpenedPosition.y - 180f, this.m_OpenedPosition.z);
	}

	private void Update()
	{
		switch (this.m_UIState) {
		case FacilityReserveAnimation.UIState.STARTOPEN:
			this.OpenUIAnimation();
			break;
		}
	}

	public void StartOpen()
	{
		this.m_UIState = FacilityReserveAnimation.UIState.STARTOPEN;
	}

	public void OpenUIAnimation()
	{
		// Slides up over 0.25 s.
		this.m_DeltaTime += Time.deltaTime * 4f;
		base.transform.localPosition = Vector3.Lerp(this.m_ClosedPosition, this.m_OpenedPosition, this.m_DeltaTime);
		if (this.m_DeltaTime >= 1f) {
			this.m_DeltaTime = 0f;
			this.m_UIState = FacilityReserveAnimation.UIState.OPEN;
		}
	}

	/// <summary>
	/// Snaps shut without animation and leaves the state alone, so StartOpen must be called again
	/// to reopen.
	/// </summary>
	public void Close()
	{
		base.transform.localPosition = this.m_ClosedPosition;
	}
}
