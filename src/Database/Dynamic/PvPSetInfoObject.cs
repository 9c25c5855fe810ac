/*
 * Holds the data for one PvP opponent set, built from JSON or copied from another set. The JSON
 * constructor first turns the optional "houseCoin", "firstGifts" and "passGifts" arrays into
 * object arrays. It then passes everything to init, which copies the scalars and appends the
 * arrays to the list fields. PvPHouseCoinInfoObject is the per-house entry parsed from each
 * houseCoin element.
 */
using UnityEngine;
using LitJson;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// One entry per house: an id plus coin and profit values, each read from JSON with -1 as its
/// default.
/// </summary>
public class PvPHouseCoinInfoObject
{
	public int id;
	public int coin;
	public int profit;

	public PvPHouseCoinInfoObject()
	{

	}

	public PvPHouseCoinInfoObject(int id, int coin, int profit)
	{
		this.id = id;
		this.coin = coin;
		this.profit = profit;

	}

	public PvPHouseCoinInfoObject(JsonData json)
	{
		id = JsonToValue.Int(json, "id", -1);
		coin = JsonToValue.Int(json, "coin", -1);
		profit = JsonToValue.Int(json, "profit", -1);
	}
}

[System.Serializable]
public class PvPSetInfoObject
{
	public int id;
	public int isPvP;
	public bool isFbFriend;
	public string fbId;
	public string memberName;
	public string memberCountryName;
	public string img;
	public int maxCoin;
	public int totemCoin;
	public int deffSummonPoint;
	public int systemSummonPoint;
	public int winExp;
	public int loseExp;
	public int winStandingsPoint;
	public int loseStandingsPoint;
	public int summonGem;
	public List<PvPHouseCoinInfoObject> houseCoin = new List<PvPHouseCoinInfoObject>();
	public List<ItemInfoObject> firstTimeGifts = new List<ItemInfoObject>();
	public List<ItemInfoObject> passGifts = new List<ItemInfoObject>();

	public PvPSetInfoObject()
	{

	}

	public PvPSetInfoObject(int id, int isPvP, string memberName, string img, int maxCoin, int totemCoin, 
		int deffSummonPoint, int systemSummonPoint, string memberCountryName, PvPHouseCoinInfoObject[] houseCoin,
		ItemInfoObject[] firstTimeGifts, ItemInfoObject[] passGifts)
	{
		init(id, isPvP, memberName, img, maxCoin, totemCoin, deffSummonPoint, systemSummonPoint, memberCountryName, houseCoin, firstTimeGifts, passGifts);
	}

	/// <summary>
	/// ToArray gives the new set its own lists, but the item and house coin objects inside them are
	/// shared with other.
	/// </summary>
	public PvPSetInfoObject(PvPSetInfoObject other)
	{
		init(other.id, other.isPvP, other.memberName, other.img, other.maxCoin, 
		other.totemCoin, other.deffSummonPoint, other.systemSummonPoint, other.memberCountryName, other.houseCoin.ToArray(),
		other.firstTimeGifts.ToArray(), other.passGifts.ToArray());
	}

	public PvPSetInfoObject(JsonData json)
	{
		PvPHouseCoinInfoObject[] houseCoin = null;
		// Without a houseCoin key the array stays null; init skips a null array, so houseCoin
		// stays empty.
		if (((IDictionary)json).Contains("houseCoin")) {
			houseCoin = new PvPHouseCoinInfoObject[json["houseCoin"].Count];
			for (int coinIndex = 0; coinIndex < json["houseCoin"].Count; coinIndex++) {
				houseCoin[coinIndex] = new PvPHouseCoinInfoObject(json["houseCoin"][coinIndex]);
			}
		}

		ItemInfoObject[] firstTimeGifts;
		// The JSON key is "firstGifts", and ItemInfoObject parses each element, so elements carry
		// "itemId" and "amount". A missing key yields an empty array, which init needs because it
		// calls AddRange without a null check.
		if (((IDictionary)json).Contains("firstGifts")) {
			firstTimeGifts = new ItemInfoObject[json["firstGifts"].Count];
			for (int giftIndex = 0; giftIndex < json["firstGifts"].Count; giftIndex++) {
				firstTimeGifts[giftIndex] = new ItemInfoObject(json["firstGifts"][giftIndex]);
			}
		} else {
			firstTimeGifts = new ItemInfoObject[0];
		}
		ItemInfoObject[] passGifts;
		// passGifts follows the same rules as firstGifts.
		if (((IDictionary)json).Contains("passGifts")) {
			passGifts = new ItemInfoObject[json["passGifts"].Count];
			for (int giftIndex = 0; giftIndex < json["passGifts"].Count; giftIndex++) {
				passGifts[giftIndex] = new ItemInfoObject(json["passGifts"][giftIndex]);
			}
		} else {
			passGifts = new ItemInfoObject[0];
		}

		string memberCountryName;
		if (((IDictionary)json).Contains("memberCountryName")
		    ) {
			memberCountryName = JsonToValue.String(json, "memberCountryName", string.Empty);
		} else {
			memberCountryName = string.Empty;
		}

		// systemSummonPoint defaults to 0, while the other numbers default to -1;
		// memberCountryName was resolved above.
		init(JsonToValue.Int(json, "id", -1),
			JsonToValue.Int(json, "isPvP", -1),
			JsonToValue.String(json, "memberName", string.Empty),
			JsonToValue.String(json, "img", string.Empty),
			JsonToValue.Int(json, "maxCoin", -1),
			JsonToValue.Int (json, "totemCoin", -1),
			JsonToValue.Int(json, "deffSummonPoint", -1),
			JsonToValue.Int(json, "systemSummonPoint", 0),
			memberCountryName,
			houseCoin,
			firstTimeGifts,
			passGifts);
	}

	/// <summary>
	/// Appends to the list fields, so each instance should pass through it only once, from a
	/// constructor.
	/// </summary>
	void init(int id, int isPvP, string memberName, string img, int maxCoin, int totemCoin, 
		int deffSummonPoint, int systemSummonPoint, string memberCountryName, PvPHouseCoinInfoObject[] houseCoin,
		ItemInfoObject[] firstTimeGifts, ItemInfoObject[] passGifts)
	{
		this.id = id;
		this.isPvP = isPvP;
		this.memberName = memberName;
		this.memberCountryName = memberCountryName;
		this.img = img;
		this.maxCoin = maxCoin;
		this.totemCoin = totemCoin;
		this.deffSummonPoint = deffSummonPoint;
		this.systemSummonPoint = systemSummonPoint;
		if (houseCoin != null) {
			this.houseCoin.AddRange(houseCoin);
		}
		this.firstTimeGifts.AddRange(firstTimeGifts);
		this.passGifts.AddRange(passGifts);
	}
}
