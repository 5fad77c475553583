/*
 * Static getters and setters over PlayerPrefs whose keys all end in Property.SaveVersion().
 * Changing SAVE_VERSION therefore reads every setting back as its default. Under release, for
 * example, the BGM key becomes SystemUseBGM_9999. Flags are stored as 1 or 0. Setters only stage
 * values; Save writes them out.
 */
using UnityEngine;

public class PrefsAccessor : Singleton<PrefsAccessor>{

	private const string SYSTEM_USE_BGM 				= "SystemUseBGM";
	private const string SYSTEM_USE_SE					= "SystemUseSE";
	private const string SYSTEM_FIRST_ACTIVE			= "SystemFirstActive";
	private const string SYSTEM_FINISH_TIME				= "SystemFinishTime";
	private const string SYSTEM_USE_PUSH 				= "SystemUsePush";
	private const string SYSTEM_USE_STOPPER 			= "SystemUseStopper";
	private const string SYSTEM_USE_SECURITY 			= "SystemUseSecurity";
	
	private const string CREATE_USERDATA_SUCCESS		= "CreateUserDataSuccess";

	public static bool GetUseBGM ()
	{
		// BGM, sound effects and push default to on when the key is absent.
		return (PlayerPrefs.GetInt (SYSTEM_USE_BGM + Property.SaveVersion (), 1) == 1) ? true : false;
	}

	public static bool GetUseSE ()
	{
		return (PlayerPrefs.GetInt (SYSTEM_USE_SE + Property.SaveVersion (), 1) == 1) ? true : false;
	}

	public static bool GetFirstActive ()
	{
		// The sense is inverted: it returns true while the stored value is 0 or absent. Calling
		// SetFirstActive(true) makes it return false.
		return (PlayerPrefs.GetInt (SYSTEM_FIRST_ACTIVE + Property.SaveVersion (), 0) == 0) ? true : false;
	}
	
	public static string GetFinishTime ()
	{
		// Returns an empty string when no finish time has been stored.
		return PlayerPrefs.GetString (SYSTEM_FINISH_TIME + Property.SaveVersion (), string.Empty);
	}

	public static bool GetUsePush ()
	{
		return (PlayerPrefs.GetInt (SYSTEM_USE_PUSH + Property.SaveVersion (), 1) == 1) ? true : false;
	}

	public static bool GetUseStopper ()
	{
		// Stopper, security and user-creation default to off. Only a stored 1 reads as true.
		return (PlayerPrefs.GetInt (SYSTEM_USE_STOPPER + Property.SaveVersion (), 0) == 1) ? true : false;
	}

	public static bool GetUseSecurity ()
	{
		return (PlayerPrefs.GetInt (SYSTEM_USE_SECURITY + Property.SaveVersion (), 0) == 1) ? true : false;
	}

	public static void SetUseBGM (bool flag)
	{
		PlayerPrefs.SetInt (SYSTEM_USE_BGM + Property.SaveVersion (), flag ? 1 : 0);
	}

	public static void SetUseSE (bool flag)
	{
		PlayerPrefs.SetInt (SYSTEM_USE_SE + Property.SaveVersion (), flag ? 1 : 0);
	}

	public static void SetFirstActive (bool flag)
	{
		PlayerPrefs.SetInt (SYSTEM_FIRST_ACTIVE + Property.SaveVersion (), flag ? 1 : 0);
	}
	
	public static void SetFinishTime (string time)
	{
		PlayerPrefs.SetString (SYSTEM_FINISH_TIME + Property.SaveVersion (), time);
	}

	public static void SetUsePush (bool flag)
	{
		PlayerPrefs.SetInt (SYSTEM_USE_PUSH + Property.SaveVersion (), flag ? 1 : 0);
	}

	public static void SetUseStopper (bool flag)
	{
		PlayerPrefs.SetInt (SYSTEM_USE_STOPPER + Property.SaveVersion (), flag ? 1 : 0);
	}

	public static void SetUseSecurity (bool flag)
	{
		PlayerPrefs.SetInt (SYSTEM_USE_SECURITY + Property.SaveVersion (), flag ? 1 : 0);
	}

	public static bool GetUserCreateSccess ()
	{
		return (PlayerPrefs.GetInt (CREATE_USERDATA_SUCCESS + Property.SaveVersion (), 0) == 1) ? true : false;
	}
	
	public static void SetUserCreateSccess (bool flag)
	{
		PlayerPrefs.SetInt (CREATE_USERDATA_SUCCESS + Property.SaveVersion (), flag ? 1 : 0);
	}

	protected override void Initialize ()
	{	
	}
	
	public static void Save ()
	{
		PlayerPrefs.Save ();

		// Logs only in non-release builds.
		if(!Property.release)
		{
			Debug.Log ("PlayerPrefsSave!!!");
		}
	}
	
	public static void Reset ()
	{
		// Reads the cookie store before DeleteAll and writes it back afterwards, so it is the one
		// entry that survives the wipe.
		var cookie = PlayerPrefs.GetString ("COOKIE_STORE");
		PlayerPrefs.DeleteAll ();

		PlayerPrefs.SetString("COOKIE_STORE", cookie);
		PlayerPrefs.Save ();

		if(!Property.release)
		{
			Debug.Log ("PlayerPrefsReset!!!");
		}
	}
}
