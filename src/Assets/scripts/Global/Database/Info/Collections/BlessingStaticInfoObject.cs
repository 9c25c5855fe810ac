/*
 * Holds a blessing's fixed definition: id, effect type, parameter, duration, component and cost,
 * read once from JSON and exposed as read-only properties.
 */
using System;
using LitJson;

[Serializable]
public class BlessingStaticInfoObject
{
	public BlessingStaticInfoObject()
	{}

	public BlessingStaticInfoObject(int id, int type, float parameter, long time, string component, int cost)
	{
		init(id, type, parameter, time, component, cost);
	}

	public BlessingStaticInfoObject(JsonData json)
	{
		// The JSON keys differ from the property names: "componentId" fills component and
		// "soulGem" fills cost. Missing numbers become -1 and a missing component becomes an empty
		// string.
		init(
			json.Int("id", -1),
			json.Int("type", -1),
			json.Float("parameter", -1.0f),
			json.Long("time", -1L),
			json.String("componentId", string.Empty),
			json.Int("soulGem", -1)
			);
	}

	public DatabaseManager.BlessingID id {
		get;
		private set;
	}

	public DatabaseManager.BlessingEffect type {
		get;
		private set;
	}

	public float parameter {
		get;
		private set;
	}

	public long time {
		get;
		private set;
	}

	public string component {
		get;
		private set;
	}

	public int cost {
		get;
		private set;
	}

	private void init(int id, int type, float parameter, long time, string component, int cost)
	{
		// The ints are cast to the enums without a range check, so a -1 from a missing field
		// becomes an enum value that may have no name.
		this.id = (DatabaseManager.BlessingID) id;
		this.type = (DatabaseManager.BlessingEffect) type;
		this.parameter = parameter;
		this.time = time;
		this.component = component;
		this.cost = cost;
	}

}
