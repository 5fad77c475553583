using UnityEngine;

public class FacilityButton : MonoBehaviour
{
	private Vector3 m_DefPos;

	private Vector3 m_DefRotation;

	private Vector3 m_DefScale = Vector3.one;

	private void Start()
	{
	}

	private void Update()
	{
	}

	public void SetDefaultPos(Transform button)
	{
		this.m_DefPos = button.localPosition;
		// Stores the given transform's pose, then copies it onto this object.
		this.m_DefScale = button.localScale;
		this.m_DefRotation = button.localEulerAngles;
		this.ResetButtonStyle();
	}

	private void ResetButtonStyle()
	{
		base.transform.localPosition = this.m_DefPos;
		base.transform.localScale = this.m_DefScale;
		base.transform.localEulerAngles = this.m_DefRotation;
	}

	public void ButtonSelect()
	{
		Animation animation = base.GetComponent<Animation>();
		animation.Play("ButtonSelect");
		// Selected sits 5 units nearer the camera, unselected 3, so a selected button draws in
		// front of the others.
		base.transform.localPosition = this.m_DefPos + new Vector3(0f, 0f, -5f);
	}

	public void ButtonUnSelect()
	{
		Animation animation = base.GetComponent<Animation>();
		animation.Play("ButtonUnSelect");
		base.transform.localPosition = this.m_DefPos + new Vector3(0f, 0f, -3f);
	}
}
