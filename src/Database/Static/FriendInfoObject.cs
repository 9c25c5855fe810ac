/*
 * Holds one friend entry: member and display ids, country, tribe level, totem, names, Facebook
 * details, and the last clover send and ask times. Both constructors go through init, whose
 * parameter order must match the JSON constructor's reads. There is no ToObject, so this class
 * only reads JSON and never writes it.
 */
using UnityEngine;
using LitJson;

[System.Serializable]
public class FriendInfoObject
{ 
    public int memberId;
    public int showId;
    public int country;
    public int tribalLevel;
    public int totemId;
    public string name;
	public string countryName;
	public bool isFbFriend;
    public string fbId;
    public string fbName;
    public string fbImageURL;
	public long lastSendCloverTime;
	public long lastAskCloverTime;

    public FriendInfoObject()
    {

    }

    public FriendInfoObject(int memberId, int showId,int country, int tribalLevel, int totemId, string name, string countryName, bool isFbFriend, string fbId, string fbName, string fbImageURL, long lastSendCloverTime, long lastAskCloverTime)
    {
        init(memberId, showId, country, tribalLevel, totemId, name, countryName, isFbFriend, fbId, fbName, fbImageURL, lastSendCloverTime, lastAskCloverTime);
    }

    /// <summary>
    /// Several JSON keys differ from the field names: "totem" fills totemId, "fbFriend" fills
    /// isFbFriend and "img" fills fbImageURL.
    /// </summary>
    public FriendInfoObject(JsonData json)
    {
        init(JsonToValue.Int(json, "memberId", -1),
            JsonToValue.Int(json, "showId", -1),
			JsonToValue.Int(json, "country", 1),
            JsonToValue.Int(json, "tribalLevel", -1),
            JsonToValue.Int(json, "totem", -1),
            JsonToValue.String(json, "name", string.Empty),
			JsonToValue.String(json, "countryName", string.Empty),
			JsonToValue.Bool(json, "fbFriend", false),
            JsonToValue.String(json, "fbId", string.Empty),
            JsonToValue.String(json, "fbName", string.Empty),
            JsonToValue.String(json, "img", string.Empty),
			JsonToValue.Long(json, "lastSendCloverTime", -1),
			JsonToValue.Long(json, "lastAskCloverTime", -1));
    }

	void init(int memberId, int showId, int country, int tribalLevel, int totemId, string name, string countryName, bool isFbFriend, string fbId, string fbName, string fbImageURL, long lastSendCloverTime,long lastAskCloverTime)
    {
        this.memberId = memberId;
        this.showId = showId;
        this.country = country;
        this.tribalLevel = tribalLevel;
        this.totemId = totemId;
        this.name = name;
		this.countryName = countryName;
        this.isFbFriend = isFbFriend;
        this.fbId = fbId;
        this.fbName = fbName;
        this.fbImageURL = fbImageURL;
		this.lastSendCloverTime = lastSendCloverTime;
		// The clover times are longs read with -1 as their default.
		this.lastAskCloverTime = lastAskCloverTime;
    }
}
