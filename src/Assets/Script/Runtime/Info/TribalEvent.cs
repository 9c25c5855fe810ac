/*
 * Holds a weighted event entry made of a type, a weight and a single reward item.
 */
using UnityEngine;
using LitJson;


[System.Serializable]
public class TribalEvent
{
    public int type { get; private set; }
    public int weight { get; private set; }
    public ItemInfoObject reward { get; private set; }

    public TribalEvent()
    { }

    public TribalEvent(int type, int weight, ItemInfoObject reward)
    {
        init(type, weight, reward);
    }

    public TribalEvent(JsonData data)
    {
        // "id" fills type and "weights" fills weight, and the reward is built from "resourceType"
        // and "amount".
        init(
        data.Int("id", -1),
        data.Int("weights", -1),
        new ItemInfoObject(data.Int("resourceType", -1), data.Int("amount",-1)));
    }

    void init(int type, int weight, ItemInfoObject reward)
    {
        this.type = type;
        this.weight = weight;
        this.reward = reward;
    }
}
