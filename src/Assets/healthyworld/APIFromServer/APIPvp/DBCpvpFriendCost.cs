/*
 * Tells the server to charge the cost of a versus-friend match. spendFPforVsFriend queues the
 * command, which has no payload, and returns after one frame without waiting for or checking the
 * reply.
 */
using System.Collections;
using UnityEngine ;
using LitJson ;

public static class DBCpvpFriendCostExt
{
	[APItype(InformServerWithoutACK=true)]
	public static IEnumerator spendFPforVsFriend ( this DatabaseManager dbm )
	{
		DBCpvpFriendCost spendFPforVsFriendCommand = new DBCpvpFriendCost ( dbm ) ;
		dbm.commandQueue.push( spendFPforVsFriendCommand ) ;
		yield return null ;
	}
}

/// <summary>
/// spend cost for VS FRIEND
/// </summary>
public class DBCpvpFriendCost : DBCommandBase
{
	//---------------------
	// Constructor & Destructor
	public DBCpvpFriendCost ( DatabaseManager dbm ) : base( dbm )
	{
		priority = 100 ;
		targetAPI = "PvpAction/pvpFriendCost" ;
		apiDebugCode = "PCFC" ;
	}
}
