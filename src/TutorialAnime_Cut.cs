/*
 * Runs the harvesting tutorial. Awake finds the fields named FIELD1 up to FIELDn, where n is the
 * child count of fields, so those children must be numbered in order from 1. A reset shows every
 * field texture and its star effect and hides the crops. Action(i) clears field i, plays the
 * harvest sound and spawns a wheat crop icon under gripIcon.
 */
using System;
using UnityEngine;

public class TutorialAnime_Cut : TutorialAnimeBase
{
	[SerializeField]
	private GameObject fields;
	private GameObject[] particles;
	private GameObject[] crops0;
	private GameObject[] crops1;
	private GameObject[] textures;

	[SerializeField]
	private GameObject cropUiPrefab;
	[SerializeField]
	private GameObject gripIcon;

	protected override void Awake()
	{
		base.Awake();

		int children = fields.transform.childCount;
		particles = new GameObject[children];
		crops0 = new GameObject[children];
		crops1 = new GameObject[children];
		textures = new GameObject[children];

		for (int i = 0; i < children; ++i)
		{
			Transform trans = fields.transform.FindChild("FIELD" + (i + 1));
			particles[i] = trans.FindChild("HarvestStar").gameObject;
			crops0[i] = trans.FindChild("Harvest/Crop_0").gameObject;
			crops1[i] = trans.FindChild("Harvest/Crop_1").gameObject;
			textures[i] = trans.FindChild("Texture").gameObject;
		}
	}

	protected override void ResetAnimation()
	{
		base.ResetAnimation();

		for (int i = 0; i < textures.Length; ++i)
		{
			textures[i].SetActive(true);
			crops0[i].animation.Stop();
			crops0[i].SetActive(false);
			crops1[i].animation.Stop();
			crops1[i].SetActive(false);
			particles[i].SetActive(true);
		}
	}

	private void Action(int i)
	{
		textures[i].SetActive(false);
		particles[i].SetActive(false);

		EL_Singleton<SoundManager>.GetInstance().Play(SoundManager.SE.PatchHarvesting);

		GameObject cropObject = (GameObject)Instantiate(cropUiPrefab);
		cropObject.transform.parent = gripIcon.transform;
		cropObject.transform.localScale = 1.4f * Vector3.one;
		// The world position is copied from the field first. Then z is overwritten in gripIcon's
		// local space, so the icon sits at local depth -1.
		cropObject.transform.position = textures[i].transform.position;
		cropObject.transform.localPosition = new Vector3(cropObject.transform.localPosition.x, cropObject.transform.localPosition.y, -1);
		UICropAnimation cropAnime = cropObject.GetComponent<UICropAnimation>();
		cropAnime.SetCropItemSprite(ItemList.WHEAT);
	}
}
