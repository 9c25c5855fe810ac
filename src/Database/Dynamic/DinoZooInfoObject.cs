/*
 * Holds one zoo slot record (id, position, occupant, profit start time and building flag). It is
 * read from a JSON object, written back under the same five keys by ToObject, and ordered by
 * position with sortByPositionID. Both non-empty constructors route through init, so each field
 * has one assignment point.
 */
using UnityEngine;
using LitJson;


[System.Serializable]
public class DinoZooInfoObject
{
    public int id;
    public int positionID;
    public int dinoInZoo;
    public long profitStartTime;
    public bool isBuilding;

    public DinoZooInfoObject()
    {

    }

    public DinoZooInfoObject(int id, int positionID, int dinoInZoo, long profitStartTime, bool isBuilding)
    {
        init(id, positionID, dinoInZoo, profitStartTime, isBuilding);
    }

    /// <summary>
    /// The third argument of each read is its default: -1 for the numbers and false for isBuilding.
    /// </summary>
    public DinoZooInfoObject(JsonData json)
    {
        init(
            JsonToValue.Int(json, "id", -1),
            JsonToValue.Int(json, "positionID", -1),
            JsonToValue.Int(json, "dinoInZoo", -1),
            JsonToValue.Long(json, "profitStartTime", -1),
            JsonToValue.Bool(json, "isBuilding", false));
    }

    void init(int id, int positionID, int dinoInZoo, long profitStartTime, bool isBuilding)
    {
        this.id = id;
        this.positionID = positionID;
        this.dinoInZoo = dinoInZoo;
        this.profitStartTime = profitStartTime;
        this.isBuilding = isBuilding;
    }

    /// <summary>
    /// Comparison delegate for List.Sort. For example, positionID 2 against 5 gives a negative
    /// result, so lower positions sort first.
    /// </summary>
    public static int sortByPositionID(DinoZooInfoObject x, DinoZooInfoObject y)
    {
        return x.positionID.CompareTo(y.positionID);
    }

    public JsonData ToObject()
    {
        JsonData data = new JsonData();
        data["id"] = id;
        data["positionID"] = positionID;
        data["dinoInZoo"] = dinoInZoo;
        data["profitStartTime"] = profitStartTime;
        data["isBuilding"] = isBuilding;
        return data;
    }
}
