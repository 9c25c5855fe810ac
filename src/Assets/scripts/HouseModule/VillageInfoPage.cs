/*
 * Fills the village summary labels from dbManager.tribeInfo. initialize caches the labels and
 * hides the page, and every show calls updateInfo first so the counts are current.
 */
using UnityEngine;

public class VillageInfoPage : UIIcon
{
    private DatabaseManager dbManager;
    private UILabel level;
    private UILabel exp;
    private UILabel dinoCount;
    private UILabel zooCount;
    private UILabel villagerCount;
    private UILabel houseCount;

    public void initialize()
    {
        dbManager = DatabaseManager.getRuntime();
        level = transform.Find("Level").GetComponent<UILabel>();
        exp = transform.Find("Exp").GetComponent<UILabel>();
        dinoCount = transform.Find("DinoCount").GetComponent<UILabel>();
        zooCount = transform.Find("ZooCount").GetComponent<UILabel>();
        villagerCount = transform.Find("VillagerCount").GetComponent<UILabel>();
        houseCount = transform.Find("HouseCount").GetComponent<UILabel>();
        hide();
    }

    public void updateInfo()
    {
        // A positive limit for the next level shows exp progress. Otherwise the current level's
        // limit is shown as full: with expLimit[11] at 0 and expLimit[10] at 5000, level 10 shows
        // "5000/5000".
        int nextExpLimit = dbManager.expLimit[dbManager.tribeInfo.tribalLevel + 1];
        level.text = dbManager.tribeInfo.tribalLevel.ToString();
        if (nextExpLimit > 0)
        {
            exp.text = dbManager.tribeInfo.tribalExp + "/" + nextExpLimit;
        }
        else {
            nextExpLimit = dbManager.expLimit[ dbManager.tribeInfo.tribalLevel];
            exp.text = nextExpLimit + "/" + nextExpLimit;
        }
        dinoCount.text = "X" + dbManager.tribeInfo.dinos.Count;
        zooCount.text = "X" +dbManager.tribeInfo.dinoZoos.Count;
        villagerCount.text = TribalInfoObject.getPower(dbManager.tribeInfo,dbManager).ToString();
        houseCount.text = TribalInfoObject.houseCount(dbManager.tribeInfo).ToString();
    }

    public override void show()
    {
        updateInfo();
        base.show();
    }
}
