using UnityEngine;

public class LoadingMeter : MonoBehaviour
{
	[UnityEngine.SerializeField]
	private TextMeshHelper parsentText;
	
	[UnityEngine.SerializeField]
	private exSpriteBorder meterSprite;
	
	[UnityEngine.SerializeField]
	private GameObject loading;
	
	
	
	public void Awake()
	{
		loading.SetActive(false);
	}
	
	public void SetMeter(float p)
	{
		p = Mathf.Clamp01(p);
		// The loading indicator shows only while progress is strictly between 0 and 1.
		loading.SetActive(0 < p && p < 1);
		meterSprite.scale = new Vector2(1.0f,p);
		// Truncated, e.g. 0.999 shows 99.
		parsentText.SetText(((int)(p * 100)).ToString());
	}
	
	public void Hide()
	{
		this.gameObject.SetActive(false);
	}
}
