/*
 * Starts a revenge match for a past PvP battle, identified by its pvp id. The extension method
 * waits for the command to complete and shows the error dialog on failure without restarting, then
 * reports the outcome through the isSuccess callback. On success execute stores the returned set,
 * tagged with isPvP 2, and the enemy tribe on the DatabaseManager. On failure it clears the
 * mailbox defence report.
 */
using System;
using System.Collections;
using UnityEngine ;
using LitJson ;

public static class DBCrevengeExt
{
	[APItype(RequestingData=true)]
	public static IEnumerator revenge ( this DatabaseManager dbm, Int64 pvpID, Action<bool> isSuccess )
	{
		DBCrevenge revengeCommand = new DBCrevenge ( dbm, pvpID ) ;
		dbm.commandQueue.push( revengeCommand ) ;

		while ( revengeCommand.executing != DBCommandBase.Status.completed )
			yield return null ;

		if( !revengeCommand.result.isSuccess )
			yield return dbm.StartCoroutine( SystemDialog.confirmDialog( revengeCommand.getErrorMessage() , "" ) ) ;

		// Called on both paths, and only after any dialog has closed.
		isSuccess( revengeCommand.result.isSuccess ) ;
	}
}

/// <summary>
/// set REVENGE START
/// </summary>
public class DBCrevenge : DBCommandBase
{
	//---------------------
	// Constructor & Destructor
	public DBCrevenge ( DatabaseManager dbm, Int64 pvpID ) : base( dbm )
	{
		priority = 100 ;
		targetAPI = "PvpAction/revenge" ;
		apiDebugCode = "PRVG" ;
		
		data[ "pvpSet" ] = new JsonData() ;
		data[ "pvpSet" ][ "id" ] = ( Int64 ) pvpID ;
	}
	

	//-------------------------------------
	public override IEnumerator execute ()
	{
		executing = Status.executing ;
		yield return dbm.StartCoroutine( send() ) ;
		
		if( result.isSuccess )
		{
			// A missing key sets that shared field to null rather than keeping stale data from an
			// earlier match.
			if( ( (IDictionary) result.data ).Contains( "pvpSet" ) )
			{
				dbm.pvpSetInfoObject = new PvPSetInfoObject( result.data[ "pvpSet" ] ) ;
				dbm.pvpSetInfoObject.isPvP = 2 ;
			}
			else
				dbm.pvpSetInfoObject = null ;
			
			if( ( (IDictionary) result.data ).Contains( "tribal" ) )
				dbm.enemyTribeInfo = new TribalInfoObject( result.data[ "tribal" ] ) ;
			else
				dbm.enemyTribeInfo = null ;
		}
		else
		{
			// Runs only when the request failed; a successful revenge leaves the defence report
			// alone.
			dbm.mailbox.clearDefenceReport();
		}
		
		executing = Status.completed ;
	}
	//-------------------------------------
	
}
