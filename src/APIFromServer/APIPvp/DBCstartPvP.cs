/*
 * Queues a DBCstartPvP command for the chosen dino and waits each frame until it completes. On
 * failure it shows the server's error message, waits for the dialog to close, and soft restarts.
 */
using System.Collections;
using UnityEngine ;
using LitJson ;

/*
extension function of DatabaseManager
Usage:

StartCoroutine( databaseManager.startPvP( dinoID ) ) ;
*/

public static class DBCstartPvPExt
{
	[APItype(RequestingData=true)]
	public static IEnumerator startPvP ( this DatabaseManager dbm, int dinoID )
	{
		DBCstartPvP startPvPCommand = new DBCstartPvP ( dbm, dinoID ) ;
		dbm.commandQueue.push( startPvPCommand ) ;
		
		while ( startPvPCommand.executing != DBCommandBase.Status.completed )
			yield return null ;
		
		if( !startPvPCommand.result.isSuccess )
		{
			yield return dbm.StartCoroutine( SystemDialog.confirmDialog( startPvPCommand.getErrorMessage() , "" ) ) ;
			DatabaseManager.softRestart() ;
		}

	}
}
