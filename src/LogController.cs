using UnityEngine;
using System;

public class LogController : MonoBehaviour {

    //--------------------------------------
	private const int log_send_count = 100;
	private const string logcomment = "SAVEDATALOG";
	//--------------------------------------

	public static LogController I;

	// Log record types; the bare numbers elsewhere: 0 start, 1 level, 3 coin, 4 order.
	public enum LOGTYPE { PAGEVIEW = 7, DIALOG }
	// SendCoinLogData params; the other coin logs pass 0.
	public static class CoinGetHistoryTable { public const int LevelUp = 0; }

	private int Count;

	private void Start () 
	{
		I = this;
	}

	//------------------------------------------

	public static string GetUnixTime()
	{
		return DateTime.Now.ToUniversalTime().ToString();
	}
		
	public static string GenerateLogDataJson( int type , int param , int count , string detail = "" , string actedAt = null )
	{
		int actedAtInt = 0;
		if( !string.IsNullOrEmpty(actedAt) )
		{
			// Seconds since the Unix epoch in UTC, truncated to int; an empty or null actedAt
			// sends 0, and a string DateTime.Parse cannot read throws.
			actedAtInt = (int)(DateTime.Parse(actedAt).ToUniversalTime() - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds;
		}

		// JSON is built by concatenation, so a detail holding a quote or backslash yields
		// malformed JSON.
		string logData = "{"
            + "\"userId\":" + PlayerController.GetUserId() + ","
            + "\"type\":" + type + ", "
			+ "\"param\":" + param + ", "
			+ "\"count\":" + count + ", "
			+ "\"detail\":\"" + detail + "\", "
			+ "\"actedAt\":" + actedAtInt
			+ "}";
		return logData;
	}

	public void SendCoinLogData( int param , int count , string detail, string actedAt = null)
	{
        detail += "/AllGetCoin:" + PlayerController.GetAllGetMoney()
            + "/AllUseCoin:" + PlayerController.GetAllUseMoney();

		// Wrapped in brackets because the server takes an array of records; type 3 marks a coin
		// record.
		string sendData = "[" + GenerateLogDataJson( 3 , param , count , detail , actedAt ) + "]";
		Debug.Log( "SendLogCoin:" + sendData );
		WebRequest.sInstance.sendLogData( sendData );
	}
}
