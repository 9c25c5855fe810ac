/*
 * Holds the fixed production rules for one item: the units made per run, the resource type and
 * cost paid, and the production time. The fields are set once through init, from arguments or
 * JSON, and are read-only afterwards.
 */
using UnityEngine;
using LitJson;

[System.Serializable]
public class EvoItemStaticInfoObject
{
    public EvoItemStaticInfoObject()
    {

    }

    public EvoItemStaticInfoObject(int id, int amountPerProduction, int resourceType, int cost, long productTime)
    {
        init(id, amountPerProduction, resourceType, cost, productTime);
    }

    public EvoItemStaticInfoObject(JsonData json)
    {
        init(
            JsonToValue.Int (json, "id", -1),
            JsonToValue.Int(json, "amountPerProduction", -1),
            JsonToValue.Int(json, "resourceType", -1),
            JsonToValue.Int(json, "cost", -1),
            JsonToValue.Long(json, "productTime", -1)
            );
    }

    public int id{private set; get;}
    public int amountPerProduction{private set; get;}
    public int resourceType{private set; get;}
    public int cost{private set; get;}
    /// <summary>
    /// Declared as long and read with JsonToValue.Long, so time values beyond the int range are not
    /// cut.
    /// </summary>
    public long productTime{private set; get;}

    void init(int id, int amountPerProduction, int resourceType, int cost, long productTime)
    {
        this.id = id;
        this.amountPerProduction = amountPerProduction;
        this.resourceType = resourceType;
        this.cost = cost;
        this.productTime = productTime;
    }

}
