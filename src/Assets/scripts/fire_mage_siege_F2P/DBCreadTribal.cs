/*
 * Reloads the member's tribe and missions. readTribal queues the command and yields until it
 * completes. On success, execute puts a new dbm.tribeInfo built from the tribal field in place of
 * the old one. When the reply has a tasks field, it also rebuilds dbm.missionCenter.missions from
 * it.
 */
using System.Collections;
using UnityEngine ;
using LitJson ;

/*
extension function of DatabaseManager
Usage:

StartCoroutine( databaseManager.readTribal() ) ;
*/

public static class DBCreadTribalExt
{
	[APItype(RequestingData=true)]
	public static IEnumerator readTribal ( this DatabaseManager dbm )
	{
		DBCreadTribal readTribalCommand = new DBCreadTribal ( dbm ) ;
		dbm.commandQueue.push( readTribalCommand ) ;
		
		while ( readTribalCommand.executing != DBCommandBase.Status.completed )
			yield return null ;
	}
}

/// <summary>
/// get my tribe (dbm.tribeInfo) and my missions (the tutorial stage comes from them)
/// </summary>
public class DBCreadTribal : DBCommandBase
{
	//---------------------
	// Constructor & Destructor
	public DBCreadTribal ( DatabaseManager dbm ) : base( dbm )
	{
		priority = 100 ;
		targetAPI = "TribalAction/readTribal" ;
		apiDebugCode = "TRDT" ;
	}
	
	
	//-------------------------------------
	public override IEnumerator execute ()
	{
		executing = Status.executing ;
		yield return dbm.StartCoroutine( send() ) ;
		
		if( result.isSuccess )
		{
			// A new object replaces dbm.tribeInfo, so code that kept the previous reference goes
			// on reading the old one.
			dbm.tribeInfo = new TribalInfoObject( result.data["tribal"] ) ;
			// Without a tasks field, the current missions are left as they are rather than
			// cleared.
			if( result.data.Contains("tasks") )
			{
				dbm.missionCenter.missions.Clear() ;
				for ( int i = 0 ; i < result.data["tasks"].Count ; i++ )
					dbm.missionCenter.missions.Add( new MissionDynamicInfoObject( result.data["tasks"][i] ) ) ;
			}
		}

		// This is set whether or not the request succeeded, so readTribal's wait always ends.
		executing = Status.completed ;
	}
	//-------------------------------------
	
}
