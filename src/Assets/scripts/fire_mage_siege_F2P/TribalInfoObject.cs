/*
 * Holds one player's tribe state: currencies, counters, timers, and lists of people, houses,
 * dinos, items, blessings, production sites and PvE progress. It converts that state to and from
 * the server's JSON. The constructors that take data all route through init, which copies the
 * scalars, appends array contents to the field-initialised lists, and fills the production
 * dictionary keyed by each entry's id. ToObject writes the same keys the JSON constructor reads,
 * including the renamed ones. Static helpers compute a power score from house HP and DPS, count
 * houses while excluding some types, and look up a blessing's parameter.
 */
using System;
using System.Collections.Generic;
using LitJson;
using UnityEngine;

/// <summary> 部族の情報 </summary>
[Serializable]
public class TribalInfoObject
{
	/// <summary> ガチャ時の効果 </summary>
	public const int gachaBonus = 30;

	/// <summary> ID </summary>
	public int id;
	/// <summary> 所有者ID </summary>
	public long memberID;
	/// <summary> 国ID </summary>
	public int country;
	/// <summary> コイン所持量 </summary>
	public int coin;
	/// <summary> コインの保有限界 </summary>
	public int vaultLimitLv;
	/// <summary> 友情ポイント所持量 </summary>
	public int friendlyPoint;
	/// <summary> 召還ポイント所持量 </summary>
	public int summonPoint;
	/// <summary> ソウルジェム所持量 </summary>
	public int soulGem;
	/// <summary> クローバー所持量 </summary>
	public int clover;
	/// <summary> 召还石所持量 </summary>
	public int summonGem;
	/// <summary> 収容数上限 </summary>
	public int dinoLimit;
	/// <summary> 導きの間の累計回数 </summary>
	public int gachaCounter;
	/// <summary> pvp実行回数 </summary>
	public int pvpTimes;
	/// <summary> 現在の行動力回復の起点となる時間 </summary>
	public long profitSPstartTime;
	/// <summary> 行動力 </summary>
	public int profitSP;
	/// <summary> 部族レベル </summary>
	public int tribalLevel;
	/// <summary> 部族の経験値 </summary>
	public int tribalExp;
	/// <summary> 部族順位 </summary>
	public int rank;
	/// <summary> 背景画像id </summary>
	public int photoID_Background;
	/// <summary> 部族画像id </summary>
	public int photoID_Totem;
	/// <summary> デイリーログインをもらった最終の時間 </summary>
	public long dailyBonusLastDate;
	/// <summary> デイリーログイン累計回数 </summary>
	public int dailyBonusTimes;

	/// <summary> 隊員 </summary>
	public List<PeopleInfoObject> people = new List<PeopleInfoObject>();

	/// <summary> ハウス </summary>
	public List<HouseDynamicInfoObject> houses = new List<HouseDynamicInfoObject>();

	//↓ムラのビックリマークが使用
	/// <summary>所持しているドラゴンの図鑑の情報。</summary>
	public List<DinoZooInfoObject> dinoZoos = new List<DinoZooInfoObject>();

	/// <summary>所持しているドラゴンの情報。</summary>
	public List<DinoDynamicInfoObject> dinos = new List<DinoDynamicInfoObject>();

	/// <summary>売却などして、保有していることにするアイテムの情報達。</summary>
	public List<ItemInfoObject> backpack = new List<ItemInfoObject>();

	/// <summary>
	/// getBlessingParameter looks up each entry's settings by its id.
	/// </summary>
	public List<BlessingDynamicInfoObject> blessings = new List<BlessingDynamicInfoObject>();

	///<summary>エボ石の生産所の情報。</summary>
	public Dictionary<int,EvoItemProductionInfo> evoItemProductionInfos = new Dictionary<int, EvoItemProductionInfo>();

	/// <summary>
	/// Filled from the 'pveStages' integer array and written back under the same key.
	/// </summary>
	public List<int> pveProgress = new List<int>();

	//アニマクリエイター報酬受け取り
	public List<float> ghostfires = new List<float>();

	/// <summary>最後に守護石を受け取った時間。</summary>
	public long lastDefenceTime = 0;


	/// <summary>
	/// Leaves every scalar at zero and every collection empty.
	/// </summary>
	public TribalInfoObject()
	{
	}

