/*
 * Lists the reward items tied to one explore id, built from arguments or from a JSON object with
 * an "id" and an optional "gifts" array.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using LitJson;

[System.Serializable]
public class ExploreGiftsStaticInfo
{
	public int exploreID;
    public List<ItemInfoObject> rewards = new List<ItemInfoObject>();

    public ExploreGiftsStaticInfo()
    {
        
    }

    public ExploreGiftsStaticInfo(int discoveryID, ItemInfoObject[] rewards)
    {
        init(discoveryID, rewards);
    }

    public ExploreGiftsStaticInfo(JsonData json)
    {
        ItemInfoObject[] rewards;
        if (((IDictionary)json).Contains ("gifts")) {
            rewards = new ItemInfoObject[json ["gifts"].Count];
            for (int giftIndex = 0; giftIndex < json ["gifts"].Count; giftIndex++) {
                // Gift entries use "type" rather than "itemId", so each one is built from two
                // reads instead of through ItemInfoObject's JSON constructor.
                rewards [giftIndex] = new ItemInfoObject (JsonToValue.Int (json ["gifts"] [giftIndex], "type", -1),
                    JsonToValue.Int (json ["gifts"] [giftIndex], "amount", -1));
            }
        } else {
            // A missing gifts key gives an empty array, which init appends without a null check.
            rewards = new ItemInfoObject[0];
        }

        init (JsonToValue.Int(json, "id", -1),
            rewards);
    }

    void init (int discoveryID, ItemInfoObject[] rewards)
    {
        exploreID = discoveryID;
        this.rewards.AddRange (rewards);
    }
}
