using UnityEngine;

[ExecuteInEditMode]
public class CameraSizeSwitch : MonoBehaviour
{
	
	
	
	[SerializeField]
	private float[] switchAspect = new float[]{1.34f};
	[SerializeField]
	private float[] cameraSize = new float[]{400, 500};
	
	private void _Resize()
	{
		if( camera == null ) return;
		
		// Pixel sizes are divided as given, so the ratio must be a float, e.g. 1920/1080 gives
		// 1.78 and size 500.
		float aspect = camera.pixelWidth / camera.pixelHeight ;
		float size = cameraSize[0];
		for( int i = 0 ; i < switchAspect.Length ; ++i )
		{
			if( switchAspect[i] < aspect )
			{
				size = cameraSize[i+1];
			}
		}
		camera.orthographicSize = size;
	}
	
	private void Awake()
	{
		_Resize();
	}
}