	/// <summary>
	/// Takes arrays rather than lists. init appends their elements to this object's own lists, so
	/// the caller's arrays are not kept.
	/// </summary>
	public TribalInfoObject(int id, long memberID, int country, int coin, int vaultLimit, int friendlyPoint,
			int summonPoint, int soulGem, int clover, int summonGem, int dinoLimit, int gachaCounter,
			int pvpTimes, long profitSPstartTime, int profitSP, int tribalLevel, int tribalExp, int rank,
			int photoID_Background, int photoID_Totem, long dailyBonusLastDate, int dailyBonusTimes,
			PeopleInfoObject[] people, HouseDynamicInfoObject[] houses,
			DinoZooInfoObject[] dinoZoos, DinoDynamicInfoObject[] dinos, ItemInfoObject[] backpack, BlessingDynamicInfoObject[] blessings,
			EvoItemProductionInfo[] evoItemProductionInfo, int[] pveProgress,long lastDefenceTime)
	{
		this.init(id, memberID, country, coin, vaultLimit, friendlyPoint,
			summonPoint, soulGem, clover, summonGem, dinoLimit, gachaCounter,
			pvpTimes, profitSPstartTime, profitSP, tribalLevel, tribalExp, rank,
			photoID_Background, photoID_Totem, dailyBonusLastDate, dailyBonusTimes,
			people, houses, dinoZoos, dinos, backpack,blessings, evoItemProductionInfo, pveProgress,lastDefenceTime);
	}

	/// <summary>
	/// The lists and dictionary are rebuilt from arrays taken from other. The dictionary values are
	/// flattened in enumeration order, and init re-keys them by their own id.
	/// </summary>
	public TribalInfoObject(TribalInfoObject other)
	{
		EvoItemProductionInfo[] evos = new EvoItemProductionInfo[other.evoItemProductionInfos.Count];
		int index = 0;
		foreach (var val in other.evoItemProductionInfos)
		{
			evos[index] = val.Value;
			++index;
		}
		this.init(other.id, other.memberID, other.country, other.coin, other.vaultLimitLv, other.friendlyPoint,
					other.summonPoint, other.soulGem, other.clover, other.summonGem, other.dinoLimit, other.gachaCounter,
						other.pvpTimes, other.profitSPstartTime, other.profitSP, other.tribalLevel, other.tribalExp, other.rank,
							other.photoID_Background, other.photoID_Totem, other.dailyBonusLastDate, other.dailyBonusTimes,
								other.people.ToArray(), other.houses.ToArray(), other.dinoZoos.ToArray(), other.dinos.ToArray(), other.backpack.ToArray(), other.blessings.ToArray(), evos, other.pveProgress.ToArray(),other.lastDefenceTime);
	}

