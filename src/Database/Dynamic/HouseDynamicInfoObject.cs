/*
 * Holds the changing state of one placed house: type, level, position, profit timing, occupants
 * and a fixed set of attack skill slots. All three constructors fill the fields through init. init
 * appends to the list fields and pads or cuts attackSkills to attackSkillCount entries. ToObject
 * writes every field back under the same keys the JSON constructor reads.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;

[System.Serializable]
public class HouseDynamicInfoObject
{
	/// <summary>
	/// Number of attack skill slots that init creates; slots with no given skill hold -1.
	/// </summary>
	public const int attackSkillCount = 5;

	public int id;
	public int type;
	public int level;
	public int positionID;
	public int profitType;
    public long profitStartTime;
	public int profit;
	public int photoID;
	public List<int> peopleInHouse = new List<int>();
	public List<int> attackSkills = new List<int>();


	public HouseDynamicInfoObject()
	{
		// A default house takes DatabaseManager.now as its profit start and gets no occupants or
		// skills, so init fills all five skill slots with -1.
		init(-1, 6, 1, -1, 7, DatabaseManager.now, 0, 1,
			new int[0], new int[0]);
	}

	public HouseDynamicInfoObject(int id, int type, int level, int positionID, int profitType, long profitStartTime, int profit, int photoID, int[] peopleInHouse, int[] attackSkills)
	{
		init(id, type, level, positionID, profitType, profitStartTime, profit, photoID, peopleInHouse, attackSkills);
	}

	public HouseDynamicInfoObject(JsonData json)
	{
		init(JsonToValue.Int(json, "id", -1),
			JsonToValue.Int(json, "type", -1),
			JsonToValue.Int(json, "level", -1),
			JsonToValue.Int(json, "positionID", -1),
            JsonToValue.Int(json, "profitType", -1),
            JsonToValue.Long(json, "profitStartTime", -1),
			JsonToValue.Int(json,"profit", 0),
			JsonToValue.Int(json, "photoID", -1),
			JsonToValue.IntArray(json, "peopleInHouse"),
			JsonToValue.IntArray(json, "attackSkills"));
	}

	/// <summary>
	/// Calls Add and AddRange on the already-created lists, so it must run only once per instance
	/// or the entries would double.
	/// </summary>
	void init(int id, int type, int level, int positionID, int profitType, long profitStartTime, int profit, int photoID, int[] peopleInHouse, int[] attackSkills)
	{
		this.id = id;
		this.type = type;
		this.level = level;
		this.positionID = positionID;
		this.profitType = profitType;
        this.profitStartTime = profitStartTime;
		this.profit = profit;
		this.photoID = photoID;
		this.peopleInHouse.AddRange(peopleInHouse);
		// Example: attackSkills [4, 9] becomes [4, 9, -1, -1, -1], and an array of seven keeps
		// only its first five.
		for (int skillIndex = 0; skillIndex < attackSkillCount; skillIndex++) {
			if (attackSkills.Length > skillIndex) {
				this.attackSkills.Add (attackSkills [skillIndex]);
			} else {
				this.attackSkills.Add (-1);
			}
		}
	}

	public JsonData ToObject()
	{
		JsonData data = new JsonData();
		data["id"] = id;
		data["type"] = type;
		data["level"] = level;
		data["positionID"] = positionID;
		data["profitType"] = profitType;
		data["profitStartTime"] = profitStartTime;
		data["profit"] = profit;
		data["photoID"] = photoID;
		List<int> noData = new List<int>();
		string emptyArray = JsonMapper.ToJson(noData);
		// Both branches store a JSON array; an empty list goes through the shared "[]" text, so
		// the key still holds an array value.
		if (peopleInHouse.Count == 0) {
			data["peopleInHouse"] = LitJson.JsonMapper.ToObject(new LitJson.JsonReader(emptyArray));
		} else {
			data["peopleInHouse"] = LitJson.JsonMapper.ToObject(new LitJson.JsonReader(LitJson.JsonMapper.ToJson(peopleInHouse)));
		}
		if (attackSkills.Count == 0) {
			data["attackSkills"] = LitJson.JsonMapper.ToObject(new LitJson.JsonReader(emptyArray));
		} else {
			data["attackSkills"] = LitJson.JsonMapper.ToObject(new LitJson.JsonReader(LitJson.JsonMapper.ToJson(attackSkills)));
		}
		return data;
	}
}
