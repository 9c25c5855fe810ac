/*
 * Tells the server the player has left the PvP list. quitPvpList queues the command, which has no
 * payload, and returns after one frame without waiting.
 */
using System.Collections;
using UnityEngine ;
using LitJson ;

public static class DBCquitPvpListExt
{
	[APItype(InformServerWithoutACK=true)]
	public static IEnumerator quitPvpList ( this DatabaseManager dbm )
	{
		DBCquitPvpList quitPvpListCommand = new DBCquitPvpList ( dbm ) ;
		dbm.commandQueue.push( quitPvpListCommand ) ;
		yield return null ;
	}
}

/// <summary>
/// quit pvp list
/// </summary>
public class DBCquitPvpList : DBCommandBase
{
	//---------------------
	// Constructor & Destructor
	public DBCquitPvpList ( DatabaseManager dbm ) : base( dbm )
	{
		priority = 100 ;
		targetAPI = "PvpAction/quitPvpList" ;
		apiDebugCode = "PQPL" ;
	}
}
