/*
 * Lists the rank reward tiers in a scroll field. setRankingType picks all-player or country reward
 * data, resets the scroll to the top and rebuilds the rows. updateInfo grows the pool of reward
 * rows to match the data, fills each row, highlights the first tier the player's current entry
 * qualifies for, and sizes the content. Rows are never removed; extra rows are hidden when the
 * data shrinks.
 */
using UnityEngine;
using System.Collections.Generic;

public class RankingRewardScrollAdder : UIScrollFieldAdder
{
    private DatabaseManager dbManager;
    public Transform rankRewardDisplayPrefab;
    private RankingPage.RankingType rankingType;
    List<RankRewardInfoObject> data;
    List<Transform> items = new List<Transform>();

    public override void initializingAdder()
    {
        dbManager = DatabaseManager.getRuntime();
        base.initializingAdder();
    }

    public override void updateScrollFieldElements() {
    }

    public void setRankingType(RankingPage.RankingType type) {
        rankingType = type;
        // Any type other than AllPlayer, the friend type included, shows the country rewards.
        if(rankingType == RankingPage.RankingType.AllPlayer) {
            data = dbManager.allRankRewards;
        } else {
            data = dbManager.countryRankRewards;    
        }
        content.transform.localPosition = Vector3.zero;
        updateInfo();
    }

    public override void updateInfo()
    {
        if (items.Count < data.Count)
        {
            for (int i = items.Count; i < data.Count; i++)
            {
                createNewElement(i);
            }
        }

        // update items
        int countryID = rankingType != RankingPage.RankingType.AllPlayer ? dbManager.tribeInfo.country : 0;
        // countryID is 0 for the all-player table and the tribe's country otherwise, which selects
        // the blessing sprites. cInfo is entry 0 of the matching ranking list, taken as the
        // player's own.
        RankingInfoObject cInfo = (rankingType == RankingPage.RankingType.AllPlayer ? dbManager.allPlayerRankingList[0] : dbManager.countryRankingList[0]);
        bool  isCurrentPlace = false;
        for (int i = 0; i < items.Count; i++)
        {
            if (i < data.Count)
            {
                bool isMyPlace = false;
                
                // Only the first matching tier is flagged. For example, with tiers (standings 1,
                // 1000 points), (10, 500) and (-1, 0), a player ranked 5 with 600 points fails
                // tier 1 because 5 ≤ 1 is false. Tier 2 passes because 5 ≤ 10 and 600 ≥ 500, so
                // that row is highlighted and tier 3 is not.
                if(! isCurrentPlace) {
                    isMyPlace = (data[i].standings < 0 || cInfo.ranking <= data[i].standings) 
                        && cInfo.standingsPoint >= data[i].rankingPoint;

                    if(isMyPlace == true) {
                        isCurrentPlace = true;
                    }
                }
                // Place is the row position plus one, so the first three rows get trophies and
                // blessing icons.
                items[i].GetComponent<RankingRewardDisplay>().setData(data[i], countryID, i + 1, isMyPlace);
                showAnItem(items[i]);
            }
            else
            {
                hideAnItem(items[i]);
            }
        }

        content.width = scrollField.width;
        // Up to six tiers the content just matches the scroll field. Beyond that it is the padding
        // plus each row's height and vertical margins, e.g. row height 1, margins 0.1 and 0.1,
        // padding 0.2 and 0.2 and eight tiers give 0.4 + 8 + 1.6 = 10.
        if (data.Count <= 6) {
            content.height = scrollField.height;
        }
        else
        {
            content.height = padding.y + padding.w;
            content.height += items[0].GetComponent<UIComponent>().height * data.Count;
            content.height += (margin.y + margin.w) * data.Count;
        }
    }
    /// <summary>
    /// Instantiates a row and stacks it below the previous one. The first row's centre sits the top
    /// padding, the top margin and half a row below the top, and each later row sits one row height
    /// plus both margins lower. It must be called with i equal to items.Count, because it reads
    /// items[i - 1].
    /// </summary>
    protected override void createNewElement(int i)
    {
        Transform item = (Transform)Transform.Instantiate(rankRewardDisplayPrefab);
        item.GetComponent<RankingRewardDisplay>().initialize();
        items.Add(item);
        content.addChild(item.GetComponent<UIIcon>());

        Vector3 itemPos = new Vector3(4.28f, 0f, -0.1f);
        float itemHeight = item.GetComponent<UIComponent>().height;
        switch (i)
        {
            case 0:
                itemPos.y = -(padding.y + margin.y + itemHeight / 2.0f);
                break;
            default:
                itemPos.y = items[i - 1].localPosition.y;
                itemPos.y -= itemHeight + margin.w + margin.y;
                break;
        }
        item.localPosition = itemPos;
    }
}
