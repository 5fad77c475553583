/*
 * Holds global build settings: language, debug flags, API address, save version and bundle
 * identifier. Static field initializers run in textual order, then the static constructor calls
 * init. When release is true, init switches to the production address, save version 9999, the
 * device language and analytics, and turns every debug flag off.
 */
using UnityEngine;

public static class Property
{
	public static string BundleIdentifier =	"jp.brarovik.nyankous";		// JP（AdColonyとか、動的チェックに無関係なバイナリのため、StringTableで確認する)
	public static bool enBinary		= false;							// UnityプロジェクトとしてEn専用バイナリを作る場合はtrueにする
	public static string enIdentifier = "jp.brarovik.nyankous";			// En専用バイナリの場合に適用するバンドル識別子
	
	public enum LANGUAGES 
	{
		NONE = -1,
		JP	= 0,
		EN	= 1,
		KR	= 2,
		CN	= 3,
	};

	public static string DEVELOPMENT_API_URL	= "http://stg.game-api.example/";
	public static string PRODUCTION_API_URL		= "http://game-api.example/";
	public static string SAVE_VERSION			= "0000";
	
	public static bool release					= true;
	
	public static SystemLanguage language		= SystemLanguage.English;
	public static SystemLanguage targetLanguage	= SystemLanguage.English;
	public static LANGUAGES LanguageIndex		= LANGUAGES.EN;

	public static bool analytics				= false;
	public static bool debugMax					= false;
	public static bool debugLog					= false;
	public static bool Reset					= false;
	public static bool SkipTutorial				= false;
	public static bool debugMenu				= false;
	public static bool debugDaylyBonus			= false;
	public static bool debugRuntimeHierarchy	= false;

	public static Vector3 screen				= new Vector3( 480, 800, 0f);	// set by System.cs

	/// <summary>
	/// Set from DEVELOPMENT_API_URL, which is initialized above it. init replaces it only when
	/// release is true.
	/// </summary>
	public static string ApiUrl   				= DEVELOPMENT_API_URL;
	
	/// <summary>
	/// Built during field initialization from the initial BundleIdentifier, before init runs. A
	/// bundle identifier changed later by init is not reflected here.
	/// </summary>
	public static string MARKET_URL				= "market://details?id=" + BundleIdentifier;

	/// <summary>
	/// These checks read only LanguageIndex; init sets language but leaves LanguageIndex unchanged.
	/// </summary>
	public static bool IsJP()
	{
		if(LanguageIndex == LANGUAGES.JP) { return true; }
		else { return false; }
	}

	public static bool IsEN()
	{
		if(LanguageIndex == LANGUAGES.EN) { return true; }
		else { return false; }
	}

	public static bool IsKR()
	{
		if(LanguageIndex == LANGUAGES.KR) { return true; }
		else { return false; }
	}

	public static bool IsCN ()
	{
		if(LanguageIndex == LANGUAGES.CN) { return true; }
		else { return false; }
	}

	/// <summary>
	/// Gives the suffix for PrefsAccessor keys: "_9999" under release, "_0000" otherwise.
	/// </summary>
	public static string SaveVersion ()
	{
		return "_" + SAVE_VERSION;
	}

	static Property ()
	{
		init ();
	}

	public static void init ()
	{
		if(release){
			SAVE_VERSION = "9999";
			// Only language follows the device; targetLanguage keeps its initial value.
			language 					= Application.systemLanguage;
			analytics					= true;
			debugMax					= false;
			debugLog					= false;
			Reset						= false;
			SkipTutorial				= false;
			debugMenu					= false;
			debugDaylyBonus				= false;
			debugRuntimeHierarchy		= false;

			ApiUrl   					= PRODUCTION_API_URL;
			
			// ENバイナリを作る場合はアプリIDも変更が必要
			if( enBinary )
			{
				BundleIdentifier		= enIdentifier;
			}
		}
	}

}
