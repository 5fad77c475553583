using UnityEngine;

public class MiniGameSpawner : MonoBehaviour
{
	public static	MiniGameSpawner		sInstance;

	public	GameObject				m_Drop;

	// Use this for initialization
	void Start ()
	{
		// Spawn is reached through this static instance, which is set in Start.
		sInstance = this;
	}
	
	// Update is called once per frame
	void Update ()
	{
	}

	public void Spawn()
	{
		GameObject	obj	= (GameObject)Instantiate( m_Drop );

		obj.transform.parent		= this.transform;

		// Drops appear at a random x between -100 and 100 at the spawner's height.
		obj.transform.localPosition	= new Vector3( Random.Range( -100f, 100f ), 0, 0 );
	}
}
