/*
 * When a drop enters the trigger, lowers this sprite's other two color channels by 0.1, chosen by
 * which of the drop's channels is full, checking red, then green, then blue.
 */
using UnityEngine;

public class MiniGameCat : MonoBehaviour
{
	void OnTriggerEnter( Collider c )
	{
		
		Color color	=	c.GetComponent<exSprite>().color;
		
		if( color.r == 1 )
		{
			this.GetComponent<exSprite>().color	-= new Color( 0f, 0.1f, 0.1f, 0f );
		}
		else if( color.g == 1 )
		{
			this.GetComponent<exSprite>().color	-= new Color( 0.1f, 0f, 0.1f, 0f );
		}
		else if( color.b == 1 )
		{
			this.GetComponent<exSprite>().color	-= new Color( 0.1f, 0.1f, 0f, 0f );
		}
	}


}
