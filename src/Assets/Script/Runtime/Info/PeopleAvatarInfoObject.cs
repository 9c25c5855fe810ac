/*
 * Holds four integer avatar part indices (hat, hair, head, body) and converts them to and from
 * LitJson data under keys of the same names, so ToObject output can be read back by the JSON
 * constructor; every constructor except the empty one passes through init.
 */
using UnityEngine;
using LitJson;

[System.Serializable]
public class PeopleAvatarInfoObject
{
    public int hat;
    public int hair;
    public int head;
    public int body;
    
    public PeopleAvatarInfoObject()
    {}

    public PeopleAvatarInfoObject(int hat, int hair, int head, int body)
    {
        init(hat, hair, head, body);
    }

    public PeopleAvatarInfoObject(JsonData json)
    {
        // Each key is read with -1 passed as the fallback argument, so any part the JSON lacks can
        // come out as -1.
        init (
            json.Int("hat", -1),
            json.Int("hair", -1),
            json.Int("head", -1),
            json.Int("body", -1));
    }

    public PeopleAvatarInfoObject(PeopleAvatarInfoObject op)
    {
        // Copies the four ints, so the new object shares no state with op.
        init(op.hat , op.hair , op.head , op.body);
    }

    void init(
        int hat,
        int hair,
        int head,
        int body
        )
    {
        this.hat = hat;
        this.hair = hair;
        this.head = head;
        this.body = body;   
    }

    public JsonData ToObject()
    {
        JsonData json = new JsonData();

        json["hat"] = hat;
        json["hair"] = hair;
        json["head"] = head;
        json["body"] = body;

        return json;
    }
}
