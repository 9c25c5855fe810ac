/*
 * Tells the server the player is leaving PvE by queuing a command that carries the dino id and its
 * final HP. The coroutine yields once and returns without waiting for the command to run or
 * reading its result.
 */
using System.Collections;
using UnityEngine ;
using LitJson ;

public static class DBCquitPVEExt
{
	[APItype(InformServerWithoutACK=true)]
	public static IEnumerator quitPVE ( this DatabaseManager dbm, int dinoID, float attDinoFinishHp )
	{
		DBCquitPVE quitPVECommand = new DBCquitPVE ( dbm, dinoID, attDinoFinishHp ) ;
		dbm.commandQueue.push( quitPVECommand ) ;
		yield return null ;
	}
}

/// <summary>
/// quit PvE
/// </summary>
public class DBCquitPVE : DBCommandBase
{
	//---------------------
	// Constructor & Destructor
	public DBCquitPVE ( DatabaseManager dbm, int dinoID, float attDinoFinishHp ) : base( dbm )
	{
		priority = 100 ;
		targetAPI = "PveAction/quitPve" ;
		apiDebugCode = "QPVE" ;

		// The id and HP go inside a nested pveSet object rather than at the top level of the
		// request data.
		data[ "pveSet" ] = new JsonData() ;
		data[ "pveSet" ][ "dinoId" ] = ( int ) dinoID ;
		data[ "pveSet" ][ "dinoHp" ] = ( double ) attDinoFinishHp ;
	}
}
