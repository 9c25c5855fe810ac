/*
 * Reloads the member's own dinos. readDinoList queues the command and yields each frame until it
 * completes. On success, execute replaces the contents of dbm.tribeInfo.dinos with a
 * DinoDynamicInfoObject built from each entry of the returned dinos array.
 */
using System.Collections;
using UnityEngine ;
using LitJson ;

/*
extension function of DatabaseManager
Usage:

StartCoroutine( databaseManager.readDinoList() ) ;
*/

public static class DBCreadDinoListExt
{
	[APItype(RequestingData=true)]
	public static IEnumerator readDinoList ( this DatabaseManager dbm )
	{
		DBCreadDinoList readDinoListCommand = new DBCreadDinoList ( dbm ) ;
		dbm.commandQueue.push( readDinoListCommand ) ;
		
		while ( readDinoListCommand.executing != DBCommandBase.Status.completed )
			yield return null ;
	}
}

/// <summary>
/// get my dinos into dbm.tribeInfo.dinos
/// </summary>
public class DBCreadDinoList : DBCommandBase
{
	//---------------------
	// Constructor & Destructor
	public DBCreadDinoList ( DatabaseManager dbm ) : base( dbm )
	{
		priority = 100 ;
		targetAPI = "DinoAction/readDinoList" ;
		apiDebugCode = "DRDL" ;
	}
	
	
	//-------------------------------------
	public override IEnumerator execute ()
	{
		executing = Status.executing ;
		yield return dbm.StartCoroutine( send() ) ;
		
		if( result.isSuccess )
		{
			// Clearing before adding keeps the list to exactly the server's reply, with nothing
			// left from an earlier read. On failure the old list is kept.
			dbm.tribeInfo.dinos.Clear() ;
			for ( int i = 0 ; i < result.data["dinos"].Count ; i++ )
				dbm.tribeInfo.dinos.Add( new DinoDynamicInfoObject( result.data["dinos"][i] ) ) ;
		}

		// This is set on failure as well; otherwise the waiting loop would never end.
		executing = Status.completed ;
	}
	//-------------------------------------
	
}
