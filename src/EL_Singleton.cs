using UnityEngine;

// ゲーム開始時に一度挿入する
public abstract class EL_Singleton< T > : MonoBehaviour where T : EL_Singleton< T >
{
	static				T	sInstance;
	public static T GetInstance() { return sInstance; }

	private void Awake()
	{
		// A duplicate that appears in a later scene destroys itself, so the first instance
		// survives scene loads.
		if( sInstance != null && sInstance != (T)this )
		{
			Destroy( gameObject );
			return;
		}

		// Runs before sInstance is set, so Initialize must not call GetInstance.
		Initialize();

		DontDestroyOnLoad( gameObject );
		sInstance = (T)this;
	}

	protected abstract void Initialize();
}
