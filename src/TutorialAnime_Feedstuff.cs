/*
 * Runs the feeding tutorial. A reset sets chicken 0 to waiting and the others to hungry, and shows
 * 4 on the counter. Action(i) feeds chicken i, makes it jump, lowers the counter and spawns a
 * wheat item animation at the chicken.
 */
using System;
using UnityEngine;


public class TutorialAnime_Feedstuff : TutorialAnimeBase
{
	public exSpriteAnimation[] chickens;
	public GameObject wheatIcon;
	public TextMesh counter1;
	public TextMesh counter2;
	public GameObject popupIcon;

	private int counter = 8;

	private readonly string hungry = "chicken_hungry";
	private readonly string wait = "chicken_wait";

	protected override void Awake()
	{
		for (int i = 0; i < chickens.Length; ++i)
		{
			// Chickens are registered in array order, so JumpAnimal(i) moves chickens[i].
			AddAnimalJumpTarget(chickens[i].gameObject);
		}
	}

	protected override void ResetAnimation()
	{
		base.ResetAnimation();

		this.counter = 4;

		counter1.text = counter2.text = "4";

		//十分に与えられた嘴の取った鳥が存在する1つ
		chickens[0].Play(wait);
		//他の嘴が空いた鳥が存在する一連のスプライトを配列に入れてまとめる
		for (int i = 1; i < chickens.Length; ++i)
		{
			chickens[i].Play(hungry);
		}

		wheatIcon.SetActive(false);
		popupIcon.SetActive(true);
	}

	private void Action(int i)
	{
		chickens[i].Play(wait);

		JumpAnimal(i);

		// Decremented before it is shown, so the first Action after a reset shows 3.
		counter1.text = counter2.text = "" + (--counter);
		CreateUseItemAnimation(chickens[i].transform.position, ItemList.WHEAT, this.transform);
	}

	private void ActiveWheatIcon()
	{
		popupIcon.SetActive(false);
		wheatIcon.SetActive(true);
		EL_Singleton<SoundManager>.GetInstance().Play(SoundManager.SE.PopUpTap);
	}
}
