/*
 * Sends the PvpAction/buyPvpNum request with no payload. buyPVPNumber queues it and returns after
 * one frame, so nothing here waits for or reads the reply.
 */
using System.Collections;
using UnityEngine ;
using LitJson ;

public static class DBCbuyPVPNumberExt
{
	[APItype(InformServerWithoutACK=true)]
	public static IEnumerator buyPVPNumber ( this DatabaseManager dbm )
	{
		DBCbuyPVPNumber buyPVPNumberCommand = new DBCbuyPVPNumber ( dbm ) ;
		dbm.commandQueue.push( buyPVPNumberCommand ) ;
		yield return null ;
	}
}

/// <summary>
/// buy PvP number
/// </summary>
public class DBCbuyPVPNumber : DBCommandBase
{
	//---------------------
	// Constructor & Destructor
	public DBCbuyPVPNumber ( DatabaseManager dbm ) : base( dbm )
	{
		priority = 100 ;
		targetAPI = "PvpAction/buyPvpNum" ;
		apiDebugCode = "BPNM" ;
	}
}
