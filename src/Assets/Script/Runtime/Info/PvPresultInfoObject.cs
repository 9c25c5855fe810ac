/*
 * Holds the attacker's outcome of a fight: result code, coin, summon point and gem rewards, rank,
 * experience, the dino's finishing HP, a rematch flag, a star level and pass gifts. The populating
 * constructor only forwards its arguments to init; nothing here reads JSON.
 */
using LitJson;
using System.Collections.Generic;

[System.Serializable]
public class PvPresultInfoObject
{
    public long pvpID;
    public int result;
    public int attAddCoin;
    public int attAddSummonPoint;
    public int attAddSummonGem;
    public int attRank;
    public int attExp;
    public int dinoID; public float attDinoFinishHp;
    public bool quickRematch;
    public int pveStarLevel;

    public List<ItemInfoObject> passGifts = new List<ItemInfoObject>();

    public PvPresultInfoObject()
    { }

    /// <summary>
    /// pveStarLevel defaults to -1 when omitted; attAddSummonGem comes after attDinoFinishHp in the
    /// parameter list, not beside attAddSummonPoint.
    /// </summary>
    public PvPresultInfoObject(
        long pvpID, 
        int result, 
        int attAddCoin, 
        int attAddSummonPoint, 
        int attRank, 
        int attExp,
        int dinoID, float attDinoFinishHp,
        int attAddSummonGem,
        bool quickRematch,
        List<ItemInfoObject> passGifts,
        int pveStarLevel = -1)
    {
        init(
            pvpID, 
            result, 
            attAddCoin, 
            attAddSummonPoint, 
            attRank, 
            attExp,
            dinoID, 
            attDinoFinishHp,
            attAddSummonGem, 
            quickRematch, 
            passGifts, 
            pveStarLevel);
    }

    void init(
        long pvpID,
        int result,
        int attAddCoin,
        int attAddSummonPoint,
        int attRank,
        int attExp,
        int dinoID, float attDinoFinishHp,
        int attAddSummonGem,
        bool quickRematch,
        List<ItemInfoObject> passGifts,
        int pveStarLevel)
    {
        this.pvpID = pvpID;
        this.result = result;
        this.attAddCoin = attAddCoin;
        this.attAddSummonPoint = attAddSummonPoint;
        this.attRank = attRank;
        this.attExp = attExp;
        this.dinoID = dinoID;
        this.attDinoFinishHp = attDinoFinishHp;
        this.attAddSummonGem = attAddSummonGem;
        this.quickRematch = quickRematch;
        this.pveStarLevel = pveStarLevel;
        // Stores the caller's list itself and replaces the initializer's empty list, so later
        // changes to that list show up here, and a null argument leaves passGifts null.
        this.passGifts = passGifts;
    }
}
