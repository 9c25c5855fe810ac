/*
 * Pairs an item type with an amount and converts it to and from JSON under the keys "itemId" and
 * "amount". It can also apply itself to a TribalInfoObject. addToTribe adds types below 11 to the
 * tribe's currency counters and merges any other type into the backpack by type.
 */
using UnityEngine;
using LitJson;

[System.Serializable]
public class ItemInfoObject
{
    public int type;
    public int amount;

    public ItemInfoObject()
    {
        
    }

    public ItemInfoObject(int type, int amount)
    {
        init(type, amount);
    }

    public ItemInfoObject(JsonData json)
    {
        init(JsonToValue.Int(json, "itemId", -1),
            JsonToValue.Int(json, "amount", -1));
    }

    /// <summary>
    /// Copy constructor; both fields are ints, so the copy shares no state with other.
    /// </summary>
    public ItemInfoObject(ItemInfoObject other)
    {
        init(other.type, other.amount);
    }

    void init(int type, int amount)
    {
        this.type = type;
        this.amount = amount;
    }

    public JsonData ToObject()
    {
        JsonData data = new JsonData();
        data["itemId"] = type;
        data["amount"] = amount;
        return data;
    }

    public void addToTribe(TribalInfoObject tribe)
    {
        // A type below 11 that matches no case, including -1 from a JSON default, changes nothing.
        if (type < 11) {
            switch ((DatabaseManager.ItemType)type) {
                case DatabaseManager.ItemType.coin:
                    tribe.coin += amount;
                    break;
                case DatabaseManager.ItemType.soulGem:
                    tribe.soulGem += amount;
                    break;
                case DatabaseManager.ItemType.summonPoint:
                    tribe.summonPoint += amount;
                    break;
                case DatabaseManager.ItemType.friendlyPoint:
                    tribe.friendlyPoint += amount;
                    break;
                case DatabaseManager.ItemType.exp:
                    tribe.tribalExp += amount;
                    break;
                case DatabaseManager.ItemType.clover:
                    tribe.clover += amount;
                    break;
                case DatabaseManager.ItemType.summonGem:
                    // summonGem is clamped to the range 0..3 after the addition: 2 plus 5 gives 3,
                    // and 1 minus 4 gives 0.
                    tribe.summonGem += amount;
                    if (tribe.summonGem > 3) {
                    	tribe.summonGem = 3;
                    } else if (tribe.summonGem < 0) {
                    	tribe.summonGem = 0;
                    }
                    break;
                case DatabaseManager.ItemType.rank:
                    tribe.rank += amount;
                    break;
            }
        } else {
            // add item
            int index = tribe.backpack.FindIndex(x => x.type == type);
            if (index < 0) {
                // Stores this very object, so later merges of the same type change this instance's
                // amount.
                tribe.backpack.Add(this);
            } else {
                // An existing stack of the same type absorbs the amount; a negative amount lowers
                // it, with no floor.
                tribe.backpack[index].amount += amount;
            }
        }
    }
}
