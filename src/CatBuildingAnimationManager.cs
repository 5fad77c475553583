using UnityEngine;

public class CatBuildingAnimationManager : MonoBehaviour
{
	public BuildingCoverAnimationManager m_Cover;

	private exSpriteAnimation m_CatAnimation;
	private bool m_AnimationFlag;
	private float m_Timer;
	private Vector3 m_UpPosition = new Vector3(1.7f, 11.8f, -0.05f);
	private Vector3 m_DownPosition = new Vector3(1.7f, 9f, -0.05f);

	private void Awake()
	{
		this.m_CatAnimation = base.GetComponent<exSpriteAnimation>();
	}

	private void Update()
	{
		if (this.m_AnimationFlag) {
			this.CatStartAnimation();
		}
	}

	public void SetAnimationFlag()
	{
		this.m_AnimationFlag = true;
	}

	public void Turn()
	{
		// Mirrors both positions on x only; calling Turn twice restores the originals.
		Vector3 mirrorX = new Vector3(-1f, 1f, 1f);
		this.m_UpPosition = Vector3.Scale(this.m_UpPosition, mirrorX);
		this.m_DownPosition = Vector3.Scale(this.m_DownPosition, mirrorX);
	}

	public void SetHammerAnimation()
	{
		base.transform.localPosition = this.m_UpPosition;
		this.m_Timer = 0f;
		this.m_AnimationFlag = false;
		this.HammerAnimation();
	}

	private void CatStartAnimation()
	{
		this.m_Timer += Time.deltaTime;
		// Rises from the down to the up position over exactly one second; the clamp keeps the last
		// frame from overshooting.
		base.transform.localPosition = Vector3.Lerp(this.m_DownPosition, this.m_UpPosition, Mathf.Clamp01(this.m_Timer));
		if (this.m_Timer > 1f) {
			this.SetHammerAnimation();
		}
	}

	private void HammerAnimation()
	{
		this.m_CatAnimation.Play("build_1");
		Transform hammer = base.transform.FindChild("Hammer");
		if (hammer != null) {
			hammer.gameObject.SetActive(true);
			base.transform.FindChild("Hammer").GetComponent<exSpriteAnimation>().Play("hammeLoop");
			// Flips the hammer and the cat together so they stay facing the same way; each call
			// toggles the flip, so repeated calls alternate direction.
			hammer.GetComponent<exSprite>().HFlip();
		}
		base.GetComponent<exSprite>().HFlip();
	}

	/// <summary>
	/// Has no caller in these files; it may be an animation event on the build clip.
	/// </summary>
	private void Hit()
	{
		this.m_Cover.AnimateChildren(this.m_Cover.transform);
	}
}
