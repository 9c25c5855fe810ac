/*
 * Reports the end of a PvE battle to the server without waiting for a reply. The extension method
 * builds the command, queues it and returns after one frame. The constructor packs the battle
 * outcome into a pveSet object: the result code, the attacking dino and its remaining hp, totem
 * coin, star level and the house coin list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine ;
using LitJson ;

public static class DBCendPveExt
{
	[APItype(InformServerWithoutACK=true)]
	public static IEnumerator endPvE ( this DatabaseManager dbm, Int64 pveID, int result, int starLevel, int totemCoin, int dinoID, float attDinoFinishHp, List<PvPHouseCoinInfoObject> houseCoin )
	{
		DBCendPvE endPvECommand = new DBCendPvE ( dbm, pveID, result, starLevel, totemCoin, dinoID, attDinoFinishHp, houseCoin ) ;
		dbm.commandQueue.push( endPvECommand ) ;
		yield return null ;
	}
}

/// <summary>
/// end PvE
/// </summary>
public class DBCendPvE : DBCommandBase
{
	//---------------------
	// Constructor & Destructor
	public DBCendPvE ( DatabaseManager dbm, Int64 pveID, int result, int starLevel, int tCoin, int dinoID, float attDinoFinishHp, List<PvPHouseCoinInfoObject> houseCoin ) : base( dbm )
	{
		// Priority 101, compared with the 100 that most commands here use.
		priority = 101 ;
		targetAPI = "PveAction/endPve" ;
		apiDebugCode = "EPVE" ;
		
		data[ "pveSet" ] = new JsonData() ;
		data[ "pveSet" ][ "id" ] = ( Int64 ) pveID ;
		data[ "pveSet" ][ "result" ] = ( int ) result ;
		data[ "pveSet" ][ "dinoId" ] = ( int ) dinoID ;
		data[ "pveSet" ][ "dinoHp" ] = ( double ) attDinoFinishHp ;
		data[ "pveSet" ][ "star"   ] = 1 ;
		data[ "pveSet" ][ "totemCoin" ] = ( int ) tCoin ;
		// houseCoin is serialised to JSON text and parsed back, so the list is nested under pveSet
		// as a JsonData array rather than sent as a string.
		data[ "pveSet" ][ "houseCoin" ] = JsonMapper.ToObject( JsonMapper.ToJson( houseCoin ) ) ;
		data[ "pveSet" ][ "star" ] = (int)starLevel ;


	}
}
