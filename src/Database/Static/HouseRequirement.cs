/*
 * Read-only requirement record with a type, a time cost and a resource amount, taken from
 * arguments or from JSON keys of the same names.
 */
using UnityEngine;
using LitJson;

[System.Serializable]
public class HouseRequirement
{
    public HouseRequirement()
    {
        
    }

    public HouseRequirement(int type, long timeCost, int resource)
    {
        init(type, timeCost, resource);
    }

    public HouseRequirement(JsonData json)
    {
        init(JsonToValue.Int(json, "type", -1),
            JsonToValue.Long(json, "timeCost", -1),
            JsonToValue.Int(json, "resource", -1));
    }

    public int type { private set; get; }
    /// <summary>
    /// Declared as long and read with JsonToValue.Long, unlike the other two values.
    /// </summary>
    public long timeCost { private set; get; }
    public int resource { private set; get; }

    void init(int type, long timeCost, int resource)
    {
        this.type = type;
        this.timeCost = timeCost;
        this.resource = resource;
    }
}
