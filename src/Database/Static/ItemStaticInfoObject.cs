/*
 * Read-only item definition with an id, a type, a level and a float parameter.
 */
using UnityEngine;
using LitJson;

[System.Serializable]
public class ItemStaticInfoObject
{
    public ItemStaticInfoObject()
    {

    }

    public ItemStaticInfoObject(int id, int type, int level, float parameter)
    {
        init(id, type, level, parameter);
    }

    public ItemStaticInfoObject(JsonData json)
    {
        // The JSON key "lv" fills level and "num" fills parameter; the other keys match their
        // property names.
        init(JsonToValue.Int(json, "id", -1),
            JsonToValue.Int(json, "type", -1),
            JsonToValue.Int(json, "lv", -1),
            JsonToValue.Float(json, "num", -1));
    }

    public int id { private set; get; }
    public int type { private set; get; }
    public int level { private set; get; }
    /// <summary>
    /// Read as a float, so fractional values in "num" are kept.
    /// </summary>
    public float parameter { private set; get; }

    void init(int id, int type, int level, float parameter)
    {
        this.id = id;
        this.type = type;
        this.level = level;
        this.parameter = parameter;
    }
}
