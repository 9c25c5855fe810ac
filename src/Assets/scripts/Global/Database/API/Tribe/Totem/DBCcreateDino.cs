/*
 * Runs a gacha draw and hands the new dinos to a callback. execute builds one
 * DinoDynamicInfoObject per entry of the answer's dinos list. The Ext waits for completion and
 * then passes that array to the caller.
 */
using UnityEngine;
using System;
using System.Collections;
using LitJson;

// the gacha: resourceAmount of resourceType (2 soul gem, 3 summon point, 4 friendly point) buys one or ten dinos
[APItype.RequestingData]
public static class DBCcreateDinoExt
{
	public static IEnumerator createDino(this DatabaseManager dbm, int resourceType, int resourceAmount, Action<DinoDynamicInfoObject[]> newDinos)
	{
		DBCcreateDino createDino = new DBCcreateDino(dbm, resourceType, resourceAmount);
		dbm.commandQueue.push(createDino);

		while (createDino.executing != DBCommandBase.Status.completed)
			yield return null;

		newDinos(createDino.dinos);
	}
}

public class DBCcreateDino : DBCommandBase
{
	/// <summary>
	/// Starts empty, so a failed draw gives the callback an empty array rather than null.
	/// </summary>
	public DinoDynamicInfoObject[] dinos = new DinoDynamicInfoObject[0];

	public DBCcreateDino(DatabaseManager dbm, int resourceType, int resourceAmount) : base(dbm)
	{
		priority = 100;
		targetAPI = "TribalAction/createDino";
		apiDebugCode = "TCDN";

		data["resourceType"] = resourceType;
		data["resourceAmount"] = resourceAmount;
	}

	public override IEnumerator execute()
	{
		executing = Status.executing;
		yield return dbm.StartCoroutine(send());

		if (result.isSuccess)
		{
			// Sized from the answer, for example a ten-dino draw gives a ten-element array in the
			// answer's order.
			dinos = new DinoDynamicInfoObject[result.data["dinos"].Count];
			for (int i = 0; i < dinos.Length; i++)
				dinos[i] = new DinoDynamicInfoObject(result.data["dinos"][i]);
		}
		executing = Status.completed;
	}
}
