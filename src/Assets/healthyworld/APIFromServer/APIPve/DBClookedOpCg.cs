/*
 * Marks the opening cutscene as seen on the server. skipCurrentCutscene queues a command with no
 * payload and returns after one frame, without waiting for or checking the response.
 */
using System.Collections;
using UnityEngine ;
using LitJson ;

public static class DBClookedOpCgExt
{
	[APItype(InformServerWithoutACK=true)]
	public static IEnumerator skipCurrentCutscene ( this DatabaseManager dbm )
	{
		DBClookedOpCg skipCurrentCutscene = new DBClookedOpCg ( dbm ) ;
		dbm.commandQueue.push( skipCurrentCutscene );
		yield return null ;
	}
}

/// <summary>
/// set opening cutscene as looked
/// </summary>
public class DBClookedOpCg : DBCommandBase
{
	//---------------------
	// Constructor & Destructor
	public DBClookedOpCg ( DatabaseManager dbm ) : base( dbm )
	{
		priority = 100 ;
		targetAPI = "PveAction/lookedOpCg" ;
		apiDebugCode = "LOPC" ;
	}
}
