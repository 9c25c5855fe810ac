using System.Collections;
using UnityEngine ;
using LitJson ;

/*
extension function of DatabaseManager
Usage:

StartCoroutine( databaseManager.startDummyPvP( dinoID ) ) ;
*/

public static class DBCstartDummyPvPExt
{
	[APItype(RequestingData=true)]
	public static IEnumerator startDummyPvP ( this DatabaseManager dbm, int dinoID )
	{
		DBCstartDummyPvP startDummyPvPCommand = new DBCstartDummyPvP ( dbm, dinoID ) ;
		dbm.commandQueue.push( startDummyPvPCommand ) ;
		
		while ( startDummyPvPCommand.executing != DBCommandBase.Status.completed )
			yield return null ;
		
		if( !startDummyPvPCommand.result.isSuccess )
		{
			yield return dbm.StartCoroutine( SystemDialog.confirmDialog( startDummyPvPCommand.getErrorMessage() , "" ) ) ;
			DatabaseManager.softRestart() ;
		}
	}
}

/// <summary>
/// start a test battle (PVPTestDummy) against the searched opponent: like startPvP, but not counted in the day's battles
/// </summary>
public class DBCstartDummyPvP : DBCommandBase
{
	//---------------------
	// Constructor & Destructor
	public DBCstartDummyPvP ( DatabaseManager dbm, int dinoID ) : base( dbm )
	{
		priority = 100 ;
		targetAPI = "PvpAction/startDummyPvp" ;
		apiDebugCode = "PSDP" ;
		data[ "dinoId" ] = ( int ) dinoID ;
	}
	
	
	//-------------------------------------
	public override IEnumerator execute ()
	{
		executing = Status.executing ;
		yield return dbm.StartCoroutine( send() ) ;
		
		if ( result.isSuccess )
		{
			dbm.pvpSetInfoObject.id = JsonToValue.Int( result.data, "pvpId", -1 ) ;
		}
		
		executing = Status.completed ;
	}
	//-------------------------------------
	
}
