/*
 * Fetches a candidate person from the server and passes it to a delegate the caller supplies. The
 * extension method queues the command and waits each frame until it completes. It then calls the
 * delegate with output in every case, and only after that checks for failure. On failure it shows
 * the error message, waits for the dialog to close, and soft restarts.
 */
using System;
using System.Collections;
using UnityEngine ;

/*
extension function of DatabaseManager
Usage:

StartCoroutine( databaseManager.readPeopleCandidate( getPeopleDelegate ) ) ;
*/

public static class DBCreadPeopleCandidateExt
{
	[APItype(RequestingData=true)]
	public static IEnumerator readPeopleCandidate ( this DatabaseManager dbm, Action<PeopleInfoObject> getPeopleDelegate )
	{
		DBCreadPeopleCandidate readPeopleCandidateCommand = new DBCreadPeopleCandidate( dbm ) ;
		dbm.commandQueue.push( readPeopleCandidateCommand ) ;
		while ( readPeopleCandidateCommand.executing != DBCommandBase.Status.completed )
			yield return null ;
		
		// This runs before the failure check, so the delegate can receive null when the request
		// failed.
		getPeopleDelegate( readPeopleCandidateCommand.output ) ;
		
		if( !readPeopleCandidateCommand.result.isSuccess )
		{
			yield return dbm.StartCoroutine( SystemDialog.confirmDialog( readPeopleCandidateCommand.getErrorMessage() , "" ) ) ;
			DatabaseManager.softRestart() ;
		}
	}
}

/// <summary>
/// get People candidate
/// </summary>
public class DBCreadPeopleCandidate : DBCommandBase
{
	//-------------------------------------
	public PeopleInfoObject output ;
	
	//---------------------
	// Constructor & Destructor
	public DBCreadPeopleCandidate ( DatabaseManager dbm ) : base( dbm )
	{
		priority = 100 ;
		targetAPI = "PeopleAction/readPeopleCandidate" ;
		apiDebugCode = "RDPC" ;
	}
	
	//-------------------------------------
	public override IEnumerator execute ()
	{
		executing = Status.executing ;
		yield return dbm.StartCoroutine( send() ) ;
		
		if( result.isSuccess )
		{
			// output is set only on this path; a failed request leaves it at its default null.
			output = new PeopleInfoObject( result.data[ "people" ] ) ;
		}
		
		executing = Status.completed ;
	}
	//-------------------------------------
}
