/*
 * Describes a cash purchase item with its id, type, amount, store item id and attached gifts,
 * either parsed from JSON or given directly.
 */
using System;
using System.Collections.Generic;
using LitJson;

[Serializable]
public class CashItemInfoObject
{
	public int id;
	public int type;
	public float amount;
	public string itemId;
	public List<CashGiftItemInfoObject> gifts = new List<CashGiftItemInfoObject>();

	public CashItemInfoObject()
	{}

	public CashItemInfoObject(
		int id,
		int type,
		float amount,
		string itemId,
		CashGiftItemInfoObject[] gifts)
	{
		init(id, type, amount, itemId, gifts);
	}

	public CashItemInfoObject(JsonData json)
	{
		CashGiftItemInfoObject[] gifts;
		// Without a "gifts" key, the item gets an empty gift list rather than null. Otherwise each
		// entry becomes a CashGiftItemInfoObject.
		if(json.Contains("gifts"))
		{
			gifts = new CashGiftItemInfoObject[json["gifts"].Count];
			for(int a = 0; a < json["gifts"].Count; ++a)
			{
				gifts[a] = new CashGiftItemInfoObject(json["gifts"][a]);
			}
		} else
		{
			gifts = new CashGiftItemInfoObject[0];
		}

		init(json.Int("id", -1), json.Int("type", -1), json.Float("amount", -1.0f), json.String("itemId", string.Empty), gifts);
	}

	private void init(
		int id,
		int type,
		float amount,
		string itemId,
		CashGiftItemInfoObject[] gifts)
	{
		this.id = id;
		this.type = type;
		this.amount = amount;
		this.itemId = itemId;

		// Gifts are appended to the list created with the field. A null array passed to the value
		// constructor makes AddRange throw.
		this.gifts.AddRange(gifts);
	}
}
