/*
 * Asks the server to create a dino of the given static ID, waits until the command completes, then
 * hands the resulting dino to the callback. On failure output is never set, so the callback
 * receives null and must handle it.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using LitJson;

[APItype.RequestingData]
public static class DBCconvertBlockDinoExt
{
	public static IEnumerator createDinoByPieces(this DatabaseManager dbm, int dinoStaticId, System.Action<DinoDynamicInfoObject> getDinoDelegate)
	{
		DBCconvertBlockDino createDinoByPieces = new DBCconvertBlockDino(dbm, dinoStaticId);
		dbm.commandQueue.push(createDinoByPieces);

		while (createDinoByPieces.executing != DBCommandBase.Status.completed)
		{
			yield return null;
		}
		
		getDinoDelegate(createDinoByPieces.output);
	}
}

public class DBCconvertBlockDino : DBCommandBase {
	public DinoDynamicInfoObject output;

	public DBCconvertBlockDino(DatabaseManager dbm, int dinoStaticId) : base(dbm)
	{
		priority = 100;
		targetAPI = "DinoAction/convertBlockDino";
		apiDebugCode = "DCBD";
		data ["dinoStaticId"] = dinoStaticId;
	}

	public override IEnumerator execute()
	{
		executing = Status.executing;
		yield return dbm.StartCoroutine (send ());

		if(result.isSuccess)
		{
			// On success the response is expected to contain a dino object.
			output = new DinoDynamicInfoObject(result.data["dino"]);
		}
		executing = Status.completed;
	}
}
