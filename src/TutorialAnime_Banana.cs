/*
 * Banana tutorial demo; its Action event only plays the seeding sound.
 */
using System;
using UnityEngine;



public class TutorialAnime_Banana : TutorialAnimeBase
{
	private void Action()
	{
		EL_Singleton<SoundManager>.GetInstance().Play(SoundManager.SE.Seeding);
	}
}
