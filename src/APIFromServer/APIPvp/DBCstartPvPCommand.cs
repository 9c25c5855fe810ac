using System.Collections;
using UnityEngine ;
using LitJson ;

/// <summary>
/// start the pvp battle (searched opponent or revenge) with the chosen dino; the server answers the battle's id
/// (DBCstartPvPExt.startPvP)
/// </summary>
public class DBCstartPvP : DBCommandBase
{
	//---------------------
	// Constructor & Destructor
	public DBCstartPvP ( DatabaseManager dbm, int dinoID ) : base( dbm )
	{
		priority = 100 ;
		targetAPI = "PvpAction/startPvp" ;
		apiDebugCode = "PSTP" ;
		data[ "dinoId" ] = ( int ) dinoID ;
	}
	
	
	//-------------------------------------
	public override IEnumerator execute ()
	{
		executing = Status.executing ;
		yield return dbm.StartCoroutine( send() ) ;
		
		if ( result.isSuccess )
		{
			dbm.pvpSetInfoObject.id = JsonToValue.Int( result.data, "pvpId", -1 ) ;
		}
		
		executing = Status.completed ;
	}
	//-------------------------------------
	
}
