/*
 * Requests a PvP opponent for a given resource type and stores the returned battle set and enemy
 * tribe on the DatabaseManager. The extension method queues the command and waits until it
 * completes; on failure it shows the error and soft restarts. isTest switches only the endpoint,
 * to readPvpListTest, and keeps the same debug code and payload.
 */
using System;
using System.Collections;
using UnityEngine ;
using LitJson ;

/*
extension function of DatabaseManager
Usage:

StartCoroutine( databaseManager.readPvpList( resourceType ) ) ;
*/

public static class DBCreadPvpListExt
{
	[APItype(RequestingData=true)]
	public static IEnumerator readPvpList ( this DatabaseManager dbm, int resourceType, bool isTest = false )
	{
		DBCreadPvpList readPvpListCommand = new DBCreadPvpList ( dbm, resourceType, isTest ) ;
		dbm.commandQueue.push( readPvpListCommand ) ;
		
		while ( readPvpListCommand.executing != DBCommandBase.Status.completed )
			yield return null ;
		
		if( !readPvpListCommand.result.isSuccess )
		{
			yield return dbm.StartCoroutine( SystemDialog.confirmDialog( readPvpListCommand.getErrorMessage() , "" ) ) ;
			DatabaseManager.softRestart() ;
		}
	}
}

/// <summary>
/// get pvp list
/// </summary>
public class DBCreadPvpList : DBCommandBase
{
	//---------------------
	// Constructor & Destructor
	public DBCreadPvpList( DatabaseManager dbm, int resourceType, bool isTest ) : base( dbm )
	{
		priority = 100 ;
		// Only the endpoint depends on isTest; the rest of the command is the same in both modes.
		if( isTest )
			targetAPI = "PvpAction/readPvpListTest" ;
		else
			targetAPI = "PvpAction/readPvpList" ;
		apiDebugCode = "RDPL" ;

		data[ "resourceType" ] = ( int ) resourceType ;
	}
	
	
	//-------------------------------------
	public override IEnumerator execute ()
	{
		executing = Status.executing ;
		yield return dbm.StartCoroutine( send() ) ;
		
		if( result.isSuccess )
		{
			// Every success overwrites both shared fields. A missing pvpSet or tribal key leaves
			// that field null, so readers must check for null.
			if( ( (IDictionary) result.data ).Contains( "pvpSet" ) )
			{
				dbm.pvpSetInfoObject = new PvPSetInfoObject( result.data[ "pvpSet" ] ) ;
				// 1 tags sets from this command. revenge uses 2, readFriendlyPvpList 3 and
				// assignPvpList 4.
				dbm.pvpSetInfoObject.isPvP = 1 ; // default define
			}
			else
				dbm.pvpSetInfoObject = null ;

			if( ( (IDictionary) result.data ).Contains( "tribal" ) )
				dbm.enemyTribeInfo = new TribalInfoObject( result.data[ "tribal" ] ) ;
			else
				dbm.enemyTribeInfo = null ;
		}
		
		executing = Status.completed ;
	}
	//-------------------------------------
	
}