	//JSONから作る。
	public TribalInfoObject(JsonData json)
	{
		// Each list section reads an optional JSON array. When the key is present, one element is
		// built per entry with that type's JSON constructor. When it is absent, an empty array is
		// used, so init gets an empty array rather than null for these lists.
		PeopleInfoObject[] people;
		int i;
		if (json.Contains("people"))
		{
			people = new PeopleInfoObject[json["people"].Count];
			for (i = 0; i < json["people"].Count;++i)
			{
				people[i] = new PeopleInfoObject(json["people"][i]);
			}
		}
		else
		{
			people = new PeopleInfoObject[0];
		}

		HouseDynamicInfoObject[] houses;
		if (json.Contains("houses"))
		{
			houses = new HouseDynamicInfoObject[json["houses"].Count];
			for (i = 0; i < json["houses"].Count; ++i)
			{
				houses[i] = new HouseDynamicInfoObject(json["houses"][i]);
			}
		}
		else
		{
			houses = new HouseDynamicInfoObject[0];
		}

		DinoZooInfoObject[] dinoZoos;
		if (json.Contains("dinoZoos"))
		{
			dinoZoos = new DinoZooInfoObject[json["dinoZoos"].Count];
			for (i = 0; i < json["dinoZoos"].Count; ++i)
			{
				dinoZoos[i] = new DinoZooInfoObject(json["dinoZoos"][i]);
			}
		}
		else
		{
			dinoZoos = new DinoZooInfoObject[0];
		}

		DinoDynamicInfoObject[] dinos;
		if (json.Contains("dinos"))
		{
			dinos = new DinoDynamicInfoObject[json["dinos"].Count];
			for (i = 0; i < json["dinos"].Count; ++i)
			{
				dinos[i] = new DinoDynamicInfoObject(json["dinos"][i]);
			}
		}
		else
		{
			dinos = new DinoDynamicInfoObject[0];
		}

		ItemInfoObject[] backpack;
		if (json.Contains("backpack"))
		{
			backpack = new ItemInfoObject[json["backpack"].Count];
			for (i = 0; i < json["backpack"].Count; ++i)
			{
				backpack[i] = new ItemInfoObject(json["backpack"][i]);
			}
		}
		else
		{
			backpack = new ItemInfoObject[0];
		}

		BlessingDynamicInfoObject[] blessings;
		if (json.Contains("blessings"))
		{
			blessings = new BlessingDynamicInfoObject[json["blessings"].Count];
			for (i = 0; i < json["blessings"].Count; ++i)
			{
				blessings[i] = new BlessingDynamicInfoObject(json["blessings"][i]);
			}
		}
		else
		{
			blessings = new BlessingDynamicInfoObject[0];
		}

		EvoItemProductionInfo[] evoItemProductionInfo;
		if (json.Contains("evoItem"))
		{
			evoItemProductionInfo = new EvoItemProductionInfo[json["evoItem"].Count];
			for(i = 0; i < json["evoItem"].Count; ++i)
			{
				evoItemProductionInfo[i] = new EvoItemProductionInfo(json["evoItem"][i]);
			}
		}
		else
		{
			evoItemProductionInfo = new EvoItemProductionInfo[0];
		}

		// Without a 'dailyLogin' object both values stay 0. With one, a missing 'receiveTime' or
		// 'num' becomes -1.
		long dailyLoginTime = 0;
		int dailyLoginTimes = 0;
		if (json.Contains("dailyLogin"))
		{
			JsonData dailyLoginData = json["dailyLogin"];

			dailyLoginTime = JsonToValue.Long(dailyLoginData, "receiveTime", -1);
			dailyLoginTimes = JsonToValue.Int(dailyLoginData, "num", -1);
		}

		int[] pveProgress = JsonToValue.IntArray(json,"pveStages");

		long lastDefenceTime = JsonToValue.Long(json, "lastDefTime", -1);
		// Several JSON keys differ from the field names: 'soulGemNum' fills gachaCounter, 'pvpNum'
		// fills pvpTimes, 'standingsPoint' fills rank and 'totem' fills photoID_Totem. Any missing
		// scalar becomes -1.
		this.init(JsonToValue.Int(json, "id", -1), JsonToValue.Long(json, "memberId", -1),
			JsonToValue.Int(json, "country", -1), JsonToValue.Int(json, "coin", -1), JsonToValue.Int(json, "vaultLimitLv", -1), JsonToValue.Int(json, "friendlyPoint", -1),
			JsonToValue.Int(json, "summonPoint", -1), JsonToValue.Int(json, "soulGem", -1), JsonToValue.Int(json, "clover", -1), JsonToValue.Int(json, "summonGem", -1),
			JsonToValue.Int(json, "dinoLimit", -1), JsonToValue.Int(json, "soulGemNum", -1), JsonToValue.Int(json, "pvpNum", -1), JsonToValue.Long(json, "profitSpStartTime", -1),
			JsonToValue.Int(json, "profitSp", -1), JsonToValue.Int(json, "tribalLevel", -1), JsonToValue.Int(json, "tribalExp", -1), JsonToValue.Int(json, "standingsPoint", -1),
			JsonToValue.Int(json, "photoID_Background", -1), JsonToValue.Int(json, "totem", -1), dailyLoginTime, dailyLoginTimes,
			people, houses, dinoZoos, dinos, backpack,blessings, evoItemProductionInfo, pveProgress, lastDefenceTime);
	}

