/*
 * Plain data holder for a match result screen: player and dinosaur figures, the win flag, rewards,
 * PVE star display fields, and lists of house coins and gifts. It has no behavior, and its lists
 * start empty rather than null.
 */
using UnityEngine;
using System.Collections.Generic;

public class GameResultInfo
{
    public string playerName;
    public int playerLevel;
    public int coin;
    public int rank;
    public double dinoHP;
    public int dinoLevel;
    public int dinoSpriteID;
    public bool gameResult;
    public int summonPoint;
    public int exp;

    public int summonGem;  //贏的時候顯示為抽獎優惠 輸的時候顯示贈送寶石
    public int addEnemySummonGem;   

    public bool getExtraSummonPoint;
    public int pveStartType = 0;  //0 代表不需顯示星星數量 1 代表有一顆星星 2代表右兩顆星星 代表三顆星星
    public int pveStarNumber = -1;  //此值內定為-1 表示不需去判斷星星的數量 但是結算畫面的星星數量一定由pveStartType顯示
    public List<PvPHouseCoinInfoObject> houseCoin = new List<PvPHouseCoinInfoObject>();
    public List<ItemInfoObject> firstTimeGifts = new List<ItemInfoObject>();
    public List<ItemInfoObject> passGifts = new List<ItemInfoObject>();

}
