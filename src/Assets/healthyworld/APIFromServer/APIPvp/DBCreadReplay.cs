/*
 * Loads the recorded process of a past PvP battle so it can be replayed. The extension method
 * queues the command with the chosen log summary and waits for it to complete, with no failure
 * handling. On success execute parses pvpprocess into dbm.replayInfo and builds a new
 * pvpSetInfoObject from the replay result together with the log's attacker name, image and
 * country.
 */
using System;
using System.Collections;
using UnityEngine ;
using LitJson ;

/*
extension function of DatabaseManager
Usage:

StartCoroutine( databaseManager.readReplay( activatedLogInfo ) ) ;
*/

public static class DBCreadReplayExt
{
	[APItype(RequestingData=true)]
	public static IEnumerator readReplay ( this DatabaseManager dbm, PvPlogSummaryInfoObject activatedLogInfo )
	{
		DBCreadReplay readReplayCommand = new DBCreadReplay ( dbm, activatedLogInfo ) ;
		dbm.commandQueue.push( readReplayCommand ) ;
		
		while ( readReplayCommand.executing != DBCommandBase.Status.completed )
			yield return null ;
	}
}

/// <summary>
/// get pvp replay
/// </summary>
public class DBCreadReplay : DBCommandBase
{
	public PvPlogSummaryInfoObject activatedLogInfo;
	//---------------------
	// Constructor & Destructor
	public DBCreadReplay ( DatabaseManager dbm , PvPlogSummaryInfoObject activatedLogInfo) : base( dbm )
	{
		priority = 100 ;
		targetAPI = "PvpAction/readReplay" ;
		apiDebugCode = "RDLL" ;
		// Only the pvp id from the log summary is sent; the rest of the summary is used after the
		// reply.
		data[ "pvpId" ] = ( Int64 ) activatedLogInfo.pvpID ;
		// Kept so execute can read the attacker details once the response arrives.
		this.activatedLogInfo = activatedLogInfo;
	}
	
	
	//-------------------------------------
	public override IEnumerator execute ()
	{
		executing = Status.executing ;
		yield return dbm.StartCoroutine( send() ) ;
		
		if( result.isSuccess )
		{
			Debug.Log (result.data["pvpprocess"].ToString());
			// ReplayInfoObject is built from the text form of the pvpprocess field, not from the
			// JsonData tree.
			ReplayInfoObject pvpprocess = new ReplayInfoObject( result.data["pvpprocess"].ToString() ) ;
			dbm.replayInfo = null;
			dbm.replayInfo = pvpprocess;
			// The constructor gets -1 and 5 first. Coin and summonPoint are each passed twice from
			// the replay result, house coins come from the replay, and both item lists are empty
			// arrays.
			dbm.pvpSetInfoObject = new PvPSetInfoObject(-1,5,this.activatedLogInfo.attackerName,
			                                            this.activatedLogInfo.attackerImage, pvpprocess.result.coin,
			                                            pvpprocess.result.coin, pvpprocess.result.summonPoint,  
			                                     pvpprocess.result.summonPoint, this.activatedLogInfo.attackerCountryName,
			                                     pvpprocess.result.houseCoin.ToArray(),new ItemInfoObject[0],new ItemInfoObject[0]);
		}

		executing = Status.completed ;
	}
	//-------------------------------------
	
}
