/*
 * Schedules one local notification for when every running timer has finished, plus a fixed-delay
 * reminder. AllLocalNotificationSend is the entry point. It returns early when
 * FriendIslandController.In() is true. Otherwise it resets m_TimeList and runs each Create method
 * in turn. The farm, animal, tree, building and facility methods each scan a container under
 * GameController.sInstance for the longest positive remaining time and append that one value. The
 * largest value in the list becomes the delay, in seconds, of the all-complete notification.
 */
using UnityEngine;
using System.Collections.Generic;

public class LocalNotificationManageer : MonoBehaviour
{
	//ローカライズ開始
	private const string GAME_TITLE								= "GAME_TITLE";
	private const string FARM_COMPLETE							= "LOCALNOTIFICATION_FARM_COMPLETE";
	private const string PRODUCT_COMPLETE						= "LOCALNOTIFICATION_PRODUCT_COMPLETE";
	private const string BUILDING_COMPLETE						= "LOCALNOTIFICATION_BUILDING_COMPLETE";
	private const string FACILITY_COMPLETE						= "LOCALNOTIFICATION_FACILITY_COMPLETE";
	private const string STAR_METEORITE							= "LOCALNOTIFICATION_STAR_METEORITE";
	private const string NOACCESS								= "LOCALNOTIFICATION_NOACCESS";
	private const string ALLCOMPLETE							= "LOCALNOTIFICATION_ALL_COMPLETE";

	//ローカライズ終了

	private List<int>	m_TimeList				= new List<int> ();

	private int			m_FieldTime 			= 0;
	private int			m_AnimalTime			= 0;
	private int			m_TreeTime				= 0;

	private int			m_BuildingTime			= 0;
	private int			m_FacilityTime			= 0;

	private int			m_StarMeteoriteTime		= 0;
	private int			m_NoAccessTime			= 0;

	/// <summary>
	/// Days without access before the reminder; CreateNotificationNoAccess turns 3 into 3 * 24 * 60
	/// * 60 = 259200 seconds.
	/// </summary>
	private int			NoAccessLocalNotificationDay	= 3;

	void Start()
	{
	}

	void Update()
	{

	}

	/// <summary>
	/// Finds the longest remaining time among FieldManager children of m_FieldBox. Children without
	/// the component, or with a time of zero, are skipped, and nothing is added when no field is
	/// running.
	/// </summary>
	private void CreateNotificationFarm()
	{
		int id = 0;
		string title = GameString.GetString (GAME_TITLE);
		string body = GameString.GetString (FARM_COMPLETE);

		int maxTime = 0;

		foreach (Transform item in GameController.sInstance.m_FieldBox.transform) {
			FieldManager field = item.GetComponent<FieldManager>();
			// For fields reporting 0, 120 and 90, the loop ends with maxTime 120.
			if(field != null && field.GetRemainingTime() > 0 && maxTime < field.GetRemainingTime())
			{
				maxTime = field.GetRemainingTime();
			}
		}

		if (maxTime > 0) {
			m_TimeList.Add( maxTime );
		}
	}

	/// <summary>
	/// Runs the same longest-time search across the four animal containers together, so only one
	/// animal building contributes a time. The building holding that time is kept in domanimal so
	/// its product can be named.
	/// </summary>
	private void CreateNotificationAnimal()
	{
		DomesticAnimalManager domanimal = null;

		Transform[] array = new Transform[]{
			GameController.sInstance.m_ChickenCoopBox.transform,
			GameController.sInstance.m_ApiaryBox.transform,
			GameController.sInstance.m_CowPastureBox.transform,
			GameController.sInstance.m_PigPenBox.transform
		};

		int id = 1;
		string title = GameString.GetString (GAME_TITLE);
		string body = string.Empty;

		int maxTime = 0;

		for (int i = 0; i < array.Length; i++) {
			foreach (Transform item in array[i]) {
				DomesticAnimalManager domestics = item.GetComponent<DomesticAnimalManager>();
				if(domestics != null && domestics.GetRemainingTime() > 0 && maxTime < domestics.GetRemainingTime())
				{
					maxTime = domestics.GetRemainingTime();
					domanimal = domestics;
				}
			}
		}

		if (maxTime > 0) {
			if(domanimal != null)
			{
				string name = domanimal.name;
				// Maps the building's GameObject name to its product's ItemList name, for example
				// CHICKENCOOP to EGG; any other name is passed on unchanged.
				switch(name)
				{
				case "CHICKENCOOP":	name = ItemList.EGG.ToString();	break;
				case "APIARY": 		name = ItemList.HONEY.ToString();	break;
				case "COWPASTURE": 	name = ItemList.MILK.ToString();	break;
				case "PIGPEN": 		name = ItemList.PORK.ToString();	break;
				}
				body = string.Format (GameString.GetString (PRODUCT_COMPLETE), GameString.GetStringInSentence(name, true, false));
			}
			m_TimeList.Add( maxTime );
		}
	}

