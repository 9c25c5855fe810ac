/*
 * Starts a versus-friend battle with the chosen dino and records the battle id and the
 * friendly-point reward on the existing dbm.pvpSetInfoObject. The extension method waits for the
 * command to complete; on failure it shows the error and soft restarts. execute writes into the
 * shared object without creating it, so an earlier command such as readFriendlyPvpList must have
 * set it.
 */
using System.Collections;
using UnityEngine ;
using LitJson ;

/*
extension function of DatabaseManager
Usage:

StartCoroutine( databaseManager.startFriendPvP( dinoID ) ) ;
*/

public static class DBCstartFriendPvPExt
{
	[APItype(RequestingData=true)]
	public static IEnumerator startFriendPvP ( this DatabaseManager dbm, int dinoID )
	{
		DBCstartFriendPvP startFriendPvPCommand = new DBCstartFriendPvP ( dbm, dinoID ) ;
		dbm.commandQueue.push( startFriendPvPCommand ) ;
		
		while ( startFriendPvPCommand.executing != DBCommandBase.Status.completed )
			yield return null ;
		
		if( !startFriendPvPCommand.result.isSuccess )
		{
			yield return dbm.StartCoroutine( SystemDialog.confirmDialog( startFriendPvPCommand.getErrorMessage() , "" ) ) ;
			DatabaseManager.softRestart() ;
		}
	}
}

/// <summary>
/// set VS FRIEND START
/// </summary>
public class DBCstartFriendPvP : DBCommandBase
{
	//---------------------
	// Constructor & Destructor
	public DBCstartFriendPvP ( DatabaseManager dbm, int dinoID ) : base( dbm )
	{
		priority = 100 ;
		targetAPI = "PvpAction/startFriendPvp" ;
		apiDebugCode = "PSFP" ;

		data[ "dinoId" ] = ( int ) dinoID ;
	}
	

	//-------------------------------------
	public override IEnumerator execute ()
	{
		executing = Status.executing ;
		yield return dbm.StartCoroutine( send() ) ;
		
		if ( result.isSuccess )
		{
			// The battle id comes from pvpId at the top level of the reply; a missing key leaves
			// the -1 fallback.
			dbm.pvpSetInfoObject.id = JsonToValue.Int( result.data, "pvpId", -1 ) ;

			// An existing passGifts list is reused and emptied, so only this battle's reward
			// appears in it.
			if ( dbm.pvpSetInfoObject.passGifts == null )
				dbm.pvpSetInfoObject.passGifts = new System.Collections.Generic.List<ItemInfoObject>();
			else
				dbm.pvpSetInfoObject.passGifts.Clear();
			// A positive point value becomes one item of type 4. For example, 20 points adds
			// ItemInfoObject(4, 20), while 0 or the -1 fallback adds nothing.
			int firendlyPoint = JsonToValue.Int( result.data, "friendlyPoint", -1 );
			if ( firendlyPoint > 0 )
				dbm.pvpSetInfoObject.passGifts.Add( new ItemInfoObject( 4, firendlyPoint ) );
		}
		
		executing = Status.completed ;
	}
	//-------------------------------------
	
}
