/*
 * Holds one daily bonus entry: a month, a number and the reward item.
 */
using System;
using LitJson;

[Serializable]
public class DailyBonusStaticInfo
{
	public int month;
	public int num;
	public ItemInfoObject bonus;

	public DailyBonusStaticInfo()
	{}

	public DailyBonusStaticInfo(int month, int num, ItemInfoObject reward)
	{
		init(month, num, reward);
	}

	public DailyBonusStaticInfo(JsonData json)
	{
		if(json.Contains("gift"))
		{
			bonus = new ItemInfoObject(json["gift"].Int("type", -1), json["gift"].Int("amount", -1));
		}

		// bonus stays null when the JSON has no "gift". Otherwise a missing type or amount
		// defaults to -1.
		init(json.Int("month", -1), json.Int("num", -1), bonus);
	}

	private void init(int month, int num, ItemInfoObject reward)
	{
		this.month = month;
		this.num = num;
		this.bonus = reward;
	}
}
