/*
 * Sends a house's attack skills to the server. The extension queues the command and returns after
 * one frame without waiting for it to run.
 */
using UnityEngine;
using System.Collections;
using LitJson;

[APItype.InformServerWithoutACK]
public static class DBCchangeHouseSkillExt
{
	public static IEnumerator changeHouseSkill(this DatabaseManager dbm, House house)
	{
		DBCchangeHouseSkill changeHouseSkill = new DBCchangeHouseSkill(dbm, house);
		dbm.commandQueue.push(changeHouseSkill);
		
		yield return null;
	}
}

public class DBCchangeHouseSkill : DBCommandBase
{
	public DBCchangeHouseSkill(DatabaseManager dbm, House house) : base(dbm)
	{
		priority = 100;
		targetAPI = "TribalAction/changHouseSkill";
		apiDebugCode = "TCHS";

		data["house"] = new JsonData();
		data["house"]["id"] = house.id;
		data["house"]["attackSkills"] = new JsonData();
		// Exactly the first five entries of attackSkills are sent, in order. If there are fewer
		// than five, the indexing throws, and any entries beyond the fifth are dropped.
		data["house"]["attackSkills"].Add(house.attackSkills[0]);
		data["house"]["attackSkills"].Add(house.attackSkills[1]);
		data["house"]["attackSkills"].Add(house.attackSkills[2]);
		data["house"]["attackSkills"].Add(house.attackSkills[3]);
		data["house"]["attackSkills"].Add(house.attackSkills[4]);
	}
}
