/*
 * Loops a tutorial demo animation on the required Animation component. Play records the hand's
 * starting pose and adds an end-of-clip event that calls OnFinishAnimation, then resets and plays.
 * Each time the clip ends, the scene is reset and replayed, and the first end also enables the
 * tutorial close button. Subclasses extend Awake and ResetAnimation to restore their own objects.
 * They register animals for JumpAnimal and spawn item animations that are destroyed on every
 * reset. The public methods such as Tap and OpenPopup are called by animation events.
 */
using System.Collections;
using UnityEngine;


[RequireComponent(typeof(Animation))]
public class TutorialAnimeBase : MonoBehaviour
{
	[SerializeField]
	protected GameObject handImage;

	[SerializeField]
	protected GameObject popup;

	[SerializeField]
	protected GameObject itemIcon;

	[SerializeField]
	protected GameObject itemIconOnpopup;

	private TutorialBase tutorialBase;
	/// <summary>
	/// Never cleared, so the close button is enabled only once for each component instance.
	/// </summary>
	private bool alreadyFinished = false;
	private Vector3 defaultHandPosition = Vector3.zero;
	private Vector3 defaultHandScale = Vector3.one;
	private Quaternion defaultHandRotate = Quaternion.identity;

	private AnimationState animeState;

	[SerializeField]
	private UseItemAnimation useItemAnimePrefab;

	/// <summary>
	/// Objects spawned by CreateUseItemAnimation. They are destroyed on each reset, so looping does
	/// not pile them up.
	/// </summary>
	private System.Collections.Generic.List<GameObject> deleteObjectWhenReset =
		new System.Collections.Generic.List<GameObject>();

	protected void CreateUseItemAnimation(Vector3 position, ItemList item, Transform parent)
	{
		// Applies a fixed offset to the requested world position: upward, and -2 on z.
		position += new Vector3(0, 218.75f, -2);
		UseItemAnimation obj = UseItemAnimation.Instantiate(useItemAnimePrefab, item, Vector3.zero);
		obj.transform.parent = parent;
		obj.transform.position = position;
		// Computed after parenting and positioning, so the local y is relative to parent.
		obj.m_lastPositionY = obj.transform.localPosition.y - 156.25f;
		deleteObjectWhenReset.Add(obj.gameObject);
	}

	protected virtual void Awake()
	{
		// The popup starts both inactive and at zero scale.
		if (popup)
		{
			popup.SetActive(false);
			popup.transform.localScale = Vector3.zero;
		}
		if (handImage)
		{
			// Every sibling of the hand under its parent is deactivated, and the parent itself is
			// activated. handImage must have a parent.
			foreach (Transform ch in handImage.transform.parent)
			{
				if (ch == handImage.transform) continue;
				ch.gameObject.SetActive(false);

			}

			handImage.transform.parent.gameObject.SetActive(true);
		}
		if (itemIcon)
		{
			itemIcon.SetActive(false);
		}

		if (itemIconOnpopup)
		{
			itemIconOnpopup.SetActive(true);
		}
	}

	//アニメ終端のイベントから  OnFinishAnimation  が呼ばれる
	protected virtual void OnFinishAnimation()
	{
		// The close button is enabled on the first end only. Every end then resets and replays the
		// clip.
		if (!alreadyFinished)
		{
			alreadyFinished = true;
			TutorialController.ActiveCloseButton();
		}
		ResetAnimation();
		animation.Play();
	}

	protected virtual void ResetAnimation()
	{
		// Play must run before this method, because animeState and the default hand pose are set
		// there. Unlike Awake, this method needs handImage to be non-null.
		if (popup != null)
		{
			popup.SetActive(false);
		}

		if (itemIcon != null)
		{
			itemIcon.SetActive(false);
		}
		if (itemIconOnpopup)
		{
			itemIconOnpopup.SetActive(true);
		}

		animeState.time = 0;

		Transform t = handImage.transform;
		t.localPosition = defaultHandPosition;
		t.localScale = defaultHandScale;
		t.localRotation = defaultHandRotate;

		foreach (var o in deleteObjectWhenReset)
		{
			Destroy(o);
		}
		deleteObjectWhenReset.Clear();

		// Also stops every coroutine on this component, which cancels any jumps still running.
		ResetAnimalPosition();
	}