	/// <summary>
	/// init appends rather than replaces, so it relies on being called once, on a fresh object
	/// whose collections are still empty, as the constructors do.
	/// </summary>
	private void init(int id, long memberID, int country, int coin, int vaultLimitLv, int friendlyPoint,
			int summonPoint, int soulGem, int clover, int summonGem, int dinoLimit,
			int gachaCounter, int pvpTimes, long profitSPstartTime, int profitSP, int tribalLevel, int tribalExp,
			int rank, int photoID_Background, int photoID_Totem, long dailyBonusLastDate, int dailyBonusTimes,
			PeopleInfoObject[] people, HouseDynamicInfoObject[] houses,
			DinoZooInfoObject[] dinoZoos, DinoDynamicInfoObject[] dinos, ItemInfoObject[] backpack,BlessingDynamicInfoObject[] blessings,
			EvoItemProductionInfo[] evoItemProductionInfo, int[] pveProgress , long lastDefenceTime)
	{
		this.id = id;
		this.memberID = memberID;
		this.country = country;
		this.coin = coin;
		this.vaultLimitLv = vaultLimitLv;

		this.friendlyPoint = friendlyPoint;
		this.summonPoint = summonPoint;
		this.soulGem = soulGem;
		this.clover = clover;
		this.summonGem = summonGem;

		this.dinoLimit = dinoLimit;
		this.gachaCounter = gachaCounter;
		this.pvpTimes = pvpTimes;
		this.profitSPstartTime = profitSPstartTime;
		this.profitSP = profitSP;
		this.tribalLevel = tribalLevel;
		this.tribalExp = tribalExp;

		this.rank = rank;
		this.photoID_Background = photoID_Background;
		this.photoID_Totem = photoID_Totem;
		this.dailyBonusLastDate = dailyBonusLastDate;
		this.dailyBonusTimes = dailyBonusTimes;

		this.people.AddRange(people);
		this.houses.AddRange(houses);
		this.dinoZoos.AddRange(dinoZoos);
		this.dinos.AddRange(dinos);
		this.backpack.AddRange(backpack);
		this.blessings.AddRange(blessings);

		for (int i = 0; i < evoItemProductionInfo.Length; ++i)
		{
			// Dictionary.Add throws on a repeated key, so production entries must have distinct
			// ids.
			this.evoItemProductionInfos.Add(evoItemProductionInfo[i].id, evoItemProductionInfo[i]);
		}

		this.pveProgress.AddRange(pveProgress);
		this.lastDefenceTime = lastDefenceTime;
	}

	//JSONに変換する。
	public JsonData ToObject()
	{
		JsonData data = new JsonData();
		data["id"] = this.id;
		data["memberId"] = this.memberID;
		data["country"] = this.country;
		data["coin"] = this.coin;
		data["vaultLimitLv"] = this.vaultLimitLv;
		data["friendlyPoint"] = this.friendlyPoint;
		data["summonPoint"] = this.summonPoint;
		data["soulGem"] = this.soulGem;
		data["clover"] = this.clover;
		data["summonGem"] = this.summonGem;

		data["dinoLimit"] = this.dinoLimit;
		data["soulGemNum"] = this.gachaCounter;
		data["pvpNum"] = this.pvpTimes;

		data["profitSpStartTime"] = this.profitSPstartTime;
		data["profitSp"] = this.profitSP;
		data["tribalLevel"] = this.tribalLevel;
		data["tribalExp"] = this.tribalExp;
		data["standingsPoint"] = this.rank;

		data["photoID_Background"] = this.photoID_Background;
		data["totem"] = this.photoID_Totem;

		data["dailyLogin"] = new JsonData();
		data["dailyLogin"]["receiveTime"] = this.dailyBonusLastDate;
		data["dailyLogin"]["num"] = this.dailyBonusTimes;

		// An empty list is serialised once to "[]" and reparsed for each empty collection, so that
		// key is written as an empty JSON array. The non-empty branches build their arrays through
		// Add instead.
		List<int> hoge = new List<int>();
		string s = JsonMapper.ToJson(hoge);
		if (this.people.Count == 0)
		{
			data["people"] = JsonMapper.ToObject(new JsonReader(s));
		}
		else
		{
			data["people"] = new JsonData();
			foreach (var o in this.people)
			{
				data["people"].Add(o.ToObject(-1, -1));
			}
		}

		if (this.houses.Count == 0)
		{
			data["houses"] = JsonMapper.ToObject(new JsonReader(s));
		}
		else
		{
			data["houses"] = new JsonData();
			foreach (var o in this.houses)
			{
				data["houses"].Add(o.ToObject());
			}
		}

		if (this.dinoZoos.Count == 0)
		{
			data["dinoZoos"] = JsonMapper.ToObject(new JsonReader(s));
		}
		else
		{
			data["dinoZoos"] = new JsonData();
			foreach (var o in this.dinoZoos)
			{
				data["dinoZoos"].Add(o.ToObject());
			}
		}

		if (this.dinos.Count == 0)
		{
			data["dinos"] = JsonMapper.ToObject(new JsonReader(s));
		}
		else
		{
			data["dinos"] = new JsonData();
			foreach (var o in this.dinos)
			{
				data["dinos"].Add(o.ToObject());
			}
		}

		if (this.backpack.Count == 0)
		{
			data["backpack"] = JsonMapper.ToObject(new JsonReader(s));
		}
		else
		{
			data["backpack"] = new JsonData();
			foreach (var o in this.backpack)
			{
				data["backpack"].Add(o.ToObject());
			}
		}

		if (this.blessings.Count == 0)
		{
			data["blessings"] = JsonMapper.ToObject(new JsonReader(s));
		}
		else
		{
			data["blessings"] = new JsonData();
			foreach (var o in this.blessings)
			{
				data["blessings"].Add(o.ToObject());
			}
		}

		if (this.evoItemProductionInfos.Count == 0)
		{
			data["evoItem"] = JsonMapper.ToObject(new JsonReader(s));
		}
		else
		{
			data["evoItem"] = new JsonData();
			// Entries are written in dictionary enumeration order without the keys. Reading them
			// back, init keys each entry by its id.
			foreach(var o in this.evoItemProductionInfos)
			{
				data["evoItem"].Add(o.Value.ToObject());
			}
		}

		// The list goes through a JSON text round trip, which yields an array even when the list
		// is empty.
		string s_PveProgress = JsonMapper.ToJson(this.pveProgress);
		data["pveStages"] = JsonMapper.ToObject(new JsonReader(s_PveProgress));

		data["lastDefTime"] = this.lastDefenceTime;

		Debug.Log(data.ToString());
		return data;
	}

