/*
 * Holds a stage identifier with two reward lists, first-clear gifts and regular gifts, built from
 * JSON arrays of type and amount pairs. The JSON constructor turns "firstGiftList" and
 * "passGiftList" into ItemInfoObject arrays, substituting empty arrays when a key is absent. init
 * then appends those arrays to the lists created by the field initializers.
 */
using LitJson;
using System.Collections.Generic;

[System.Serializable]
public class PvEStageSummaryInfoObject
{
    public string stage;
    public List<ItemInfoObject> firstTimeGiftList = new List<ItemInfoObject>();
    public List<ItemInfoObject> giftList = new List<ItemInfoObject>();

    public PvEStageSummaryInfoObject()
    { }

    public PvEStageSummaryInfoObject(string stage, ItemInfoObject[] firstTimeGiftList, ItemInfoObject[] giftList)
    {
        init(stage, firstTimeGiftList, giftList);
    }

    public PvEStageSummaryInfoObject(JsonData json)
    {
        ItemInfoObject[] firstTimeGiftList;
        ItemInfoObject[] giftList;

        // The JSON key is "firstGiftList" although the field is firstTimeGiftList; each element
        // needs "type" and "amount".
        if (json.Contains("firstGiftList"))
        {
            firstTimeGiftList = new ItemInfoObject[json["firstGiftList"].Count];
            for (int i = 0; i < json["firstGiftList"].Count; ++i)
            {
                firstTimeGiftList[i] = new ItemInfoObject(
                    json["firstGiftList"][i].Int("type", -1),
                    json["firstGiftList"][i].Int("amount", -1));
            }
        }
        else
        {
            firstTimeGiftList = new ItemInfoObject[0];
        }

        // "passGiftList" feeds giftList, with the same type and amount layout per element.
        if (json.Contains("passGiftList"))
        {
            giftList = new ItemInfoObject[json["passGiftList"].Count];
            for (int i = 0; i < json["passGiftList"].Count; ++i)
            {
                giftList[i] = new ItemInfoObject(
                    json["passGiftList"][i].Int("type", -1),
                    json["passGiftList"][i].Int("amount", -1));
            }
        }
        else
        {
            giftList = new ItemInfoObject[0];
        }

        init(
            json.String("stage"),
            firstTimeGiftList,
            giftList);
    }

    void init(string stage, ItemInfoObject[] firstTimeGiftList, ItemInfoObject[] giftList)
    {
        this.stage = stage;
        // AddRange appends the array's items, so the list holds its own copy of those references;
        // an empty array leaves the list empty.
        this.firstTimeGiftList.AddRange(firstTimeGiftList);
        this.giftList.AddRange(giftList);
    }
}
