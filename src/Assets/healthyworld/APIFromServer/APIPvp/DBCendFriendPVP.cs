/*
 * Reports the result of a versus-friend match, identified by its pvp id, without waiting for the
 * server. endFriendPvP queues the command and yields once. The constructor places the id and the
 * result code inside a pvpSet object.
 */
using System;
using System.Collections;
using UnityEngine ;
using LitJson ;

public static class DBCendFriendPVPExt
{
	[APItype(InformServerWithoutACK=true)]
	public static IEnumerator endFriendPvP ( this DatabaseManager dbm, Int64 pvpID, int result )
	{
		DBCendFriendPVP endFriendPVPCommand = new DBCendFriendPVP ( dbm, pvpID, result ) ;
		dbm.commandQueue.push( endFriendPVPCommand ) ;
		yield return null ;
	}
}

/// <summary>
/// set VS FRIEND END
/// </summary>
public class DBCendFriendPVP : DBCommandBase
{
	//---------------------
	// Constructor & Destructor
	public DBCendFriendPVP ( DatabaseManager dbm, Int64 pvpID, int result ) : base( dbm )
	{
		priority = 100 ;
		targetAPI = "PvpAction/endFriendPvp" ;
		apiDebugCode = "PEFP" ;
		
		data[ "pvpSet" ] = new JsonData() ;
		data[ "pvpSet" ][ "id" ] = ( Int64 ) pvpID ;
		data[ "pvpSet" ][ "result" ] = ( int ) result ;
	}
}
