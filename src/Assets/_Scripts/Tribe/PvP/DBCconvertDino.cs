/*
 * Requests one dino per static ID in the list, waits until the command completes, then passes the
 * created dinos to the callback.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using LitJson;

[APItype.RequestingData]
public static class DBCconvertDinoExt
{
	public static IEnumerator createDinoByItem(this DatabaseManager dbm, int[] dinoStaticIDs, System.Action<DinoDynamicInfoObject[]> getDinoDelegate)
	{
		DBCconvertDino createDinoByItem = new DBCconvertDino(dbm, dinoStaticIDs);
		dbm.commandQueue.push(createDinoByItem);
		
		while (createDinoByItem.executing != DBCommandBase.Status.completed)
		{
			yield return null;
		}
		
		getDinoDelegate(createDinoByItem.output);
	}
}

public class DBCconvertDino : DBCommandBase {
	public DinoDynamicInfoObject[] output;

	public DBCconvertDino(DatabaseManager dbm, int[] dinoStaticIDs) : base(dbm)
	{
		priority = 100;
		targetAPI = "DinoAction/convertDino";
		apiDebugCode = "DACD";

		data ["dinoStaticIds"] = new JsonData();
		// IDs are sent in the given order with duplicates kept; for example, {2, 2, 5} is sent as
		// [2, 2, 5].
		for(int i=0; i<dinoStaticIDs.Length; i++)
		{
			data ["dinoStaticIds"].Add(dinoStaticIDs[i]);
		}
	}
	
	public override IEnumerator execute()
	{
		executing = Status.executing;
		yield return dbm.StartCoroutine (send ());
		
		// On failure output stays null, while a success without a dino field yields an empty
		// array, so callers must tell these two cases apart.
		if(result.isSuccess)
		{
			if(result.data.Contains("dino"))
			{
				// The array is sized from the response, not from the number of IDs sent.
				output = new DinoDynamicInfoObject[result.data["dino"].Count];
				for(int i=0; i<output.Length; i++)
				{
					output[i] = new DinoDynamicInfoObject(result.data["dino"][i]);
				}
			}
			else
			{
				output = new DinoDynamicInfoObject[0];
			}
		}
		executing = Status.completed;
	}
}
