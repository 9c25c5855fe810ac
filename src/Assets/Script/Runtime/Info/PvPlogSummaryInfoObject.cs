/*
 * Holds one PvP log entry: attacker identity, the dino involved, the result, a start time, the
 * defender's coin and summon point losses, revenge and replay flags, and a float list. The JSON
 * constructor maps server keys onto these values and passes them to init. init copies the scalars
 * and appends the float array to the ghostfires list.
 */
using LitJson;
using System.Collections.Generic;

[System.Serializable]
public class PvPlogSummaryInfoObject
{
    public long pvpID;
    public int attackerID; public string attackerName; public string attackerCountryName; public int attackerCountry; public int attackerLv; public string attackerImage;
    public int attackerTotemId;
    public int dinoStaticID; public int dinoLv; public int dinoFighting;
    public int result;
    public long startTime;
    public int defLoseCoin;
    public int defLoseSP;
    public bool revenged;
    public List<float> ghostfires = new List<float>();
    public bool haveReplay;

    public PvPlogSummaryInfoObject()
    { }

    /// <summary>
    /// Parameter order differs from field order: attackerImage and attackerTotemId come before
    /// attackerCountry and attackerLv, so positional callers must follow this signature.
    /// </summary>
    public PvPlogSummaryInfoObject(
        long pvpID,
        int attackerID, string attackerName, string attackerCountryName, string attackerImage, int attackerTotemId, int attackerCountry, int attackerLv,
        int dinoStaticID, int dinoLv, int dinoFighting,
        int result, long startTime, int defLoseCoin, int defLoseSP, bool revenged, float[] ghostfires, bool haveReplay)
    {
        init(
            pvpID,
            attackerID, attackerName, attackerCountryName, attackerImage, attackerTotemId, attackerCountry, attackerLv,
            dinoStaticID, dinoLv, dinoFighting,
            result, startTime, defLoseCoin, defLoseSP, revenged, ghostfires, haveReplay);
    }
    public PvPlogSummaryInfoObject(JsonData json)
    {
        // Keys differ from field names: "id" fills pvpID, "attTribalLv" fills attackerLv,
        // "deffLoseSummonPoint" fills defLoseSP, "revenge" fills revenged and "replay" fills
        // haveReplay; dinoFighting is read as a float and cast to int, which truncates toward
        // zero, so 812.7 becomes 812.
        init(
            json.Long("id", -1),
            json.Int("attackerId", -1), json.String("attName"), json.String("attCountryName"), json.String("img"), json.Int("totem" , -1), json.Int("attCountry", -1), json.Int("attTribalLv", -1),
            json.Int("staticDinoId", -1), json.Int("dinoLv", -1), (int)json.Float("dinoFighting", -1),
            json.Int("result", -1), json.Long("startTime", -1), json.Int("defLoseCoin", -1), json.Int("deffLoseSummonPoint", -1), json.Bool("revenge"),
            json.FloatArray("ghostFires"),
            json.Bool("replay"));
    }

    void init(
        long pvpID,
        int attackerID, string attackerName, string attackerCountryName, string attackerImage, int attackerTotemId, int attackerCountry, int attackerLv,
        int dinoStaticID, int dinoLv, int dinoFighting,
        int result, long startTime, int defLoseCoin, int defLoseSP, bool revenged, float[] ghostfires, bool haveReplay)
    {
        this.pvpID = pvpID;
        this.attackerID = attackerID;
        this.attackerName = attackerName;
        this.attackerCountryName = attackerCountryName;
        this.attackerImage = attackerImage;
        this.attackerTotemId = attackerTotemId;
        this.attackerCountry = attackerCountry;
        this.attackerLv = attackerLv;
        this.dinoStaticID = dinoStaticID;
        this.dinoLv = dinoLv;
        this.dinoFighting = dinoFighting;
        this.result = result;
        this.startTime = startTime;
        this.defLoseCoin = defLoseCoin;
        this.defLoseSP = defLoseSP;
        this.revenged = revenged;
        // Appends to the list created by the field initializer; ghostfires must be non-null, since
        // AddRange throws on null.
        this.ghostfires.AddRange(ghostfires);
        this.haveReplay = haveReplay;
    }
}
