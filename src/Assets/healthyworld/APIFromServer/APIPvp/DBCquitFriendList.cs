/*
 * Tells the server the player has left the versus-friend list. quitFriendList queues the command,
 * which has no payload, and yields once; it never waits for the response or reports errors.
 */
using System.Collections;
using UnityEngine ;
using LitJson ;

public static class DBCquitFriendListExt
{
	[APItype(InformServerWithoutACK=true)]
	public static IEnumerator quitFriendList ( this DatabaseManager dbm )
	{
		DBCquitFriendList quitFriendListCommand = new DBCquitFriendList ( dbm ) ;
		dbm.commandQueue.push( quitFriendListCommand ) ;
		yield return null ;
	}
}

/// <summary>
/// quit VS FRIEND list
/// </summary>
public class DBCquitFriendList : DBCommandBase
{
	//---------------------
	// Constructor & Destructor
	public DBCquitFriendList ( DatabaseManager dbm ) : base( dbm )
	{
		priority = 100 ;
		targetAPI = "PvpAction/quitFriendList" ;
		apiDebugCode = "PQFL" ;
	}
}
