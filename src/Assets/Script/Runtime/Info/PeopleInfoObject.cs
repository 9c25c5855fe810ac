/*
 * Describes one person: an id, gender, name indices, combat stats, an attack skill and an avatar.
 * The JSON constructor builds the nested avatar first, then every populating constructor passes
 * through init. ToObject writes the same keys back, adding optional tribal and house ids, and the
 * static comparers order people by a single stat.
 */
using UnityEngine;
using LitJson;

[System.Serializable]
public class PeopleInfoObject
{
    //----static------------------------
    public int id;
    public int gender;
    public int firstName { get; set; }
    public int lastName { get; set; }
    public int maxHP;
    public int atk;
    /// <summary>
    /// Settable only inside the class, so after construction it changes only through init.
    /// </summary>
    public int attackSkill_ID { get; private set; }
    public PeopleAvatarInfoObject avatar;

    public PeopleInfoObject()
    {}

    public PeopleInfoObject(int id, int gender, int firstName, int lastName, int maxHP , int atk ,int attackSkill_ID , PeopleAvatarInfoObject avatar)
    {
        init(id , gender , firstName , lastName , maxHP , atk , attackSkill_ID , avatar);
    }

    public PeopleInfoObject(JsonData json)
    {
        PeopleAvatarInfoObject avatar;

        // A missing "avatar" key gives a default avatar with all parts 0 rather than null, so
        // ToObject can still serialize an object built from JSON.
        if (json.Contains("avatar"))
        {
            avatar = new PeopleAvatarInfoObject(json["avatar"]);
        }
        else
        {
            avatar = new PeopleAvatarInfoObject();
        }

        init(
            json.Int("id", -1),
            json.Int("gender", -1),
            json.Int("firstName", -1),
            json.Int("lastName", -1),
            json.Int("maxHP", -1),
            json.Int("atk", -1),
            json.Int("attackSkill_ID", -1),
            avatar);
    }

    void init(int id , int gender , int firstName , int lastName , int maxHP , int atk ,int attackSkill_ID, PeopleAvatarInfoObject avatar)
    {
        this.id = id;
        this.gender = gender;
        this.firstName = firstName;
        this.lastName = lastName;
        this.maxHP = maxHP;
        this.atk = atk;
        this.attackSkill_ID = attackSkill_ID;
        this.avatar = avatar;
    }

    //----- sort function --------------------
    public static int sortByAttack(PeopleInfoObject x , PeopleInfoObject y)
    {
        // Ascending order for use as a Comparison in List.Sort: atk 5 against atk 9 yields a
        // negative value, so the person with 5 sorts first.
        return (x.atk).CompareTo(y.atk);
    }

    public static int sortByHP(PeopleInfoObject x, PeopleInfoObject y)
    {
        return (x.maxHP).CompareTo(y.maxHP);
    }

    public static int sortByAttackSkill(PeopleInfoObject x, PeopleInfoObject y)
    {
        return (x.attackSkill_ID).CompareTo(y.attackSkill_ID);
    }

    /// <summary>
    /// tribalID and houseID are written only when zero or greater, so the default -1 leaves the
    /// "tribalId" and "houseId" keys out; avatar is serialized as a nested object and must be
    /// non-null here.
    /// </summary>
    public JsonData ToObject(int houseID = -1 , int tribalID = -1)
    {
        JsonData json = new JsonData();

        json["id"] = id;

        if (tribalID >= 0) json["tribalId"] = tribalID;
        if (houseID >= 0) json["houseId"] = houseID;
        
        json["gender"] = gender;
        json["firstName"] = firstName;
        json["lastName"] = lastName;
        json["maxHP"] = maxHP;
        json["atk"] = atk;
        json["attackSkill_ID"] = attackSkill_ID;
        json["avatar"] = avatar.ToObject();

        return json;
    }
}
