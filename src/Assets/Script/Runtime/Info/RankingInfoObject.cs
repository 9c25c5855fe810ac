/*
 * Holds one leaderboard row: member id, display and country names, tribal id and level, country
 * and totem codes, standings points, a friend flag, an image URL, and Facebook id and name. The
 * JSON constructor maps server keys straight into init.
 */
using UnityEngine;
using LitJson;

[System.Serializable]
public class RankingInfoObject
{
    public int memeberID;
    public string name;
    public string countryName;
    public int tribalId;
    public int tribalLevel;
    public int country;
    public int totem;
    public int standingsPoint;
    public bool fbFriend;
    /// <summary>
    /// No constructor assigns ranking, so it stays 0 until set from outside.
    /// </summary>
    public int ranking;
    public string imgURL;

    public string fbId;
    public string fbName;

    public RankingInfoObject()
    {}

    public RankingInfoObject(int memeberID, string name, string countryName, int tribalId, int tribalLevel, int country, int totem, int standingsPoint, bool fbFriend, string imgURL, string fbId, string fbName)
    {
        init(memeberID, name, countryName, tribalId, tribalLevel, country, totem, standingsPoint, fbFriend, imgURL, fbId, fbName);
    }

    public RankingInfoObject(JsonData json)
    {
        // "memberId" fills memeberID and "img" fills imgURL; the other keys match the field names.
        init(
        json.Int("memberId", -1),
        json.String("name"),
        json.String("countryName"),
        json.Int("tribalId", -1),
        json.Int("tribalLevel", -1),
        json.Int("country", -1),
        json.Int("totem", -1),
        json.Int("standingsPoint", -1),
        json.Bool("fbFriend"),
        json.String("img"),
        json.String("fbId"),
        json.String("fbName"));
    }

    void init(int memeberID, string name, string countryName, int tribalId, int tribalLevel, int country, int totem, int standingsPoint, bool fbFriend, string imgURL, string fbId, string fbName)
    {
        this.memeberID = memeberID;
        this.name = name;
        this.countryName = countryName;
        this.tribalId = tribalId;
        this.tribalLevel = tribalLevel;
        this.country = country;
        this.totem = totem;
        this.standingsPoint = standingsPoint;
        this.fbFriend = fbFriend;
        this.imgURL = imgURL;
        this.fbId = fbId;
        this.fbName = fbName;
    }
}
