/*
 * Tells the server the player is leaving PvP, sending the dino id and final HP in a queued
 * command. Unlike the PvE version, the coroutine waits for the command to finish. On failure it
 * shows the error in a dialog, then calls hardRestart.
 */
using System.Collections;
using UnityEngine ;
using LitJson ;

public static class DBQuitPVPExt
{
	[APItype(InformServerWithACK=true)]
	public static IEnumerator quitPVP ( this DatabaseManager dbm, int dinoID, float attDinoFinishHp )
	{
		DBCquitPVP quitPvP = new DBCquitPVP ( dbm, dinoID, attDinoFinishHp ) ;
		dbm.commandQueue.push( quitPvP ) ;

		// Checks the status once per frame; only the completed status ends the wait.
		while ( quitPvP.executing != DBCommandBase.Status.completed )
			yield return null ;

		if( !quitPvP.result.isSuccess )
		{
			// The dialog coroutine is awaited, so hardRestart runs only after it finishes.
			yield return dbm.StartCoroutine( SystemDialog.confirmDialog( quitPvP.getErrorMessage() , "" ) ) ;
			DatabaseManager.hardRestart() ; // restart
		}
	}
}

/// <summary>
/// quit PvP
/// </summary>
public class DBCquitPVP : DBCommandBase
{
	//---------------------
	// Constructor & Destructor
	public DBCquitPVP ( DatabaseManager dbm, int dinoID, float attDinoFinishHp ) : base( dbm )
	{
		priority = 100 ;
		targetAPI = "PvpAction/quitPvp" ;
		apiDebugCode = "PQUP" ;

		data[ "pvpSet" ] = new JsonData() ;
		data[ "pvpSet" ][ "dinoId" ] = ( int ) dinoID ;
		data[ "pvpSet" ][ "dinoHp" ] = ( double ) attDinoFinishHp ;
	}
}
