/*
 * Refreshes the list of PvP log summaries held in dbm.pvpLogs. The extension method waits for the
 * command to complete but does nothing on failure, and in that case the previous list is left as
 * it was.
 */
using System.Collections;
using UnityEngine ;
using LitJson ;

/*
extension function of DatabaseManager
Usage:

StartCoroutine( databaseManager.readPvpLogList() ) ;
*/

public static class DBCreadPvpLogListExt
{
	[APItype(RequestingData=true)]
	public static IEnumerator readPvpLogList ( this DatabaseManager dbm )
	{
		DBCreadPvpLogList readPvpLogListCommand = new DBCreadPvpLogList ( dbm ) ;
		dbm.commandQueue.push( readPvpLogListCommand ) ;
		
		while ( readPvpLogListCommand.executing != DBCommandBase.Status.completed )
			yield return null ;
	}
}

/// <summary>
/// get pvp log list
/// </summary>
public class DBCreadPvpLogList : DBCommandBase
{
	//---------------------
	// Constructor & Destructor
	public DBCreadPvpLogList ( DatabaseManager dbm ) : base( dbm )
	{
		priority = 100 ;
		targetAPI = "PvpAction/readPvpLogList" ;
		apiDebugCode = "RDLL" ;
	}
	
	
	//-------------------------------------
	public override IEnumerator execute ()
	{
		executing = Status.executing ;
		yield return dbm.StartCoroutine( send() ) ;
		
		if( result.isSuccess )
		{
			// The list is cleared only after a successful reply, then rebuilt in server order with
			// one PvPlogSummaryInfoObject per entry. An empty pvpLogList leaves it empty.
			dbm.pvpLogs.Clear() ;
			for ( int i = 0 ; i < result.data["pvpLogList"].Count ; i++ )
			{
				PvPlogSummaryInfoObject plio = new PvPlogSummaryInfoObject( result.data["pvpLogList"][i] );
				dbm.pvpLogs.Add ( plio );
			}
				
		}

		executing = Status.completed ;
	}
	//-------------------------------------
	
}
