/*
 * Loads a friendly match setup against a given friend into shared DatabaseManager state. The
 * extension method queues the command and waits for it to complete; on failure it shows the error
 * and soft restarts. On success execute replaces pvpSetInfoObject, tags it with isPvP 3, and
 * copies fbId and isFbFriend from the friend record in socialHub. It also replaces enemyTribeInfo.
 * Either field becomes null when its key is missing from the reply.
 */
using System;
using System.Collections;
using UnityEngine ;
using LitJson ;

public static class DBCreadFriendlyPvpListExt
{
	[APItype(RequestingData=true)]
	public static IEnumerator readFriendlyPvpList ( this DatabaseManager dbm, Int64 friendID )
	{
		DBCreadFriendlyPvpList readFriendlyPvpListCommand = new DBCreadFriendlyPvpList ( dbm, friendID ) ;
		dbm.commandQueue.push( readFriendlyPvpListCommand ) ;

		while ( readFriendlyPvpListCommand.executing != DBCommandBase.Status.completed )
			yield return null ;

		if( !readFriendlyPvpListCommand.result.isSuccess )
		{
			yield return dbm.StartCoroutine( SystemDialog.confirmDialog( readFriendlyPvpListCommand.getErrorMessage() , "" ) ) ;
			DatabaseManager.softRestart() ;
		}
	}
}

/// <summary>
/// set VS FRIEND START
/// </summary>
public class DBCreadFriendlyPvpList : DBCommandBase
{
	private Int64 fridendMemberId ;
	//---------------------
	// Constructor & Destructor
	public DBCreadFriendlyPvpList ( DatabaseManager dbm, Int64 friendID ) : base( dbm )
	{
		priority = 100 ;
		targetAPI = "PvpAction/readFriendlyPvpList" ;
		apiDebugCode = "RDFP" ;

		data[ "memberId" ] = ( Int64 ) friendID ;

		// Kept because execute needs the friend id again to find the friend record.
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
				dbm.pvpSetInfoObject = new PvPSetInfoObject( result.data[ "pvpSet" ] ) ;
				// 3 tags sets that come from this command. readPvpList uses 1, revenge 2 and
				// assignPvpList 4.
				dbm.pvpSetInfoObject.isPvP = 3 ;

				// The id is narrowed to int for the lookup, and the record is used without a null
				// check, so the friend must be known to socialHub.
				FriendInfoObject fio = dbm.socialHub.useShowIdGetFriend( (int)fridendMemberId ) ;
				string img = fio.fbImageURL ;
				dbm.pvpSetInfoObject.fbId = fio.fbId ;
				dbm.pvpSetInfoObject.isFbFriend = fio.isFbFriend ;
				if ( img.Contains( "https://" ) )
				{
					dbm.pvpSetInfoObject.img = img;
				}
			}
			else
				dbm.pvpSetInfoObject = null ;

			if( ( (IDictionary) result.data ).Contains( "tribal" ) )
				dbm.enemyTribeInfo = new TribalInfoObject( result.data[ "tribal" ] ) ;
			else
				dbm.enemyTribeInfo = null ;
		}
		
		executing = Status.completed ;
	}
	//-------------------------------------
	
}
