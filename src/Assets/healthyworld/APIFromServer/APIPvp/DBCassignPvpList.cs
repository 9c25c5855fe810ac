/*
 * Starts a versus-friend match against a given friend and stores the opponent's battle set and
 * tribe in shared DatabaseManager state. The extension method queues the command and waits for it
 * to complete. On failure it shows the error dialog but does not restart, then reports the outcome
 * through the isSuccess callback. On success execute tags the new set with isPvP 4 and copies fbId
 * and isFbFriend from the friend record. On failure it clears the mailbox defence report instead.
 */
using System;
using System.Collections;
using UnityEngine ;
using LitJson ;

public static class DBCassignPvpListExt
{
	[APItype(RequestingData=true)]
	public static IEnumerator assignPvpList ( this DatabaseManager dbm, Int64 friendID, Action<bool> isSuccess )
	{
		DBCassignPvpList assignPvpListCommand = new DBCassignPvpList ( dbm, friendID ) ;
		dbm.commandQueue.push( assignPvpListCommand ) ;

		while ( assignPvpListCommand.executing != DBCommandBase.Status.completed )
			yield return null ;

		if( !assignPvpListCommand.result.isSuccess )
			yield return dbm.StartCoroutine( SystemDialog.confirmDialog( assignPvpListCommand.getErrorMessage() , "" ) ) ;

		// The callback fires on both paths, and only after any error dialog has closed.
		isSuccess( assignPvpListCommand.result.isSuccess ) ;
	}
}

/// <summary>
/// set VS FRIEND START
/// </summary>
public class DBCassignPvpList : DBCommandBase
{
	private Int64 fridendMemberId ;
	//---------------------
	// Constructor & Destructor
	public DBCassignPvpList ( DatabaseManager dbm, Int64 friendID ) : base( dbm )
	{
		priority = 100 ;
		targetAPI = "PvpAction/assignPvpList" ;
		apiDebugCode = "PAPL" ;
		
		data[ "memberId" ] = ( Int64 ) friendID ;

		// Kept so execute can look up the friend record once the response arrives.
		fridendMemberId = friendID ;
	}
	

	//-------------------------------------
	public override IEnumerator execute ()
	{
		executing = Status.executing ;
		yield return dbm.StartCoroutine( send() ) ;
		
		if( result.isSuccess )
		{
			if( ( (IDictionary) result.data ).Contains( "pvpSet" ) )
			{
				// If pvpSet is absent, the shared object is set to null rather than keeping data
				// from a previous match.
				dbm.pvpSetInfoObject = new PvPSetInfoObject( result.data[ "pvpSet" ] ) ;
				dbm.pvpSetInfoObject.isPvP = 4 ; // friend define

				// The Int64 id is narrowed to int for this lookup. fio is used without a null
				// check, so the friend must be known to socialHub.
				FriendInfoObject fio = dbm.socialHub.useShowIdGetFriend ((int)fridendMemberId);
				dbm.pvpSetInfoObject.fbId = fio.fbId;
				dbm.pvpSetInfoObject.isFbFriend = fio.isFbFriend;
			}
			else
				dbm.pvpSetInfoObject = null ;
			
			// tribal is handled independently of pvpSet, so after a success either one may be
			// null.
			if( ( (IDictionary) result.data ).Contains( "tribal" ) )
				dbm.enemyTribeInfo = new TribalInfoObject( result.data[ "tribal" ] ) ;
			else
				dbm.enemyTribeInfo = null ;
		}
		else
		{
			dbm.mailbox.clearDefenceReport();
		}
		
		executing = Status.completed ;
	}
	//-------------------------------------
	
}