	//個別アニメの親から呼ぶ
	public void Play(TutorialBase tutorial, string animeName)
	{
		// The hand's current pose becomes the pose every reset restores, so the hand must be in
		// its rest pose when this is called.
		tutorialBase = tutorial;

		AnimationState an = animation[animeName];
		this.animeState = an;
		if (an == null)
		{
			// After this error the method carries on, and an.length below then fails on the null
			// state.
			Debug.LogError("Playに指定した'" + animeName + "'が見つかりません");
		}
		Transform t = handImage.transform;
		this.defaultHandPosition = t.localPosition;
		this.defaultHandScale = t.transform.localScale;
		this.defaultHandRotate = t.transform.localRotation;

		AnimationEvent e = new AnimationEvent();
		e.time = an.length;
		e.stringParameter = "OnFinishAnimation";
		e.functionName = "OnFinishAnimation";
		// The event is added to the clip itself at its full length, so OnFinishAnimation is called
		// on this component when playback reaches the end.
		animation.GetClip(animeName).AddEvent(e);

		ResetAnimation();
		// Play with no argument starts the component's default clip.
		animation.Play();
	}


	#region 動物関係

	/// <summary>
	/// The registration order sets the index that JumpAnimal later takes, and the rest position is
	/// captured at this moment.
	/// </summary>
	protected void AddAnimalJumpTarget(GameObject obj)
	{
		animalList.Add(obj);
		this.animalStartPosition.Add(obj.transform.localPosition);
	}
	private System.Collections.Generic.List<GameObject> animalList =
		new System.Collections.Generic.List<GameObject>();
	private System.Collections.Generic.List<Vector3> animalStartPosition =
		new System.Collections.Generic.List<Vector3>();

	
	private void ResetAnimalPosition()
	{
		for (int i = 0; i < animalList.Count; i++)
		{
			animalList[i].transform.localPosition = animalStartPosition[i];
		}
		StopAllCoroutines();
	}

	protected void JumpAnimal(int i)
	{
		StartCoroutine(_JumpAnimal(i));
	}
	/// <summary>
	/// time grows by 3 per second, so a jump lasts about a third of a second. The first half lifts
	/// the object one unit: time 0.25 gives the halfway point up. The second half brings it back:
	/// time 0.75 is halfway down. At the end it snaps to the start position.
	/// </summary>
	private IEnumerator _JumpAnimal(int i)
	{
		float time = 0;
		Transform trans = animalList[i].transform;
		Vector3 start = trans.localPosition;
		Vector3 end = start + Vector3.up;
		while (time < 1)
		{
			time += Time.deltaTime * 3;
			if (time < 0.5f)
			{
				trans.localPosition = Vector3.Lerp(start, end, time + time);
			} else
			{
				trans.localPosition = Vector3.Lerp(end, start, (time - 0.5f) * 2);
			}
			// A zero-second wait resumes on the next frame.
			yield return new WaitForSeconds(0);
		}
		trans.localPosition = start;
	}

	#endregion

	#region 汎用アニメイベント

	public void Tap()
	{
		// Tap plays the hand's "Tap" clip forward from its start, and UnTap plays the same clip
		// backward from its end.
		AnimationState an = handImage.animation["Tap"];
		an.speed = 1;
		an.normalizedTime = 0;
		handImage.animation.Play("Tap");
	}

	public void UnTap()
	{
		AnimationState an = handImage.animation["Tap"];
		an.speed = -1;
		an.normalizedTime = 1;
		handImage.animation.Play("Tap");
	}

	public void OpenPopup()
	{
		popup.SetActive(true);
		popup.animation.Play("OpenPopUp");
		// Sampling applies the clip's first frame at once, so the popup does not show a frame at
		// its old scale.
		popup.animation.Sample();
		EL_Singleton<SoundManager>.GetInstance().Play(SoundManager.SE.BarnEnter);
		EL_Singleton<SoundManager>.GetInstance().Play(SoundManager.SE.PatchTap);
	}

	public void ClosePopup()
	{
		popup.SetActive(false);
	}

	public void ShowItemIcon()
	{
		if (itemIcon)
		{
			itemIcon.SetActive(true);
		}

		if (itemIconOnpopup)
		{
			itemIconOnpopup.SetActive(false);
		}

		EL_Singleton<SoundManager>.GetInstance().Play(SoundManager.SE.PopUpTap);
	}

	public void HideItemIcon()
	{
		itemIcon.SetActive(false);
	}

	#endregion
}
