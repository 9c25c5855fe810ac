/*
 * Starts a zoo and waits for the server. The constructor sends the caller's position and profit
 * start time, and execute fills the server-given id and dinoInZoo into the caller's own
 * DinoZooInfoObject.
 */
using UnityEngine;
using System.Collections;
using LitJson;

// starts building a dino zoo; the new zoo's id is the server's
[APItype.RequestingData]
public static class DBCcreateDinoZooExt
{
	public static IEnumerator createDinoZoo(this DatabaseManager dbm, DinoZooInfoObject zoo, int resourceType)
	{
		DBCcreateDinoZoo createDinoZoo = new DBCcreateDinoZoo(dbm, zoo, resourceType);
		dbm.commandQueue.push(createDinoZoo);

		while (createDinoZoo.executing != DBCommandBase.Status.completed)
			yield return null;
	}
}

public class DBCcreateDinoZoo : DBCommandBase
{
	/// <summary>
	/// Kept so that execute can write the answer back into the caller's object.
	/// </summary>
	DinoZooInfoObject zoo;

	public DBCcreateDinoZoo(DatabaseManager dbm, DinoZooInfoObject zoo, int resourceType) : base(dbm)
	{
		priority = 100;
		targetAPI = "TribalAction/createDinoZoo";
		apiDebugCode = "TCDZ";

		this.zoo = zoo;
		data["dinoZoo"] = new JsonData();
		data["dinoZoo"]["positionID"] = zoo.positionID;
		data["dinoZoo"]["profitStartTime"] = zoo.profitStartTime;
		data["resourceType"] = resourceType;
	}

	public override IEnumerator execute()
	{
		executing = Status.executing;
		yield return dbm.StartCoroutine(send());

		// Only on success, and only id and dinoInZoo are taken from the answer. Position and
		// profit start time stay as the caller set them.
		if (result.isSuccess)
		{
			zoo.id = result.data["dinoZoo"].Int("id", zoo.id);
			zoo.dinoInZoo = result.data["dinoZoo"].Int("dinoInZoo", zoo.dinoInZoo);
		}
		executing = Status.completed;
	}
}
