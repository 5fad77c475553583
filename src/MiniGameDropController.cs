/*
 * Gives each drop a random pure red, green or blue color, then moves it down one unit per frame
 * and destroys it once its local y falls below -150.
 */
using UnityEngine;

public class MiniGameDropController : MonoBehaviour
{
	// Use this for initialization
	void Start ()
	{
		// The integer overload excludes the upper bound, so rand is 0, 1 or 2.
		int rand	= Random.Range( 0, 3 );

		if( rand == 0 )
		{
			this.GetComponent<exSprite>().color     = Color.red;
		}
		else if( rand == 1 )
		{
			this.GetComponent<exSprite>().color     = Color.green;
		}
		else
		{
			this.GetComponent<exSprite>().color     = Color.blue;
		}
	}
	
	// Update is called once per frame
	void Update ()
	{
		this.transform.localPosition	+= Vector3.down;

		if( this.transform.localPosition.y < -150 )
		{
			Destroy( this.gameObject );
		}

	}
}
