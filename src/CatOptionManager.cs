using UnityEngine;
using System.Collections.Generic;

public class CatOptionManager : MonoBehaviour
{    
	/// <summary>
	/// Keys are the base part names; FLOWER_BASE reads the FLOWER entry.
	/// </summary>
	private Dictionary<string , float> PartsRate = new Dictionary<string, float>(){
		{"HAT",0},
		{"CHONMAGE",0.03f},
		{"MUGIWARA",0.2f},
		{"FLOWER",0.3f},
		{"CUTEEYE",0.3f},
		{"SUNGLASS",0.05f},
		{"HIGE",0.1f}
	};
	
	private Dictionary<string , int> PartsSexType = new Dictionary<string, int>(){
		{"HAT",0},
		{"CHONMAGE",1},
		{"MUGIWARA",0},
		{"FLOWER",2},
		{"CUTEEYE",2},
		{"SUNGLASS",1},
		{"HIGE",1}
	};
	
	public enum PartType
	{
		NONE = -1,
		HEAD,
		EYE,
		MOUTH,
		SPECIAL,
	};

	// m_PartSexType values: 0 fits both sexes, 1 and 2 only that sex.
	public static class PartSexType { public const int BOTH = 0; }
	public enum CatPartName { FLOWER_BASE }
	public enum SpecialPartName { MABUTA }
	
	public exSpriteAnimation	m_OptionAnimation;
	public PartType				m_OptionType = PartType.NONE;
	public bool					m_ViewSpecialFlag;
	public float				m_PartRate;
	public int					m_PartSexType;
	private enum OptionParam
	{
		NONE = -1,
		FRONT,	//0
		BACK,	//1
		BOTH,	//2
		
	};
	OptionParam m_OptionParam = OptionParam.NONE;
	string		m_OptionName;
	// Use this for initialization
	void Start ()
	{
		// The object name picks the part, and the animation name is built from it.
		m_OptionName = transform.name;
		SetParam( m_OptionName );
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}
	
	void SetParam( string name )
	{
		switch( name )
		{
		case "HAT":
		case "CHONMAGE":
		case "MUGIWARA":
			m_OptionParam = OptionParam.BOTH;
			m_OptionType = PartType.HEAD;
			m_PartRate = PartsRate[name];
			m_PartSexType = PartsSexType[name];
			break;
		// Only the flower base carries rate and sex type; the inner petal keeps the defaults.
		case "FLOWER_BASE":
			m_OptionParam = OptionParam.FRONT;
			m_OptionType = PartType.HEAD;
			
			m_PartRate = PartsRate["FLOWER"];
			m_PartSexType = PartsSexType["FLOWER"];
			break;
		case "FLOWER_INNER":
			m_OptionParam = OptionParam.FRONT;
			m_OptionType = PartType.HEAD;
			break;
		case "CUTEEYE":
		case "SUNGLASS":
			m_OptionParam = OptionParam.FRONT;
			m_OptionType = PartType.EYE;
			m_PartRate = PartsRate[name];
			m_PartSexType = PartsSexType[name];
			break;
		case "HIGE":
			m_OptionParam = OptionParam.FRONT;
			m_OptionType = PartType.MOUTH;
			m_PartRate = PartsRate[name];
			m_PartSexType = PartsSexType[name];
			break;
		case "MABUTA":
			m_OptionParam = OptionParam.FRONT;
			m_OptionType = PartType.SPECIAL;
			// MABUTA is the only special part and starts hidden.
			m_ViewSpecialFlag = false;
			break;
		// Unlisted names show on the front pose only.
		default:
			m_OptionParam = OptionParam.FRONT;
			break;
		}
	}
	
	/// <summary>
	/// Back-facing poses show only BACK or BOTH parts; NONE never shows.
	/// </summary>
	public bool GetVisibility( bool isFront )
	{
		if ( isFront )
		{
			switch( m_OptionParam )
			{
			case OptionParam.FRONT:
			case OptionParam.BOTH:
				return true;
			}
		}
		else 
		{
			switch( m_OptionParam )
			{
			case OptionParam.BACK:
			case OptionParam.BOTH:
				return true;
			}
		}
		return false;
	}
	
	public void SetAnimation( bool isFront , string name )
	{
		// Hidden parts are deactivated instead of being left on the previous frame.
		if ( GetVisibility( isFront ) )
		{
			string			nameStrSub = ConvertName( name);
			// Clip names take the form part_pose_Animation, e.g. HAT_walk_Animation, and each must
			// exist on the sprite animation.
			string			nameStr	= m_OptionName + "_" + nameStrSub + "_Animation";
			if( m_OptionAnimation != null ) m_OptionAnimation.Play( nameStr );
			gameObject.SetActive(true);
		}
		else
		{
			gameObject.SetActive(false);
		}
	}
	
	/// <summary>
	/// Back poses reuse the front clip names, so only front clips need to exist per part; the
	/// misspelt names must match the clips as named.
	/// </summary>
	string ConvertName( string name )
	{
		switch( name )
		{
		case "runBack"	:	return "runFlont";
		case "backwalk"	:	return "walk";
		case "waitback"	:	return "waitflont";
		}
	    return name;
	}
}
