/*
 * Asks the server for PvP information about an opponent and a dino. The extension method waits
 * until the command completes. execute only logs the raw response on success and stores nothing,
 * and failures are not shown to the player.
 */
using System;
using System.Collections;
using UnityEngine ;
using LitJson ;

public static class DBCshowPvpInfoExt
{
	[APItype(RequestingData=true)]
	public static IEnumerator showPvpInfo ( this DatabaseManager dbm, Int64 opponentID, int dinoID )
	{
		DBCshowPvpInfo showPvpInfoCommand = new DBCshowPvpInfo ( dbm, opponentID, dinoID ) ;
		dbm.commandQueue.push( showPvpInfoCommand ) ;
		
		while ( showPvpInfoCommand.executing != DBCommandBase.Status.completed )
			yield return null ;
	}
}

/// <summary>
/// show pvp info
/// </summary>
public class DBCshowPvpInfo : DBCommandBase
{
	//---------------------
	// Constructor & Destructor
	public DBCshowPvpInfo ( DatabaseManager dbm, Int64 opponentID, int dinoID ) : base( dbm )
	{
		priority = 100 ;
		targetAPI = "PvpAction/showPvpInfo" ;
		apiDebugCode = "PSPI" ;
		
		// The opponent id is sent under memberId, the same key the friend commands use.
		data[ "memberId" ] = ( Int64 ) opponentID ;
		data[ "dinoId" ] = ( int ) dinoID ;
	}
	
	
	//-------------------------------------
	public override IEnumerator execute ()
	{
		executing = Status.executing ;
		yield return dbm.StartCoroutine( send() ) ;
		
		if( result.isSuccess )
		{
			Debug.Log(result.raw);
		}
		
		executing = Status.completed ;
	}
	//-------------------------------------
	
}
