/*
 * Starts a PvE stage on the server and loads the returned battle id and reward lists into the
 * shared dbm.pvpSetInfoObject. The extension method queues the command and polls each frame until
 * execute marks it completed. No failure handling happens here. execute writes into the existing
 * pvpSetInfoObject and does not create one, so that object must already exist when the reply
 * arrives.
 */
using System;
using System.Collections;
using UnityEngine ;
using LitJson ;

/*

extension function of DatabaseManager
Usage:

StartCoroutine( databaseManager.startPvE( stageID, dinoID ) ) ;
*/

public static class DBCstartPveExt
{
	[APItype(RequestingData=true)]
	public static IEnumerator startPvE ( this DatabaseManager dbm, int stageID, int dinoID )
	{
		DBCstartPvE startPvECommand = new DBCstartPvE ( dbm, stageID, dinoID ) ;
		dbm.commandQueue.push( startPvECommand ) ;
		while ( startPvECommand.executing != DBCommandBase.Status.completed )
			yield return null ;
	}
}

/// <summary>
/// start PvE
/// </summary>
public class DBCstartPvE : DBCommandBase
{
	//---------------------
	// Constructor & Destructor
	public DBCstartPvE ( DatabaseManager dbm, int stageID, int dinoID ) : base( dbm )
	{
		priority = 101 ;
		targetAPI = "PveAction/startPve" ;
		apiDebugCode = "SPVE" ;
		
		data[ "pveSet" ] =  new JsonData() ;
		data[ "pveSet" ][ "pveStageId" ] = (int)stageID ;
		data[ "pveSet" ][ "dinoId" ] = (int)dinoID ;
	}
	
	//-------------------------------------
	public override IEnumerator execute ()
	{
		executing = Status.executing ;
		yield return dbm.StartCoroutine( send() ) ;
		
		if( result.isSuccess )
		{
			// The id is read from the top level of the reply, not from pveStage; a missing key
			// yields the -1 fallback.
			dbm.pvpSetInfoObject.id = JsonToValue.Int( result.data, "pveId", -1 ) ;

			// Both gift lists are replaced with new lists, so rewards from an earlier stage never
			// carry over. A list stays empty when the stage omits its key.
			dbm.pvpSetInfoObject.firstTimeGifts = new System.Collections.Generic.List<ItemInfoObject> () ;
			// Casting to IDictionary lets Contains test whether the key exists. pveStage itself is
			// indexed without a check, so the reply must contain it.
			if ( ( (IDictionary) result.data["pveStage"] ).Contains( "firstGifts" ) )
				for ( int i = 0; i < result.data["pveStage"]["firstGifts"].Count; i++ )
				{
					// Each gift entry adds one item. For example, {type 3, amount 50} becomes
					// ItemInfoObject(3, 50), and an entry with no amount gets the -1 fallback.
					int itemType = JsonToValue.Int( result.data["pveStage"]["firstGifts"][i], "type", -1 ) ;
					int itemAmount = JsonToValue.Int( result.data["pveStage"]["firstGifts"][i], "amount", -1 ) ;
					dbm.pvpSetInfoObject.firstTimeGifts.Add( new ItemInfoObject( itemType, itemAmount ) ) ;
				}

			dbm.pvpSetInfoObject.passGifts = new System.Collections.Generic.List<ItemInfoObject> ();
			if ( ( (IDictionary) result.data["pveStage"] ).Contains( "passGifts" ) )
				for ( int i = 0; i < result.data["pveStage"]["passGifts"].Count; i++ )
				{
					// Same per-entry handling as firstGifts, applied to the passGifts array.
					int itemType = JsonToValue.Int( result.data["pveStage"]["passGifts"][i], "type", -1 ) ;
					int itemAmount = JsonToValue.Int( result.data["pveStage"]["passGifts"][i], "amount", -1 ) ;
					dbm.pvpSetInfoObject.passGifts.Add( new ItemInfoObject( itemType, itemAmount ) ) ;
				}
			
		}
		
		executing = Status.completed ;
	}
	//-------------------------------------
}
