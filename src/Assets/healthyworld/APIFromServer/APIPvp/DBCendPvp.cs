/*
 * Reports the end of a PvP battle and waits for the server's answer. The extension method queues
 * the command and polls each frame until it completes. On failure it shows the error message and
 * then does a hard restart, not the soft restart used by the read commands. The constructor packs
 * into pvpSet the outcome, the attacking dino and its remaining hp, totem coin, house coins and
 * the recorded battle process.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine ;
using LitJson ;

public static class DBCendPvpExt
{
	[APItype(InformServerWithACK=true)]
	public static IEnumerator endPvP ( this DatabaseManager dbm, Int64 pvpID, int result, int totemCoin, int dinoID, float attDinoFinishHp, List<PvPHouseCoinInfoObject> houseCoin, Dictionary<string, string> pvpprocess )
	{
		DBCendPvp endPVPCommand = new DBCendPvp ( dbm, pvpID, result, totemCoin, dinoID, attDinoFinishHp, houseCoin, pvpprocess ) ;
		dbm.commandQueue.push( endPVPCommand ) ;

		while ( endPVPCommand.executing != DBCommandBase.Status.completed )
			yield return null ;

		if( !endPVPCommand.result.isSuccess )
		{
			yield return dbm.StartCoroutine( SystemDialog.confirmDialog( endPVPCommand.getErrorMessage() , "" ) ) ;
			// Reached only after the player closes the error dialog.
			DatabaseManager.hardRestart() ; // restart
		}
	}
}

/// <summary>
/// end PvP
/// </summary>
public class DBCendPvp : DBCommandBase
{
	//---------------------
	// Constructor & Destructor
	public DBCendPvp ( DatabaseManager dbm, Int64 pvpID, int result, int totemCoin, int dinoID, float attDinoFinishHp, List<PvPHouseCoinInfoObject> houseCoin, Dictionary<string, string> pvpprocess ) : base( dbm )
	{
		// Priority 101, matching endPvE, compared with the 100 used by most commands here.
		priority = 101 ;
		targetAPI = "PvpAction/endPvp" ;
		apiDebugCode = "PENP" ;
		
		data[ "pvpSet" ] = new JsonData() ;
		data[ "pvpSet" ][ "id" ] = ( Int64 ) pvpID ;
		data[ "pvpSet" ][ "result" ] = ( int ) result ;
		data[ "pvpSet" ][ "dinoId" ] = ( int ) dinoID ;
		data[ "pvpSet" ][ "dinoHp" ] = ( double ) attDinoFinishHp ;
		//totemCoin
		data[ "pvpSet" ][ "totemCoin" ] = ( int ) totemCoin ;
		// houseCoin goes in as a nested JSON array, but on the next line pvpprocess is stored as a
		// single JSON text string inside pvpSet.
		data[ "pvpSet" ][ "houseCoin" ] = JsonMapper.ToObject( JsonMapper.ToJson( houseCoin ) ) ;
		data[ "pvpSet" ][ "pvpprocess" ] = JsonMapper.ToJson( pvpprocess ) ;
	}
}
