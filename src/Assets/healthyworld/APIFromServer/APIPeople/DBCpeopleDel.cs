/*
 * Tells the server to delete a person, sending only that person's id. The extension method pushes
 * the command and yields a single frame without waiting, so the caller never sees the outcome.
 */
using System;
using System.Collections;
using UnityEngine ;
using LitJson ;

public static class DBCpeopleDelExt
{
	[APItype(InformServerWithoutACK=true)]
	public static IEnumerator peopleDel ( this DatabaseManager dbm, PeopleInfoObject pio )
	{
		DBCpeopleDel peopleDelCommand = new DBCpeopleDel( dbm, pio ) ;
		dbm.commandQueue.push( peopleDelCommand ) ;
		yield return null ;
	}
}

/// <summary>
/// delete People
/// </summary>
public class DBCpeopleDel : DBCommandBase
{
	//---------------------
	// Constructor & Destructor
	public DBCpeopleDel ( DatabaseManager dbm, PeopleInfoObject pio ) : base( dbm )
	{
		priority = 100 ;
		targetAPI = "PeopleAction/peopleDel" ;
		apiDebugCode = "PPDL" ;
		
		data[ "people" ] = new JsonData() ;
		// The id is cast to Int64 so it is stored as a long JSON number under people.id.
		data[ "people" ][ "id" ] = ( Int64 ) pio.id ;
	}
}
