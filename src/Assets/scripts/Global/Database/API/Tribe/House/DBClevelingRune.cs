/*
 * Crafts a rune and reports the outcome through a callback. execute sets upgraded from the answer,
 * and the Ext hands that flag to the caller once the command completes.
 */
using UnityEngine;
using System;
using System.Collections;
using LitJson;

// crafts the rune runeID out of two runes of the level below; upgraded tells whether the rune was made
[APItype.RequestingData]
public static class DBClevelingRuneExt
{
	public static IEnumerator levelingRune(this DatabaseManager dbm, int runeID, int resourceType, Action<bool> upgraded)
	{
		DBClevelingRune levelingRune = new DBClevelingRune(dbm, runeID, resourceType);
		dbm.commandQueue.push(levelingRune);

		while (levelingRune.executing != DBCommandBase.Status.completed)
			yield return null;

		upgraded(levelingRune.upgraded);
	}
}

public class DBClevelingRune : DBCommandBase
{
	public bool upgraded;

	public DBClevelingRune(DatabaseManager dbm, int runeID, int resourceType) : base(dbm)
	{
		priority = 100;
		targetAPI = "TribalAction/levelingRune";
		apiDebugCode = "TLVR";

		data["runeId"] = runeID;
		data["resourceType"] = resourceType;
	}

	public override IEnumerator execute()
	{
		executing = Status.executing;
		yield return dbm.StartCoroutine(send());

		// A failed request always gives false. Only a successful answer whose upgraded flag is
		// true gives true.
		upgraded = result.isSuccess && result.data.Bool("upgraded", false);
		executing = Status.completed;
	}
}
