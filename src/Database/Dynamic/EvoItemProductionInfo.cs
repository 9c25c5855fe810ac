/*
 * Tracks whether one item id is in production and when production began, converting to and from
 * JSON whose keys differ from the field names.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;

[System.Serializable]
public class EvoItemProductionInfo
{
    public int id;
    public bool isInProduction;
    public long startProductionTime;

    public EvoItemProductionInfo()
    {

    }

    public EvoItemProductionInfo(int id, bool isInProduction, long startProductionTime)
    {
        init(id, isInProduction, startProductionTime);
    }

    /// <summary>
    /// The JSON keys are "producting" and "startTime", not the field names; ToObject writes the
    /// same keys, so a round trip keeps the values.
    /// </summary>
    public EvoItemProductionInfo(JsonData json)
    {
        init(JsonToValue.Int(json, "id", -1),
            JsonToValue.Bool(json, "producting", false),
            JsonToValue.Long(json, "startTime", -1));
    }

    void init(int id, bool isInProduction, long startProductionTime)
    {
        this.id = id;
        this.isInProduction = isInProduction;
        this.startProductionTime = startProductionTime;
    }

    /// <summary>
    /// Builds the result by serializing a dictionary to JSON text and parsing it back, instead of
    /// setting JsonData keys directly.
    /// </summary>
    public JsonData ToObject()
    {
        Dictionary<string, System.Object> data = new Dictionary<string, System.Object>();
        data.Add("id", id);
        data.Add("producting", isInProduction);
        data.Add("startTime", startProductionTime);
        JsonData json = LitJson.JsonMapper.ToObject(new LitJson.JsonReader(LitJson.JsonMapper.ToJson(data)));
        return json;
    }
}
