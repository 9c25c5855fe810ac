/*
 * Read-only pairing of an event id with an experience amount, filled from arguments or from the
 * JSON keys "id" and "exp".
 */
using UnityEngine;
using LitJson;

[System.Serializable]
public class EventExpInfoObject
{
    public EventExpInfoObject()
    {
        
    }

    public EventExpInfoObject (int id, int exp)
    {
        init(id, exp);
    }

    public EventExpInfoObject (JsonData json)
    {
        init(JsonToValue.Int (json, "id", -1),
                JsonToValue.Int (json, "exp", -1));
    }

    public int id{private set; get;}
    public int exp{private set; get;}

    void init (int id, int exp)
    {
        this.id = id;
        this.exp = exp;
    }
}
