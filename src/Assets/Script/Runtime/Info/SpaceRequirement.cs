/*
 * Ties a maximum position id to the tribal level and resource amount it requires, given directly
 * or read from JSON, where "tribalLv" fills requiredlv.
 */
using UnityEngine;
using LitJson;

[System.Serializable]
public class SpaceRequirement
{
    /// <summary>
    /// These properties are set only through init.
    /// </summary>
    public int maxPositionID { get; private set; }
    public int requiredlv { get; private set; }
    public int resource { get; private set; }

    public SpaceRequirement()
    {}

    public SpaceRequirement(int maxPositionID, int requiredlv, int resource)
    {
        init(maxPositionID, requiredlv, resource);
    }

    public SpaceRequirement(JsonData json)
    {
        init(
        json.Int("maxPositionID", -1),
        json.Int("tribalLv", -1),
        json.Int("resource", -1));
    }

    void init(int maxPositionID , int requiredlv , int resource)
    {
        this.maxPositionID = maxPositionID;
        this.requiredlv = requiredlv;
        this.resource = resource;
    }
}
