/*
 * Tells the server the player has quit a versus-friend match. quitFriendPvP queues the command,
 * which has no payload, and yields once; it never waits for the response or reports errors.
 */
using System.Collections;
using UnityEngine ;
using LitJson ;

public static class DBCquitFriendPVPExt
{
	[APItype(InformServerWithoutACK=true)]
	public static IEnumerator quitFriendPvP ( this DatabaseManager dbm )
	{
		DBCquitFriendPVP quitFriendPVPCommand = new DBCquitFriendPVP ( dbm ) ;
		dbm.commandQueue.push( quitFriendPVPCommand ) ;
		yield return null ;
	}
}

/// <summary>
/// quit VS FRIEND
/// </summary>
public class DBCquitFriendPVP : DBCommandBase
{
	//---------------------
	// Constructor & Destructor
	public DBCquitFriendPVP ( DatabaseManager dbm ) : base( dbm )
	{
		priority = 100 ;
		targetAPI = "PvpAction/quitFriendPvp" ;
		apiDebugCode = "PQFP" ;
	}
}
