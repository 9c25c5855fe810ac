using UnityEngine;
using System;
using System.Collections.Generic;

// One dino on the scene (zoo, battle, animations) over its DinoDynamicInfoObject, and the rules of a dino's numbers.
// hp is a fraction of maxHP; it recovers from startHealingTime at healingSpeed (per second) once the dino is fed.
public class Dino : MonoBehaviour
{
	public const int expPerLevel = 50;			// exp to the next level: 50 x level x stars
	public const int feedCostPerLevel = 10;		// coins to feed: 10 x level x stars
	public const float feedTimePerLevel = 60f;	// seconds a fed dino takes from 0 to full hp: 60 x level x stars
	public const int soulDinoID = 999;			// a tribute that raises the soul level and gives no exp

	private DatabaseManager dbManager;
	private TribalInfoObject tribe;

	public SkeletonFixedAnimation sAnim { get; private set; }
	public HPController hpCtrl { get; private set; }

	public DinoDynamicInfoObject dynamicData { get; private set; }
	public DinoStaticInfoObject staticData { get { return dbManager.dinoSettings[dynamicData.staticDataID]; } }

	public int id { get { return dynamicData.id; } }
	public int staticDataID { get { return dynamicData.staticDataID; } }
	public int dinoZooID { get { return dynamicData.dinoZooID; } set { dynamicData.dinoZooID = value; } }
	public int level { get { return dynamicData.level; } set { dynamicData.level = value; } }
	public int exp { get { return dynamicData.exp; } set { dynamicData.exp = value; } }
	public int soulLevel { get { return dynamicData.soulLevel; } }
	public bool isLock { get { return dynamicData.isLocked; } set { dynamicData.isLocked = value; } }
	public string nickname { get { return dynamicData.nickname; } set { dynamicData.nickname = value; } }
	public List<int> runeID { get { return dynamicData.runeID; } }
	public float hp { get { return getHP(dynamicData); } }
	public float healingSpeed { get { return dynamicData.healingSpeed; } }

	public int evoID { get { return staticData.evoID; } }
	public int dinoZooType { get { return staticData.dinoZooType; } }
	public int maxLevel { get { return staticData.maxLevel; } }
	public int starLevel { get { return staticData.starLevel; } }
	public float atkSpeed { get { return staticData.atkSpeed; } }
	public int soldier1ID { get { return staticData.soldier1ID; } }
	public int soldier2ID { get { return staticData.soldier2ID; } }

	public int maxExp { get { return getMaxExp(dynamicData, staticData); } }
	public int maxHP { get { return getMaxHP(dynamicData, staticData, dbManager); } }
	public int atk { get { return getAtk(dynamicData, staticData, dbManager, tribe); } }
	public float dps { get { return atkSpeed > 0f ? atk / atkSpeed : 0f; } }
	public int power { get { return getPower(dynamicData, staticData, dbManager, tribe); } }

	void Awake()
	{
		sAnim = GetComponent<SkeletonFixedAnimation>();
		hpCtrl = GetComponent<HPController>();
	}

	public void initialize(TribalInfoObject tribe, DinoDynamicInfoObject dynamicData)
	{
		dbManager = DatabaseManager.getRuntime();
		this.tribe = tribe;
		updateDynamicData(dynamicData);
	}

	public void updateDynamicData(DinoDynamicInfoObject dynamicData)
	{
		this.dynamicData = dynamicData;
		hpCtrl.setMaxHP(maxHP);
		hpCtrl.setCurrentHP(hp);
	}

	#region rules

	// the value of a stat at this level: from base at level 1 to max at maxLevel
	private static float levelValue(int baseValue, int maxValue, int level, int maxLevel)
	{
		if (maxLevel <= 1) return baseValue;
		return baseValue + (maxValue - baseValue) * (float)(Math.Min(Math.Max(level, 1), maxLevel) - 1) / (maxLevel - 1);
	}

	// the sum of the runes of this type (item.dat num) that the dino wears
	private static float runeValue(DinoDynamicInfoObject dio, DatabaseManager dbm, DatabaseManager.ItemType type)
	{
		float sum = 0f;
		foreach (int rune in dio.runeID)
		{
			if (rune >= 0 && dbm.itemSettings.ContainsKey(rune) && dbm.itemSettings[rune].type == (int)type) sum += dbm.itemSettings[rune].parameter;
		}
		return sum;
	}

	public static int getMaxHP(DinoDynamicInfoObject dio, DinoStaticInfoObject dsio, DatabaseManager dbm)
	{
		return Mathf.FloorToInt(levelValue(dsio.baseHP, dsio.maxHP, dio.level, dsio.maxLevel) + runeValue(dio, dbm, DatabaseManager.ItemType.runeOfScale));
	}

