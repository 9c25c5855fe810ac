using UnityEngine;
using System.Collections;

/*
extension function of DatabaseManager
Usage:

StartCoroutine( DBCreceiveDailyBonusExt.receiveDailyBonus( databaseManager ) ) ;
*/

[APItype.InformServerWithACK]
public static class DBCreceiveDailyBonusExt
{
	public static IEnumerator receiveDailyBonus(this DatabaseManager dbm)
	{
		DBCreceiveDailyBonus receiveDailyBonus = new DBCreceiveDailyBonus(dbm);
		dbm.commandQueue.push(receiveDailyBonus);
		
		while (receiveDailyBonus.executing != DBCommandBase.Status.completed)
		{
			yield return null;
		}
	}
}

/// <summary>
/// receive today's daily bonus (the server adds the gift of dailyBonus.dat and counts the day)
/// </summary>
public class DBCreceiveDailyBonus : DBCommandBase {
	public DBCreceiveDailyBonus(DatabaseManager dbm) : base(dbm)
	{
		priority = 100;
		targetAPI = "MessageAction/receiveDailyBonus";
		apiDebugCode = "MRDB";
	}
}
