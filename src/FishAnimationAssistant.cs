using UnityEngine;

public class FishAnimationAssistant : MonoBehaviour
{
	public GameObject m_StartRipple;
	public GameObject m_EndRipple;
	private Color[] m_FishColorList = new Color[]{
		new Color(1f, 0.298f, 0.349f, 1f),
		new Color(0f, 0.611f, 1f, 1f),
		new Color(0.808f, 0.565f, 0.961f, 1f),
		new Color(1f, 0.537f, 0.745f, 1f),
		new Color(1f, 0.816f, 0.086f, 1f),
		new Color(1f, 0.184f, 0.078f, 1f)};

	private void Start()
	{
		// Range with ints excludes the upper bound, so every entry can be picked.
		base.GetComponent<exSprite>().color = this.m_FishColorList[UnityEngine.Random.Range(0, this.m_FishColorList.Length)];
	}

	private void Update()
	{
	}

	/// <summary>
	/// These have no caller in these files; they may be animation events.
	/// </summary>
	private void StartRipple()
	{
		this.m_StartRipple.SetActive(true);
	}

	private void EndRipple()
	{
		this.m_EndRipple.SetActive(true);
	}
}
