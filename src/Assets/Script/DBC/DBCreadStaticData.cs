/*
 * Keeps the local static game tables in step with the server. The constructor sends, for each of
 * 24 tables, its name and the MD5 of the matching local .dat file. execute then reads the
 * response's failDat list. For each table found there, it parses the raw text through dbm or
 * dbm.shop and writes it to the same file name, so the next check sends the new hash. Table names,
 * file names and parsers must agree between the constructor and execute.
 */
using UnityEngine;
using System.Collections;
using System.Text.RegularExpressions;
using LitJson;

public class DBCreadStaticData : DBCommandBase
{
	public DBCreadStaticData(DatabaseManager dbm) : base(dbm)
	{
		// Uses priority 0, unlike the 100 set by the other commands in this document.
		priority = 0;
		targetAPI = "StaticDataAction/readStaticData";
		apiDebugCode = "RDSD";

		// check is a JSON array. Each entry is added empty and then filled by index, so index n
		// must equal the entry's position, and inserting or removing a table means renumbering
		// every later line.
		data["check"] = new JsonData();
		// getFileMD5 receives the file name together with the parser for that file, and its result
		// becomes the value the server compares against.
		data["check"].Add(new JsonData());  data["check"][0]["name"] = "staticHouse";					data["check"][0]["value"] = dbm.getFileMD5("house.dat", new DatabaseManager.DataParser(dbm.parseHouseData));
		// The name staticHouseRequiremen is sent exactly as spelled and must match the lookup in
		// execute.
		data["check"].Add(new JsonData());	data["check"][1]["name"] = "staticHouseRequiremen";			data["check"][1]["value"] = dbm.getFileMD5("houseReq.dat", new DatabaseManager.DataParser(dbm.parseHosueRequirementData));
		// From here on, the server names often differ from the file names, for example
		// staticMaxPositionIDLimit pairs with spaceReq.dat.
		data["check"].Add(new JsonData());	data["check"][2]["name"] = "staticMaxPositionIDLimit";		data["check"][2]["value"] = dbm.getFileMD5("spaceReq.dat", new DatabaseManager.DataParser(dbm.parseSpaceRequirementData));
		data["check"].Add(new JsonData());	data["check"][3]["name"] = "staticTribalBuildLimit";		data["check"][3]["value"] = dbm.getFileMD5("buildLimit.dat", new DatabaseManager.DataParser(dbm.parseBuildLimitData));
		data["check"].Add(new JsonData());	data["check"][4]["name"] = "staticUpRequireLv";				data["check"][4]["value"] = dbm.getFileMD5("expLimit.dat", new DatabaseManager.DataParser(dbm.parseExpLimitData));
		data["check"].Add(new JsonData());	data["check"][5]["name"] = "staticDinoInfo";				data["check"][5]["value"] = dbm.getFileMD5("dino.dat", new DatabaseManager.DataParser(dbm.parseDinoData));
		data["check"].Add(new JsonData());	data["check"][6]["name"] = "staticEventExp";				data["check"][6]["value"] = dbm.getFileMD5("eventExp.dat", new DatabaseManager.DataParser(dbm.parseEventExpData));
		data["check"].Add(new JsonData());	data["check"][7]["name"] = "staticBlessing";				data["check"][7]["value"] = dbm.getFileMD5("blessing.dat", new DatabaseManager.DataParser(dbm.parseBlessingData));
		data["check"].Add(new JsonData());	data["check"][8]["name"] = "staticSoldierInfo";				data["check"][8]["value"] = dbm.getFileMD5("soldier.dat", new DatabaseManager.DataParser(dbm.parseSoldierData));
		data["check"].Add(new JsonData());	data["check"][9]["name"] = "staticEvoItem";					data["check"][9]["value"] = dbm.getFileMD5("evoItem.dat", new DatabaseManager.DataParser(dbm.parseEvoItemData));
		data["check"].Add(new JsonData());	data["check"][10]["name"] = "staticItemInfo";				data["check"][10]["value"] = dbm.getFileMD5("item.dat", new DatabaseManager.DataParser(dbm.parseItemData));
		data["check"].Add(new JsonData());	data["check"][11]["name"] = "staticPveTribal";				data["check"][11]["value"] = dbm.getFileMD5("pve.dat", new DatabaseManager.DataParser(dbm.parsePvEData));
		data["check"].Add(new JsonData());	data["check"][12]["name"] = "staticTribalEvent";			data["check"][12]["value"] = dbm.getFileMD5("tribalEvent.dat", new DatabaseManager.DataParser(dbm.parseTribalRandomEventData));
		data["check"].Add(new JsonData());	data["check"][13]["name"] = "staticAbility";				data["check"][13]["value"] = dbm.getFileMD5("ability.dat", new DatabaseManager.DataParser(dbm.parseAbilityData));
		data["check"].Add(new JsonData());	data["check"][14]["name"] = "staticDinoEvo";				data["check"][14]["value"] = dbm.getFileMD5("dinoEvoReq.dat", new DatabaseManager.DataParser(dbm.parseDinoEvoluteRequirementEventData));
		data["check"].Add(new JsonData());	data["check"][15]["name"] = "staticHousePhoto";				data["check"][15]["value"] = dbm.getFileMD5("houseSkin.dat", new DatabaseManager.DataParser(dbm.parseHouseSkinCostData));
		data["check"].Add(new JsonData());	data["check"][16]["name"] = "staticTask";					data["check"][16]["value"] = dbm.getFileMD5("missions.dat", new DatabaseManager.DataParser(dbm.parseMissionData));
		data["check"].Add(new JsonData());	data["check"][17]["name"] = "staticDiscoveryGifts";			data["check"][17]["value"] = dbm.getFileMD5("explore.dat", new DatabaseManager.DataParser(dbm.parseExploreData));
		data["check"].Add(new JsonData());	data["check"][18]["name"] = "staticExchangeRate";			data["check"][18]["value"] = dbm.getFileMD5("misc.dat", new DatabaseManager.DataParser(dbm.parseMiscData));
		data["check"].Add(new JsonData());	data["check"][19]["name"] = "staticRankGifts";				data["check"][19]["value"] = dbm.getFileMD5("allRankReward.dat", new DatabaseManager.DataParser(dbm.parseAllRankRewardData));
		data["check"].Add(new JsonData());	data["check"][20]["name"] = "staticCountryRankGifts";		data["check"][20]["value"] = dbm.getFileMD5("countryRankReward.dat", new DatabaseManager.DataParser(dbm.parseCountryRankRewardData));
		data["check"].Add(new JsonData());	data["check"][21]["name"] = "staticDailyLoginGifts";		data["check"][21]["value"] = dbm.getFileMD5("dailyBonus.dat", new DatabaseManager.DataParser(dbm.parseDailyBonusData));
		data["check"].Add(new JsonData());	data["check"][22]["name"] = "staticLevelingRune";			data["check"][22]["value"] = dbm.getFileMD5("runeCrafting.dat", new DatabaseManager.DataParser(dbm.parseRuneCraftingCostData));
		// Only this name varies: it appends dbm.locale, so a locale of "en" gives
		// staticDeposit_en. Its parser lives on dbm.shop rather than on dbm.
		data["check"].Add(new JsonData());	data["check"][23]["name"] = "staticDeposit_"+ dbm.locale;	data["check"][23]["value"] = dbm.getFileMD5("storeEvent.dat", new DatabaseManager.DataParser(dbm.shop.parseStoreEventData));
	}

