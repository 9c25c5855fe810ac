/*
 * Holds an id and amount pair; from JSON, the id comes from "depositId".
 */
using LitJson;

[System.Serializable]
public class StoreEventDynamicInfoObejct
{
    public int id;
    public int amount;

    public StoreEventDynamicInfoObejct()
    {}

    public StoreEventDynamicInfoObejct(int id, int amount)
    {
        init(id, amount);
    }

    public StoreEventDynamicInfoObejct(JsonData json)
    {
        init(json.Int("depositId", -1), json.Int("amount", -1));
    }

    void init(int id, int amount)
    {
        this.id = id;
        this.amount = amount;
    }
}
