/*
 * Type and amount pair for a share reward, read from the JSON keys "type" and "amount" with -1 as
 * each default.
 */
using UnityEngine;
using LitJson;

public class FBShareInfoObject
{
    public int type;
    public int amount;

    public FBShareInfoObject()
    {

    }

    public FBShareInfoObject(int type, int amount)
    {
        init(type, amount);
    }

    public FBShareInfoObject(JsonData json)
    {
        init(JsonToValue.Int(json, "type", -1),
            JsonToValue.Int(json, "amount", -1));
    }

    void init(int type, int amount)
    {
        this.type = type;
        this.amount = amount;
    }
}
