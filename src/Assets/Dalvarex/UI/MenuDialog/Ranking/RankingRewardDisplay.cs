/*
 * Fills one row of the ranking reward table. setData sets the background, the trophy, the standing
 * and point labels, a blessing icon for the top three places and the row's gift items. Gifts are
 * laid out across the itemDisplays slots, and slot 0 is skipped whenever the blessing icon is
 * shown. initialize must run first to find the children and set the fixed condition and reward
 * captions.
 */
using UnityEngine;

public class RankingRewardDisplay : UIIcon
{
    private SpriteRenderer background;
    private SpriteRenderer trophyIcon;
    private UILabel standingsLabel;
    private UILabel rankingLabel;

    public ItemDisplay[] itemDisplays;
    private SpriteRenderer blessingIcon;

    public Sprite selfBG;
    public Sprite normalBG;

    public  Sprite firstPlace;
    public  Sprite secondPlace;
    public  Sprite thridPlace;
    public  Sprite otherPlace;

    public Sprite[] blessingIcons;

    public void initialize()
    {
        DatabaseManager dbManager = DatabaseManager.getRuntime();
        background = GetComponent<SpriteRenderer>();
        trophyIcon = transform.Find("TrophyIcon").GetComponent<SpriteRenderer>();
        standingsLabel = transform.Find("Standings").GetComponent<UILabel>();
        rankingLabel = transform.Find("RankPoint").GetComponent<UILabel>();
        // Item slots come from the inspector array rather than Find, so its length sets how many
        // gifts a row can show.
        for (int i= 0; i < itemDisplays.Length; i++) {
             itemDisplays[i].initialize(true);
        }
        blessingIcon = transform.Find("BlessingIcon").GetComponent<SpriteRenderer>();
        transform.Find("Condition").GetComponent<TextMeshEx>().setText(dbManager.localeString("dialogs", "ranking", "condition"));
        transform.Find("Reward").GetComponent<TextMeshEx>().setText(dbManager.localeString("dialogs", "ranking", "reward"));
    }

    public void setData(RankRewardInfoObject data, int countryID, int place, bool isCurrentPlace) {

        if(isCurrentPlace) {
            background.sprite = selfBG;
        } else {
            background.sprite = normalBG;
        }
        
        if(place == 1) {
            trophyIcon.sprite = firstPlace;
        }else if(place == 2) {
            trophyIcon.sprite = secondPlace;
        }else if(place == 3) {
            trophyIcon.sprite = thridPlace;        
        }else {
            trophyIcon.sprite = otherPlace;
        }

        // A standings value of zero or below is shown as --.
        standingsLabel.text = (data.standings > 0 ? data.standings.ToString() : "--");
        rankingLabel.text = data.rankingPoint.ToString();

        int startIndex = 0;
        // blessingIcons holds three sprites per country, so countryID 2 at place 3 uses index 8.
        // Slot 0 is hidden and gifts start from slot 1.
        if(place <= 3) {
            blessingIcon.sprite = blessingIcons[countryID*3 +place-1];
            itemDisplays[0].hide();
            startIndex = 1;
        } else {
            blessingIcon.sprite = null;
        }
        // Gifts fill the remaining slots in order and spare slots are hidden. For example, with
        // four slots, place 2 and two gifts, slot 0 is hidden, slots 1 and 2 are filled and slot 3
        // is hidden. Gifts beyond the last slot are not shown.
        for(int i = startIndex; i < itemDisplays.Length; i++) {
            if(i-startIndex < data.gifts.Count) {
                itemDisplays[i].setItem(data.gifts[i - startIndex]);
                itemDisplays[i].show();
            } else {
                itemDisplays[i].hide();
            }
        }
    }


    public override void hide() {
        for(int i = 0; i < itemDisplays.Length; i++) {
            itemDisplays[i].hide();
        }
        
        base.hide();
    }

    public override void setCutoff(bool _cutoff, Vector4 _cutoffArea) {
        for(int i = 0; i < itemDisplays.Length; i++) {
            itemDisplays[i].setCutoff(_cutoff, _cutoffArea);
        }
        base.setCutoff(_cutoff, _cutoffArea);
    }

}
