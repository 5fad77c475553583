using System.Collections.Generic;
using UnityEngine;

public class EX2D_AlphaAnimation : MonoBehaviour
{
	public enum AnimationType
	{
		NONE,
		FADE_IN,
		FADE_OUT
	}

	public float m_AddTime;
	public List<exSprite> m_SpriteList = new List<exSprite>();

	private float m_DeltaTime;
	private bool m_AnimateFlag;
	private EX2D_AlphaAnimation.AnimationType m_AnimationType;

	private void Start()
	{
	}

	private void Update()
	{
		if (this.m_AnimateFlag) {
			// m_AddTime is per frame, not per second; the default 0.01 gives about 100 frames.
			this.m_DeltaTime += this.m_AddTime;
			switch (this.m_AnimationType) {
			case EX2D_AlphaAnimation.AnimationType.FADE_IN:
				this.FadeIn();
				break;
			case EX2D_AlphaAnimation.AnimationType.FADE_OUT:
				this.FadeOut();
				break;
			}
			// The last step can pass 1 by one increment; Lerp clamps, so colours end fully faded.
			if (this.m_DeltaTime > 1f) {
				this.m_DeltaTime = 0f;
				this.m_AnimateFlag = false;
				this.m_AnimationType = EX2D_AlphaAnimation.AnimationType.NONE;
			}
		}
	}

	public bool IsAnimate()
	{
		return this.m_AnimateFlag;
	}

	public void SetAnimation(exSprite sprite, EX2D_AlphaAnimation.AnimationType type, float addTime = 0.01f)
	{
		if (sprite != null && type != EX2D_AlphaAnimation.AnimationType.NONE) {
			// Each call replaces the sprite list, so a second animation stops the first one's
			// sprites mid-fade.
			this.m_SpriteList.Clear();
			// Sprites are activated first so a fade-in on a hidden object shows.
			sprite.gameObject.SetActive(true);
			this.m_SpriteList.Add(sprite);
			this.m_AnimationType = type;
			this.m_AddTime = addTime;
			this.m_AnimateFlag = true;
		}
	}

	public void SetAnimation(exSprite[] spriteList, EX2D_AlphaAnimation.AnimationType type, float addTime = 0.01f)
	{
		// A null array here throws.
		if (spriteList.Length > 0 && type != EX2D_AlphaAnimation.AnimationType.NONE) {
			this.m_SpriteList.Clear();
			exSprite[] array = spriteList;
			foreach (exSprite sprite in array) {
				sprite.gameObject.SetActive(true);
				this.m_SpriteList.Add(sprite);
			}
			this.m_AnimationType = type;
			this.m_AddTime = addTime;
			this.m_AnimateFlag = true;
		}
	}

	public void FadeIn()
	{
		foreach (exSprite sprite in this.m_SpriteList) {
			sprite.color = Color.Lerp(new Color(1f, 1f, 1f, 0f), Color.white, this.m_DeltaTime);
		}
	}

	public void FadeOut()
	{
		foreach (exSprite sprite in this.m_SpriteList) {
			sprite.color = Color.Lerp(Color.white, new Color(1f, 1f, 1f, 0f), this.m_DeltaTime);
		}
	}
}