	/// <summary>
	/// Computes a power score from houses laid out by positionID. The highest position sets the
	/// array size, and a tribe with no house above position 0 scores 0.
	/// </summary>
	public static int getPower(TribalInfoObject target, DatabaseManager dbManager)
	{
		int maxPosID = 0;
		foreach (HouseDynamicInfoObject o in target.houses)
		{
			if (o.positionID > maxPosID)
			{
				maxPosID = o.positionID;
			}
		}

		if (maxPosID == 0)
		{
			return 0;
		}

		//HP、DPS取得、計算
		float[] HPs = new float[maxPosID + 1];
		float[] DPSs = new float[maxPosID + 1];
		for (int cnt = 0; cnt <= maxPosID; ++cnt)
		{
			// Positions without a house contribute zero HP and DPS. A present house's static
			// settings are indexed by its type and then its level.
			HouseDynamicInfoObject target_house = target.houses.Find(x => x.positionID == cnt);

			if (target_house != null)
			{
				HouseStaticInfoObject target_staticHouse = dbManager.houseSettings[target_house.type][target_house.level];

				HPs[cnt] = House.getMaxHP(target_house, target_staticHouse, target);
				DPSs[cnt] = House.getDPS(target_house, target_staticHouse, target, dbManager);
			}
			else
			{
				HPs[cnt] = 0;
				DPSs[cnt] = 0;
			}
		}

		//以下計算式はサーバーの正式なもの
		float calc = 0;
		// Each position p, from the highest down to 1, adds its HP times the mean of its DPS and
		// the DPS at p-1; position 0 only supplies DPS. Example: houses at 1 and 2 with HP 100
		// each and DPS 10 and 20, and none at 0, give 100*(20+10)/2 + 100*(10+0)/2 = 2000. The
		// result is floor(sqrt(2000)*2) = floor(89.44) = 89.
		for (int cnt = maxPosID; cnt > 0; --cnt)
		{
			calc += HPs[cnt] * ((DPSs[cnt] + DPSs[cnt - 1]) / 2.0f);
		}

		return Mathf.FloorToInt( Mathf.Sqrt(calc) * 2);
	}

	/// <summary> ヤグラとアニマクリエイターとハバキリーンとポータルを除くハウスの数を取得 </summary>
	public static int houseCount(TribalInfoObject target)
	{
		int houseCount = 0;

		foreach (var house in target.houses)
		{
			if (house.type != 6 && house.type != 5 && house.type != 9 && house.profitType != 6)
			{
				houseCount += 1;
			}
		}

		return houseCount;
	}

	/// <summary>
	/// Returns the parameter of the first blessing, in list order, whose setting has the given
	/// effect type, or 1.0 when none matches. Each blessing's id is used to index blessingSettings
	/// during the search.
	/// </summary>
	public static float getBlessingParameter(TribalInfoObject target, DatabaseManager dbManager, DatabaseManager.BlessingEffect type,float defaultValue = 1.0f)
	{
		float ans = 1.0f;
		BlessingDynamicInfoObject blessing = target.blessings.Find(x => dbManager.blessingSettings[x.id].type == type);
		if (blessing != null)
		{
			ans = dbManager.blessingSettings[blessing.id].parameter;
		}
		return ans;
	}
}
