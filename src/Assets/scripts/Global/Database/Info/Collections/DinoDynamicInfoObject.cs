/*
 * Holds one dino's changeable state: level, experience, soul level, health and healing timing,
 * lock flag, zoo slot and attached rune ids. It can be built from values, copied from another
 * instance or read from JSON, and every path goes through init. ToObject writes the same keys back
 * so the JSON constructor can read them again.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using LitJson;

[Serializable]
public class DinoDynamicInfoObject
{
	public int id;
	public string nickname;
	public int staticDataID;
	public int dinoZooID;
	public bool isLocked;
	public int exp;
	public int level;
	public int soulLevel;
	public float hp;
	public long startHealingTime;
	public float healingSpeed;
	public List<int> runeID = new List<int>();

	public DinoDynamicInfoObject()
	{}

	public DinoDynamicInfoObject(int id,
								string nickname,
								int staticDataID,
								int dinoZooID,
								bool isLocked,
								int exp,
								int level,
								int soulLevel,
								float hp,
								long startHealingTime,
								float healingSpeed,
								int[] runeID)
	{
		init(id, nickname, staticDataID, dinoZooID, isLocked, exp, level, soulLevel, hp,
				startHealingTime, healingSpeed, runeID);
	}

	/// <summary>
	/// The rune list is passed on as a new array and copied into this object's own list, so
	/// changing one instance's runes does not affect the other.
	/// </summary>
	public DinoDynamicInfoObject(DinoDynamicInfoObject other)
	{
		init(other.id, other.nickname, other.staticDataID, other.dinoZooID, other.isLocked, other.exp,
				other.level, other.soulLevel, other.hp, other.startHealingTime, other.healingSpeed, other.runeID.ToArray());
	}

	public DinoDynamicInfoObject(JsonData json)
	{
		// Missing numeric fields default to -1, a missing isLocked to false, and a missing
		// nickname to an empty string.
		init(json.Int("id", -1), json.String("nickname", string.Empty), json.Int("staticDataID", -1), json.Int("dinoZooID", -1),
				json.Bool("isLocked", false), json.Int("exp", -1), json.Int("level", -1), json.Int("soulLevel", -1),
				json.Float("hp", -1f), json.Long("startHealingTime", -1L), json.Float("healingSpeed", -1f),
				json.IntArray("runeID"));
	}

	private void init(int id, 
						string nickname,
						int staticDataID,
						int dinoZooID,
						bool isLocked,
						int exp,
						int level,
						int soulLevel,
						float hp,
						long startHealingTime,
						float healingSpeed,
						int[] runeID)
	{
		this.id = id;
		this.nickname = nickname;
		this.staticDataID = staticDataID;
		this.dinoZooID = dinoZooID;
		this.isLocked = isLocked;
		this.exp = exp;
		this.level = level;
		this.soulLevel = soulLevel;
		this.hp = hp;
		this.startHealingTime = startHealingTime;
		this.healingSpeed = healingSpeed;
		// Runes are appended to the list created with the field. A null array makes AddRange
		// throw.
		this.runeID.AddRange(runeID);
	}

	public JsonData ToObject()
	{
		JsonData json = new JsonData();
		json["id"] = id;
		json["nickname"] = nickname;
		json["staticDataID"] = staticDataID;
		json["dinoZooID"] = dinoZooID;
		json["isLocked"] = isLocked;
		json["exp"] = exp;
		json["level"] = level;
		json["soulLevel"] = soulLevel;
		json["hp"] = hp;
		json["startHealingTime"] = startHealingTime;
		json["healingSpeed"] = healingSpeed;

		// an empty list is mapped explicitly so that runeID is written as an array
		List<int> dummyList = new List<int>();
		string dummy = JsonMapper.ToJson(dummyList);

		if(runeID.Count == 0)
		{
			json["runeID"] = JsonMapper.ToObject(new JsonReader(dummy));
		} else
		{
			// The list is serialized and parsed back so the field becomes a JSON array; e.g. runes
			// 4 and 9 become the array [4, 9].
			json["runeID"] = JsonMapper.ToObject(new JsonReader(JsonMapper.ToJson(runeID)));
		}

		return json;
	}
}
