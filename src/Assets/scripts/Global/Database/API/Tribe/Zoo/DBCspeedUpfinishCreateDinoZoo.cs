using UnityEngine;
using System.Collections;
using LitJson;

// finishes building the zoo at once for soul gems
[APItype.InformServerWithACK]
public static class DBCspeedUpfinishCreateDinoZooExt
{
	public static IEnumerator speedUpfinishCreateDinoZoo(this DatabaseManager dbm, Zoo zoo, int soulGem)
	{
		DBCspeedUpfinishCreateDinoZoo speedUp = new DBCspeedUpfinishCreateDinoZoo(dbm, zoo, soulGem);
		dbm.commandQueue.push(speedUp);

		while (speedUp.executing != DBCommandBase.Status.completed)
			yield return null;
	}
}

public class DBCspeedUpfinishCreateDinoZoo : DBCommandBase
{
	Zoo zoo;

	public DBCspeedUpfinishCreateDinoZoo(DatabaseManager dbm, Zoo zoo, int soulGem) : base(dbm)
	{
		priority = 100;
		targetAPI = "TribalAction/speedUpfinishCreateDinoZoo";
		apiDebugCode = "TSDZ";

		this.zoo = zoo;
		data["soulGem"] = soulGem;
	}

	public override IEnumerator execute()
	{
		// the id comes with the answer of createDinoZoo, which may still be on its way when this is queued
		data["dinoZoo"] = new JsonData();
		data["dinoZoo"]["id"] = zoo.id;
		yield return dbm.StartCoroutine(base.execute());
	}
}
