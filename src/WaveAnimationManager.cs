using UnityEngine;

public class WaveAnimationManager : MonoBehaviour
{
	// Use this for initialization
	
	void Awake()
	{
		// The object name must end in a single digit; each step adds four seconds of offset, so
		// Wave3 starts at 8.
		string name = transform.name;
		int pNum = int.Parse(name.Substring(name.Length-1));
		float aniTime = (pNum-1) * 4;
		string[] animNameStrs = new string[] { "WaveAnimationSouth" , "WaveAnimationWest" };
		foreach( string animNameStr in animNameStrs )
		{
			AnimationState anim = this.animation[animNameStr];
			if( anim == null )
			{
				continue;
			}
			anim.time = aniTime;
			animation.Play( animNameStr );
		}
		// Only this component is removed, leaving the animations that were started still running.
		Destroy( this );
	}
}
