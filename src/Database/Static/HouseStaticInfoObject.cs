/*
 * Holds the fixed table row for one house type at one level: capacity, upgrade requirement and
 * resource, sell value, combat stats and profit settings. Both constructors pass the same twelve
 * values to init in one order, and the private setters keep them read-only afterwards.
 */
using UnityEngine;
using LitJson;

[System.Serializable]
public class HouseStaticInfoObject
{
	public HouseStaticInfoObject()
	{

	}

	/// <summary>
	/// The argument order must match init's: type, capacity, level, the two upgrade fields and
	/// sell, then the five floats and finally profitLimit.
	/// </summary>
	public HouseStaticInfoObject(int type, int maxCapacity, int level, int upRequireLv, int upRequireResource, int sell,
		float baseHP, float hpMultiplier, float baseAtk, float atkSpeed, float profitBasis, int profitLimit)
	{
		init(type, maxCapacity, level, upRequireLv, upRequireResource, sell, baseHP, hpMultiplier, baseAtk, atkSpeed, profitBasis, profitLimit);
	}

	public HouseStaticInfoObject(JsonData json)
	{
		// The JSON keys match the property names; the float stats get the integer -1 as their
		// default, which converts to -1f.
		init(JsonToValue.Int(json, "type", -1),
			JsonToValue.Int(json, "maxCapacity", -1),
			JsonToValue.Int(json, "level", -1),
			JsonToValue.Int(json, "upRequireLv", -1),
			JsonToValue.Int(json, "upRequireResource", -1),
			JsonToValue.Int(json, "sell", -1),
			JsonToValue.Float(json, "baseHP", -1),
			JsonToValue.Float(json, "hpMultiplier", -1),
			JsonToValue.Float(json, "baseAtk", -1),
			JsonToValue.Float(json, "atkSpeed", -1),
			JsonToValue.Float(json, "profitBasis", -1),
			JsonToValue.Int(json, "profitLimit", -1));
	}

	public int type { private set; get;}
	public int maxCapacity { private set; get; }
	public int level { private set; get; }
	public int upRequireLv { private set; get; }
	public int upRequireResource { private set; get; }
	public int sell { private set; get; }
	public float baseHP { private set; get; }
	public float hpMultiplier { private set; get; }
	public float baseAtk { private set; get; }
	public float atkSpeed { private set; get; }
	/// <summary>
	/// profitBasis is a float while profitLimit is an int, matching their JsonToValue.Float and
	/// JsonToValue.Int reads.
	/// </summary>
	public float profitBasis { private set; get; }
	public int profitLimit { private set; get; }

	void init(int type, int maxCapacity, int level, int upRequireLv, int upRequireResource, int sell,
			float baseHP, float hpMultiplier, float baseAtk, float atkSpeed, float profitBasis, int profitLimit)
	{
		this.type = type;
		this.maxCapacity = maxCapacity;
		this.level = level;
		this.upRequireLv = upRequireLv;
		this.upRequireResource = upRequireResource;
		this.sell = sell;
		this.baseHP = baseHP;
		this.hpMultiplier = hpMultiplier;
		this.baseAtk = baseAtk;
		this.atkSpeed = atkSpeed;
		this.profitBasis = profitBasis;
		this.profitLimit = profitLimit;
	}
}
