/*
 * Queues a request that assigns a person to a house, then writes the id the server returns back
 * into the caller's PeopleInfoObject. The extension method pushes the command onto the
 * DatabaseManager queue and polls once per frame until execute marks it completed. execute sends
 * the request and copies the id only on success, so the caller must read the id after the
 * coroutine ends.
 */
using System;
using System.Collections;
using UnityEngine ;
using LitJson ;

/*
extension function of DatabaseManager
Usage:

StartCoroutine( databaseManager.peopleSetHouse( targetPeopleInfoObject, houseID ) ) ;

you can use result like this
Debug.Log( targetPeopleInfoObject.id ) ;
*/

public static class DBCpeopleSetHosueExt
{
	[APItype(RequestingData=true)]
	public static IEnumerator peopleSetHouse ( this DatabaseManager dbm, PeopleInfoObject pio, int houseID )
	{
		DBCpeopleSetHouse peopleSetHouseCommand = new DBCpeopleSetHouse( dbm, pio, houseID ) ;
		dbm.commandQueue.push( peopleSetHouseCommand ) ;
		while ( peopleSetHouseCommand.executing != DBCommandBase.Status.completed )
			yield return null ;
	}
}

/// <summary>
/// set People House
/// </summary>
public class DBCpeopleSetHouse : DBCommandBase
{
	private PeopleInfoObject targetPeople ;
	//---------------------
	// Constructor & Destructor
	public DBCpeopleSetHouse ( DatabaseManager dbm, PeopleInfoObject pio, int houseID ) : base( dbm )
	{
		priority = 100 ;
		targetAPI = "PeopleAction/peopleSetHouse" ;
		apiDebugCode = "PPSH" ;
		
		// Kept so execute can write the returned id into the same object the caller holds.
		targetPeople = pio ;
		
		// The payload is built here, so pio and dbm.tribeInfo must already be set when the command
		// is created.
		data[ "people" ] = pio.ToObject( houseID, dbm.tribeInfo.id ) ;
	}
	
	//-------------------------------------
	public override IEnumerator execute ()
	{
		executing = Status.executing ;
		yield return dbm.StartCoroutine( send() ) ;
		
		if( result.isSuccess )
		{
			// If the reply has no id, the -1 passed as the fallback is what lands in
			// targetPeople.id.
			targetPeople.id = JsonToValue.Int( result.data[ "people" ], "id", -1 ) ;
		}
		
		executing = Status.completed ;
	}
	//-------------------------------------
	
}
