/*
 * Tells the server the player has returned from a revenge match. backRevenge queues a command with
 * no payload and returns after one frame, without waiting for the response.
 */
using System.Collections;
using UnityEngine ;
using LitJson ;

public static class DBCbackRevengeExt
{
	[APItype(InformServerWithoutACK=true)]
	public static IEnumerator backRevenge ( this DatabaseManager dbm )
	{
		DBCbackRevenge backRevengeCommand = new DBCbackRevenge ( dbm ) ;
		dbm.commandQueue.push( backRevengeCommand ) ;
		yield return null ;
	}
}

/// <summary>
/// back from Revenge
/// </summary>
public class DBCbackRevenge : DBCommandBase
{
	//---------------------
	// Constructor & Destructor
	public DBCbackRevenge ( DatabaseManager dbm ) : base( dbm )
	{
		priority = 100 ;
		targetAPI = "PvpAction/backRevenge" ;
		apiDebugCode = "PBKR" ;
	}
}
