/*
 * Describes one market offer: the item it grants, the resource type and amount it costs, and
 * whether it has been bought.
 */
using UnityEngine;
using LitJson;

[System.Serializable]
public class MarketItemInfoObject
{
    public ItemInfoObject item;
    public int resourceType;
    public int resourceAmount;
    public bool bought;

    public MarketItemInfoObject()
    {

    }

    public MarketItemInfoObject(ItemInfoObject item, int resourceType, int resourceAmount, bool bought)
    {
        init(item, resourceType, resourceAmount, bought);
    }

    /// <summary>
    /// The item's id and amount are read from the same flat JSON object as the price fields, not
    /// from a nested item object.
    /// </summary>
    public MarketItemInfoObject(JsonData json)
    {
        init(new ItemInfoObject( JsonToValue.Int(json, "itemId", -1),
            JsonToValue.Int(json, "amount", -1)),
            JsonToValue.Int(json, "resourceType", -1),
            JsonToValue.Int(json, "resourceAmount", -1),
            JsonToValue.Bool(json, "bought", false));
    }

    void init(ItemInfoObject item, int resourceType, int resourceAmount, bool bought)
    {
        this.item = item;
        this.resourceType = resourceType;
        this.resourceAmount = resourceAmount;
        this.bought = bought;
    }
}
