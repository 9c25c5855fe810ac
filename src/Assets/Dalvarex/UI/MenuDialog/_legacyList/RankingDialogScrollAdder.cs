/*
 * Lists the rows of the selected ranking in the page's scroll field, taking entry 0 of each list
 * as the player's own and showing entries from index 1 on. setRankingType switches the source
 * list, scrolls back to the top and rebuilds. updateInfo fills pooled RankingDisplay rows, numbers
 * them by point value and sizes the content. Rows are only created, never destroyed.
 */
using UnityEngine;
using System.Collections.Generic;

public class RankingDialogScrollAdder : UIScrollFieldAdder {
	private DatabaseManager dbManager;
    public Transform rankingDisplayPrefab;
    private RankingPage.RankingType rankingType;
    List<Transform> items = new List<Transform>();
    List<RankingInfoObject> data = new List<RankingInfoObject>();

	public override void initializingAdder()	{
		dbManager = DatabaseManager.getRuntime();
		base.initializingAdder();
	}

    public override void updateScrollFieldElements()
    {
    }

    public void setRankingType(RankingPage.RankingType type) {
        rankingType = type;
        
        //보여지는 데이터변경
        if(rankingType == RankingPage.RankingType.AllPlayer) {
            data = dbManager.allPlayerRankingList;
        } else if(rankingType == RankingPage.RankingType.Country) {
            data = dbManager.countryRankingList;
        } else {
            data = dbManager.friendsRankingList;
        }
        content.transform.localPosition = Vector3.zero;
        updateInfo();
    }
	

    /// <summary>
    /// Row i shows data[i + 1], so a list of n entries fills n - 1 rows.
    /// </summary>
    public override void updateInfo() {
        if(items.Count < data.Count - 1){
            for(int i = items.Count; i < data.Count;i++){
                createNewElement(i);
            }
        }
        
        //update items
        int standings = 1;
        // Places are dense: a row gets the next number only when its points fall below the
        // previous row's, e.g. points 500, 500 and 400 give places 1, 1 and 2. A preRank of -1
        // marks the first row.
        int preRank = -1;
        for(int i = 0; i < items.Count; i++) {
            if(i < data.Count - 1) {
                
                if(preRank == -1) {
                    standings = 1;
                } else {
                    if(data[i+1].standingsPoint < preRank) {
                        standings++;
                    }
                }

                // A row is flagged as self when its member id matches entry 0's.
                items[i].GetComponent<RankingDisplay>().setItem(data[i+1], standings, data[i+1].memeberID == data[0].memeberID);
                preRank = data[i+1].standingsPoint;
                showAnItem(items[i]);
            } else {
                hideAnItem(items[i]);
            }
        }
        
        content.width = scrollField.width;
        // Content height counts every entry, entry 0 included, as one row height plus both
        // margins; six or fewer entries just fill the scroll field's height.
        if(data.Count <= 6) {
            content.height = scrollField.height;
        } else {
            content.height = padding.y + padding.w;
            content.height += items[0].GetComponent<UIComponent>().height * data.Count;
            content.height += (margin.y + margin.w) * data.Count;
        }
    }
    /// <summary>
    /// Places row i one row height plus both margins below row i - 1, and the first row half a row
    /// below the top padding and margin. i must equal items.Count.
    /// </summary>
    protected override void createNewElement(int i)
    {
        Transform item = (Transform)Transform.Instantiate(rankingDisplayPrefab);
        item.GetComponent<RankingDisplay>().initialize();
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
        } item.localPosition = itemPos;
    }
}