	/// <summary>
	/// Runs the longest-time search over m_ValuableTreeBox and maps tree object names to fruit item
	/// names the same way. It also stores the result in m_TreeTime.
	/// </summary>
	private void CreateNotificationTree()
	{
		TreeManager valTree = null;

		int id = 1;
		string title = GameString.GetString (GAME_TITLE);
		string body = string.Empty;

		int maxTime = 0;

		foreach (Transform item in GameController.sInstance.m_ValuableTreeBox.transform) {
			TreeManager valuaTrees = item.GetComponent<TreeManager>();
			if(valuaTrees != null && valuaTrees.GetRemainingTime() > 0 && maxTime < valuaTrees.GetRemainingTime())
			{
				maxTime = valuaTrees.GetRemainingTime();
				valTree = valuaTrees;
			}
		}

		if (maxTime > 0) {
			if(valTree != null)
			{
				string name = valTree.name;
				switch(name)
				{
				case "BANANATREE":	name = ItemList.BANANA.ToString();	break;
				case "APPLETREE":	name = ItemList.APPLE.ToString();	break;
				case "CACAOTREE": 	name = ItemList.CACAO.ToString();	break;
				}
				body = string.Format (GameString.GetString (PRODUCT_COMPLETE), GameString.GetStringInSentence(name, true, false));
			}
			m_TreeTime = maxTime;
			m_TimeList.Add( maxTime );
		}
	}

	/// <summary>
	/// Covers construction still in progress, read through GetBuildingRemainingTime.
	/// CreateNotificationFacility scans the same m_FacilityBox children with GetRemainingTime, so
	/// one facility can add both a building time and a working time.
	/// </summary>
	private void CreateNotificationBuilding()
	{
		ProcessingFacilityManager facility = null;

		int id = 3;
		string title = GameString.GetString (GAME_TITLE);
		string body = string.Empty;

		int maxTime = 0;

		foreach (Transform item in GameController.sInstance.m_FacilityBox.transform) {
			ProcessingFacilityManager facilityInfo = item.GetComponent<ProcessingFacilityManager>();
			if(facilityInfo != null && facilityInfo.GetBuildingRemainingTime() > 0 && maxTime < facilityInfo.GetBuildingRemainingTime())
			{
				maxTime = facilityInfo.GetBuildingRemainingTime();
				facility = facilityInfo;
			}
		}

		if (maxTime > 0) {
			if(facility != null)
			{
				body = string.Format (GameString.GetString (BUILDING_COMPLETE), GameString.GetStringInSentence( facility.name, true, false ) );
			}
			m_TimeList.Add( maxTime );
		}
	}

	private void CreateNotificationFacility()
	{
		ProcessingFacilityManager facility = null;
		
		int id = 4;
		string title = GameString.GetString (GAME_TITLE);
		string body = string.Empty;
		
		int maxTime = 0;
		
		foreach (Transform item in GameController.sInstance.m_FacilityBox.transform) {
			ProcessingFacilityManager facilityInfo = item.GetComponent<ProcessingFacilityManager>();
			if(facilityInfo != null && facilityInfo.GetRemainingTime() > 0 && maxTime < facilityInfo.GetRemainingTime())
			{
				maxTime = facilityInfo.GetRemainingTime();
				facility = facilityInfo;
			}
		}
		
		if (maxTime > 0) {
			if(facility != null)
			{
				body = string.Format (GameString.GetString (FACILITY_COMPLETE), GameString.GetStringInSentence( facility.name, true, false ) );
			}
			m_TimeList.Add( maxTime );
		}
	}

	/// <summary>
	/// Registers the reminder directly under id 7 instead of adding to m_TimeList, so it never
	/// changes the all-complete delay.
	/// </summary>
	private void CreateNotificationNoAccess()
	{
		int id = 7;
		string title = GameString.GetString (GAME_TITLE);
		string body = GameString.GetString (NOACCESS);

		int noAccessTime = NoAccessLocalNotificationDay * 24 * 60 * 60;
		
		LocalNotificationPlugin.Register (id, title, body, noAccessTime);
	}

	public void AllLocalNotificationSend()
	{
		if (FriendIslandController.In())
		{
			return;
		}

		// A new list on every call keeps times from an earlier call out of this call's maximum.
		m_TimeList = new List<int> ();

		//生成物（いずれの場合も1種類のみ通知
		//畑
		CreateNotificationFarm ();
		//家畜
		CreateNotificationAnimal ();
		CreateNotificationTree ();

		//施設建築完了を優先
		CreateNotificationBuilding();
		
		//施設(仕事中)
		CreateNotificationFacility ();

		//放置通知設定
		CreateNotificationNoAccess ();

		// Picks the largest collected time: 120, 3600 and 45 give 3600. An empty list leaves it at
		// 0.
		int maxCloseTime = 0;
		for (int i = 0; i < m_TimeList.Count; i++) {
			if(m_TimeList[i] > maxCloseTime)
			{
				maxCloseTime = m_TimeList[i];
			}
		}

		int id = 7;
		string title = GameString.GetString (GAME_TITLE);
		string body = GameString.GetString (ALLCOMPLETE);

		// Skips registration when no timer is running; Register would drop a delay of 0 anyway.
		if (maxCloseTime > 0) {
			LocalNotificationPlugin.Register (id, title, body, maxCloseTime);
		}
	}
}
