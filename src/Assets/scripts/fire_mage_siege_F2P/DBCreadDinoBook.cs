/*
 * Fetches every dino the member has ever owned. readDinoBook queues the command and yields until
 * it completes; execute marks each returned static id true in dbm.dinoBookList.
 */
using System.Collections;
using UnityEngine ;
using LitJson ;

/*
extension function of DatabaseManager
Usage:

StartCoroutine( databaseManager.readDinoBook() ) ;
*/

public static class DBCreadDinoBookExt
{
	[APItype(RequestingData=true)]
	public static IEnumerator readDinoBook ( this DatabaseManager dbm )
	{
		DBCreadDinoBook readDinoBookCommand = new DBCreadDinoBook ( dbm ) ;
		dbm.commandQueue.push( readDinoBookCommand ) ;
		
		while ( readDinoBookCommand.executing != DBCommandBase.Status.completed )
			yield return null ;
	}
}

/// <summary>
/// get the dinos I have ever owned (dbm.dinoBookList)
/// </summary>
public class DBCreadDinoBook : DBCommandBase
{
	//---------------------
	// Constructor & Destructor
	public DBCreadDinoBook ( DatabaseManager dbm ) : base( dbm )
	{
		priority = 100 ;
		targetAPI = "DinoAction/readDinoBook" ;
		apiDebugCode = "DRDB" ;
	}
	
	
	//-------------------------------------
	public override IEnumerator execute ()
	{
		executing = Status.executing ;
		yield return dbm.StartCoroutine( send() ) ;
		
		if( result.isSuccess )
		{
			// Entries are only set to true here and never cleared, so ids marked before stay
			// marked. A failed request leaves the list as it was.
			for ( int i = 0 ; i < result.data["dinoBook"].Count ; i++ )
				dbm.dinoBookList[ (int)result.data["dinoBook"][i] ] = true ;
		}

		// This is reached on failure too, so the waiting coroutine always ends.
		executing = Status.completed ;
	}
	//-------------------------------------
	
}
