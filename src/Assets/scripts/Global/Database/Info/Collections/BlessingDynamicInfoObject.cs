/*
 * Records which blessing is active and when it ends. It can be built from values, from JSON
 * (missing fields give -1) or by copying another instance. ToObject writes the id back as an int
 * so that the JSON constructor can read it again.
 */
using System;
using LitJson;

[Serializable]
public class BlessingDynamicInfoObject
{
	public DatabaseManager.BlessingID id;
	public long endTime;

	public BlessingDynamicInfoObject()
	{}

	public BlessingDynamicInfoObject(DatabaseManager.BlessingID id, long endTime)
	{
		init(id, endTime);
	}

	public BlessingDynamicInfoObject(JsonData json)
	{
		init((DatabaseManager.BlessingID) json.Int("id", -1), json.Long("endTime", -1L));
	}

	public BlessingDynamicInfoObject(BlessingDynamicInfoObject other)
	{
		init(other.id, other.endTime);
	}

	private void init(DatabaseManager.BlessingID id, long endTime)
	{
		this.id = id;
		this.endTime = endTime;
	}

	public JsonData ToObject()
	{
		JsonData json = new JsonData();
		json["id"] = (int) id;
		json["endTime"] = endTime;

		return json;
	}
}
