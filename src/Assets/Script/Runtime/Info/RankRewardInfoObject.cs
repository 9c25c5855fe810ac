/*
 * Pairs a ranking-point value and a standings value with a gift list, given directly or read from
 * JSON.
 */
using LitJson;
using System.Collections.Generic;

[System.Serializable]
public class RankRewardInfoObject
{
    public int rankingPoint { get; private set; }
    public int standings { get; private set; }
    public List<ItemInfoObject> gifts = new List<ItemInfoObject>();

    public RankRewardInfoObject()
    {}

    public RankRewardInfoObject(int rankingPoint, int standings , ItemInfoObject[] gifts)
    {
        init(rankingPoint ,standings ,gifts);
    }

    public RankRewardInfoObject(JsonData json)
    {
        ItemInfoObject[] gifts;

        // An absent "gifts" key yields an empty array, so init's AddRange adds nothing; each entry
        // needs "type" and "amount".
        if (json.Contains("gifts"))
        {
            gifts = new ItemInfoObject[json["gifts"].Count];

            for (int i = 0; i < json["gifts"].Count; ++i)
            {
                gifts[i] = new ItemInfoObject(
                    json["gifts"][i].Int("type", -1),
                    json["gifts"][i].Int("amount", -1));
            }
        }
        else
        {
            gifts = new ItemInfoObject[0];
        }

        // Key names differ from the properties: "standingsPoint" fills rankingPoint and "rank"
        // fills standings.
        init(
            json.Int("standingsPoint", -1),
            json.Int("rank", -1),
            gifts);
    }

    void init(int rankingPoint, int standings, ItemInfoObject[] gifts)
    {
        this.rankingPoint = rankingPoint;
        this.standings = standings;
        this.gifts.AddRange(gifts);
    }
}
