/*
 * Holds one mission definition: its task id, group id, group sort and type, starting and maximum
 * counts, and reward items. It is built from arguments or from JSON, both through init.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using LitJson;

[System.Serializable]
public class MissionStaticInfoObject
{
    public int taskID;
    public int groupID;
    public int groupSort;
    public int groupType;
    public int initCount;
    public int maxCount;
    public List<ItemInfoObject> rewards = new List<ItemInfoObject>();

    public MissionStaticInfoObject()
    {

    }

    public MissionStaticInfoObject(int taskID, int groupID, int groupSort, int groupType, int initCount, int maxCount, ItemInfoObject[] rewards)
    {
        init(taskID, groupID, groupSort, groupType, initCount, maxCount, rewards);
    }

    public MissionStaticInfoObject(JsonData json)
    {
        ItemInfoObject[] rewards;
        // Reward entries use "type" and "amount", so each ItemInfoObject is built from two reads
        // instead of its JSON constructor, which expects "itemId". A missing gifts key gives no
        // rewards.
        if (((IDictionary)json).Contains ("gifts")) {
            rewards = new ItemInfoObject[json ["gifts"].Count];
            for (int giftIndex = 0; giftIndex < json ["gifts"].Count; giftIndex++) {
                rewards [giftIndex] = new ItemInfoObject (JsonToValue.Int (json ["gifts"] [giftIndex], "type", -1),
                                                    JsonToValue.Int (json ["gifts"] [giftIndex], "amount", -1));
            }
        } else {
            rewards = new ItemInfoObject[0];
        }

        // Key mapping: "id" fills taskID, "groupId" fills groupID, "init" fills initCount and
        // "parameter" fills maxCount.
        init(JsonToValue.Int(json, "id", -1),
            JsonToValue.Int(json, "groupId", -1),
            JsonToValue.Int(json, "groupSort", -1),
            JsonToValue.Int(json, "groupType", -1),
            JsonToValue.Int(json, "init", -1),
            JsonToValue.Int(json, "parameter", -1),
            rewards);

    }

    /// <summary>
    /// rewards are appended, so the list holds only the given rewards only if init runs once per
    /// instance.
    /// </summary>
    void init(int taskID, int groupID, int groupSort, int groupType, int initCount, int maxCount, ItemInfoObject[] rewards)
    {
        this.taskID = taskID;
        this.groupID = groupID;
        this.groupSort = groupSort;
        this.groupType = groupType;
        this.initCount = initCount;
        this.maxCount = maxCount;
        this.rewards.AddRange(rewards);
    }
}
