/*
 * Holds one gift entry of a cash item: its type plus an original and an offer number, each -1 when
 * missing from JSON.
 */
using System;
using LitJson;

[Serializable]
public class CashGiftItemInfoObject
{
	public int type;
	public int original;
	public int offer;

	public CashGiftItemInfoObject()
	{}

	public CashGiftItemInfoObject(int type, int original, int offer)
	{
		init(type, original, offer);
	}

	public CashGiftItemInfoObject(JsonData json)
	{
		init(json.Int("type", -1), json.Int("original", -1), json.Int("offer", -1));
	}

	private void init(int type, int original, int offer)
	{
		this.type = type;
		this.original = original;
		this.offer = offer;
	}
}