	public override IEnumerator execute()
	{
		executing = Status.executing;
		yield return dbm.StartCoroutine (send ());
		// Tables are updated only when the result is not a success and carries data; on success
		// nothing is parsed or written.
		if(!result.isSuccess && result.data != null)
		{
			// Each block looks up one table by name. An empty string means the server sent nothing
			// for it, and nothing is parsed or written for that table.
			string rawData = findData("staticHouse", result.data);
			if(!string.IsNullOrEmpty(rawData))
			{
				// Parsing comes before writing, so the in-memory data and the saved file come from
				// the same text.
				dbm.parseHouseData(rawData);
				dbm.writeToFile("house.dat", rawData);
			}
			
			rawData = findData("staticHouseRequiremen", result.data);
			if(!string.IsNullOrEmpty(rawData))
			{
				dbm.parseHosueRequirementData(rawData);
				dbm.writeToFile("houseReq.dat", rawData);
			}
			
			// staticMaxPositionIDLimit maps to spaceReq.dat and parseSpaceRequirementData, the
			// same pairing as in the constructor.
			rawData = findData("staticMaxPositionIDLimit", result.data);
			if(!string.IsNullOrEmpty(rawData))
			{
				dbm.parseSpaceRequirementData(rawData);
				dbm.writeToFile("spaceReq.dat", rawData);
			}
			
			rawData = findData("staticTribalBuildLimit", result.data);
			if(!string.IsNullOrEmpty(rawData))
			{
				dbm.parseBuildLimitData(rawData);
				dbm.writeToFile("buildLimit.dat", rawData);
			}
			
			// staticUpRequireLv maps to expLimit.dat and parseExpLimitData.
			rawData = findData("staticUpRequireLv", result.data);
			if(!string.IsNullOrEmpty(rawData))
			{
				dbm.parseExpLimitData(rawData);
				dbm.writeToFile("expLimit.dat", rawData);
			}
			
			rawData = findData("staticDinoInfo", result.data);
			if(!string.IsNullOrEmpty(rawData))
			{
				dbm.parseDinoData(rawData);
				dbm.writeToFile("dino.dat", rawData);
			}
			
			rawData = findData("staticEventExp", result.data);
			if(!string.IsNullOrEmpty(rawData))
			{
				dbm.parseEventExpData(rawData);
				dbm.writeToFile("eventExp.dat", rawData);
			}
			
			rawData = findData("staticBlessing", result.data);
			if(!string.IsNullOrEmpty(rawData))
			{
				dbm.parseBlessingData(rawData);
				dbm.writeToFile("blessing.dat", rawData);
			}
			
			rawData = findData("staticSoldierInfo", result.data);
			if(!string.IsNullOrEmpty(rawData))
			{
				dbm.parseSoldierData(rawData);
				dbm.writeToFile("soldier.dat", rawData);
			}
			
			rawData = findData("staticEvoItem", result.data);
			if(!string.IsNullOrEmpty(rawData))
			{
				dbm.parseEvoItemData(rawData);
				dbm.writeToFile("evoItem.dat", rawData);
			}
			
			rawData = findData("staticItemInfo", result.data);
			if(!string.IsNullOrEmpty(rawData))
			{
				dbm.parseItemData(rawData);
				dbm.writeToFile("item.dat", rawData);
			}
			
			rawData = findData("staticPveTribal", result.data);
			if(!string.IsNullOrEmpty(rawData))
			{
				dbm.parsePvEData(rawData);
				dbm.writeToFile("pve.dat", rawData);
			}
			
			rawData = findData("staticTribalEvent", result.data);
			if(!string.IsNullOrEmpty(rawData))
			{
				dbm.parseTribalRandomEventData(rawData);
				dbm.writeToFile("tribalEvent.dat", rawData);
			}

			rawData = findData("staticAbility", result.data);
			if(!string.IsNullOrEmpty(rawData))
			{
				dbm.parseAbilityData(rawData);
				dbm.writeToFile("ability.dat", rawData);
			}
			
			rawData = findData("staticDinoEvo", result.data);
			if(!string.IsNullOrEmpty(rawData))
			{
				dbm.parseDinoEvoluteRequirementEventData(rawData);
				dbm.writeToFile("dinoEvoReq.dat", rawData);
			}
			
			// staticHousePhoto maps to houseSkin.dat and parseHouseSkinCostData.
			rawData = findData("staticHousePhoto", result.data);
			if(!string.IsNullOrEmpty(rawData))
			{
				dbm.parseHouseSkinCostData(rawData);
				dbm.writeToFile("houseSkin.dat", rawData);
			}
			
			// staticTask maps to missions.dat and parseMissionData.
			rawData = findData("staticTask", result.data);
			if(!string.IsNullOrEmpty(rawData))
			{
				dbm.parseMissionData(rawData);
				dbm.writeToFile("missions.dat", rawData);
			}
			
			// staticDiscoveryGifts maps to explore.dat and parseExploreData.
			rawData = findData("staticDiscoveryGifts", result.data);
			if(!string.IsNullOrEmpty(rawData))
			{
				dbm.parseExploreData(rawData);
				dbm.writeToFile("explore.dat", rawData);
			}
			
			// staticExchangeRate maps to misc.dat and parseMiscData.
			rawData = findData("staticExchangeRate", result.data);
			if(!string.IsNullOrEmpty(rawData))
			{
				dbm.parseMiscData(rawData);
				dbm.writeToFile("misc.dat", rawData);
			}
			
			// staticRankGifts maps to allRankReward.dat, and the next block maps
			// staticCountryRankGifts to countryRankReward.dat.
			rawData = findData("staticRankGifts", result.data);
			if(!string.IsNullOrEmpty(rawData))
			{
				dbm.parseAllRankRewardData(rawData);
				dbm.writeToFile("allRankReward.dat", rawData);
			}
			
			rawData = findData("staticCountryRankGifts", result.data);
			if(!string.IsNullOrEmpty(rawData))
			{
				dbm.parseCountryRankRewardData(rawData);
				dbm.writeToFile("countryRankReward.dat", rawData);
			}
			
			// staticDailyLoginGifts maps to dailyBonus.dat and parseDailyBonusData.
			rawData = findData("staticDailyLoginGifts", result.data);
			if(!string.IsNullOrEmpty(rawData))
			{
				dbm.parseDailyBonusData(rawData);
				dbm.writeToFile("dailyBonus.dat", rawData);
			}
			
			// staticLevelingRune maps to runeCrafting.dat and parseRuneCraftingCostData.
			rawData = findData("staticLevelingRune", result.data);
			if(!string.IsNullOrEmpty(rawData))
			{
				dbm.parseRuneCraftingCostData(rawData);
				dbm.writeToFile("runeCrafting.dat", rawData);
			}
			
			// The name is rebuilt from dbm.locale here, and it matches the constructor's entry as
			// long as the locale is unchanged. The parsed data goes to dbm.shop.
			rawData = findData("staticDeposit_" + dbm.locale, result.data);
			if(!string.IsNullOrEmpty(rawData))
			{
				dbm.shop.parseStoreEventData(rawData);
				dbm.writeToFile("storeEvent.dat", rawData);
			}
		}
		// Completed is set whether or not any table was refreshed, so the waiting caller resumes
		// either way.
		executing = Status.completed;
	}

	/// <summary>
	/// Returns the unescaped value of the first failDat entry whose name equals entry. It returns
	/// an empty string when data is null, has no failDat, or has no entry with that name.
	/// </summary>
	private string findData(string entry, JsonData data)
	{
		string output = string.Empty;
		if(data != null && data.Contains("failDat"))
		{
			for(int i=0; i<data["failDat"].Count; i++)
			{
				if(data["failDat"][i]["name"].ToString() == entry)
				{
					// Regex.Unescape turns escape sequences in the text back into characters
					// before parsing; for example, \" becomes a quote and \n becomes a newline.
					output = Regex.Unescape(data["failDat"][i]["value"].ToString());
					break;
				}
			}
		}
		return output;
	}
}