	// attack of one hit: level, claw runes, and the tribe's dinoAtk blessing
	public static int getAtk(DinoDynamicInfoObject dio, DinoStaticInfoObject dsio, DatabaseManager dbm, TribalInfoObject tribe)
	{
		float atk = levelValue(dsio.baseATK, dsio.maxATK, dio.level, dsio.maxLevel) + runeValue(dio, dbm, DatabaseManager.ItemType.runeOfClaw);
		return Mathf.FloorToInt(atk * TribalInfoObject.getBlessingParameter(tribe, dbm, DatabaseManager.BlessingEffect.dinoAtk));
	}

	// as TribalInfoObject.getPower for a tribe: sqrt(HP x DPS) x 2, times the power factor of the dino's ability
	public static int getPower(DinoDynamicInfoObject dio, DinoStaticInfoObject dsio, DatabaseManager dbm, TribalInfoObject tribe)
	{
		float dps = dsio.atkSpeed > 0f ? getAtk(dio, dsio, dbm, tribe) / dsio.atkSpeed : 0f;
		float factor = dbm.abilitySettings.ContainsKey(dsio.abilityID) ? dbm.abilitySettings[dsio.abilityID].powerFactor : 1f;
		return Mathf.FloorToInt(Mathf.Sqrt(getMaxHP(dio, dsio, dbm) * dps) * 2f * factor);
	}

	public static float getHP(DinoDynamicInfoObject dio)
	{
		if (dio.healingSpeed <= 0f) return dio.hp;
		return Math.Min(1f, dio.hp + dio.healingSpeed * (DatabaseManager.now - dio.startHealingTime) / 1000f);
	}

	// seconds until a fed dino is at full hp (0 when it is not healing)
	public static float getRecoverTime(DinoDynamicInfoObject dio)
	{
		if (dio.healingSpeed <= 0f) return 0f;
		return (1f - getHP(dio)) / dio.healingSpeed;
	}

	public static int getMaxExp(DinoDynamicInfoObject dio, DinoStaticInfoObject dsio)
	{
		return expPerLevel * dio.level * dsio.starLevel;
	}

	public static int getFeedCost(DinoDynamicInfoObject dio, DinoStaticInfoObject dsio)
	{
		return feedCostPerLevel * dio.level * dsio.starLevel;
	}

	// hp per second while fed
	public static float getHealingSpeed(DinoDynamicInfoObject dio, DinoStaticInfoObject dsio)
	{
		return 1f / (feedTimePerLevel * dio.level * dsio.starLevel);
	}

	// seconds a feeding now takes to full hp
	public static float getFeedTime(DinoDynamicInfoObject dio, DinoStaticInfoObject dsio)
	{
		return (1f - getHP(dio)) / getHealingSpeed(dio, dsio);
	}

	// the star level at the end of the dino's evolution chain
	public static int getMaxStarLevel(int staticID, DatabaseManager dbm)
	{
		DinoStaticInfoObject dsio = dbm.dinoSettings[staticID];
		while (dsio.evoID > 0 && dbm.dinoSettings.ContainsKey(dsio.evoID)) dsio = dbm.dinoSettings[dsio.evoID];
		return dsio.starLevel;
	}

	// the exp a tribute gives: small (1-2 stars), medium (3) or large (4-5); the soul dino gives soul level only
	public static int getProvidedExp(DinoDynamicInfoObject tribute, DatabaseManager dbm)
	{
		if (tribute.staticDataID == soulDinoID) return 0;
		int stars = dbm.dinoSettings[tribute.staticDataID].starLevel;
		if (stars <= 2) return dbm.smallExpDinoProvides;
		if (stars == 3) return dbm.mediumExpDinoProvides;
		return dbm.largeExpDinoProvides;
	}

	// a copy with the exp added: levels go up to the next multiple of 10 (growing passes it) and maxLevel,
	// where the exp stops at a full bar
	public static DinoDynamicInfoObject gainExp(DinoDynamicInfoObject dio, DinoStaticInfoObject dsio, DatabaseManager dbm, int exp)
	{
		DinoDynamicInfoObject result = new DinoDynamicInfoObject(dio);
		int levelCap = Math.Min(dsio.maxLevel, Mathf.CeilToInt(dio.level / 10f) * 10);
		result.exp += exp;
		while (result.level < levelCap && result.exp >= getMaxExp(result, dsio))
		{
			result.exp -= getMaxExp(result, dsio);
			result.level++;
		}
		if (result.level >= levelCap) result.exp = Math.Min(result.exp, getMaxExp(result, dsio));
		return result;
	}

	// the first dino of the evolution chain
	private static int evoRoot(int staticID, DatabaseManager dbm)
	{
		bool found = true;
		while (found)
		{
			found = false;
			foreach (DinoStaticInfoObject dsio in dbm.dinoSettings.Values)
			{
				if (dsio.evoID == staticID) { staticID = dsio.id; found = true; break; }
			}
		}
		return staticID;
	}

	public static bool isSameEvoGroup(int staticID1, int staticID2, DatabaseManager dbm)
	{
		return evoRoot(staticID1, dbm) == evoRoot(staticID2, dbm);
	}

	#endregion
}
