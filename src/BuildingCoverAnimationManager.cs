using UnityEngine;

public class BuildingCoverAnimationManager : MonoBehaviour
{
	/// <summary>
	/// Plays the default clip on every active child with an Animation, except those named "Cat",
	/// going down the whole tree.
	/// </summary>
	public void AnimateChildren(Transform parentObj)
	{
		foreach (Transform childObj in parentObj)
		{
			if (childObj.animation != null && childObj.gameObject.activeSelf && childObj.name != "Cat")
			{
				childObj.animation.Play(childObj.animation.clip.name);
			}

			// 再帰的に呼び出す
			AnimateChildren(childObj);
		}
	}
}
