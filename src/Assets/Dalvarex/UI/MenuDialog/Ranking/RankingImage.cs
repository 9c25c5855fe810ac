/*
 * Shows a rank badge for a number given through setRankLevel. Ranks 1, 2 and 3 each get their own
 * icon, 4 to 50 and 51 to 100 get one of two level icons with the number in the first label, and
 * anything above 100 shows only the second label with the number. setImageShow applies the choice
 * and hides every other child, so at most one presentation stays visible, and ranks below 1 show
 * nothing. initialize must run first to resolve the child objects by name.
 */
using UnityEngine;

public class RankingImage : UIIcon {
    private UIIcon iconNo1;
    private UIIcon iconNo2;
    private UIIcon iconNo3;
    private UIIcon iconLevel1;
    private UIIcon iconLevel2;
    private UILabel levelLabel;
    private UILabel levelLabel2;

    public int  rankingLevel;
	public void initialize()
    {
        iconNo1 = transform.Find("IconNO1").GetComponent<UIIcon>();
        iconNo2 = transform.Find("IconNO2").GetComponent<UIIcon>();
        iconNo3  = transform.Find("IconNO3").GetComponent<UIIcon>();
        iconLevel1 = transform.Find("IconLevel1").GetComponent<UIIcon>();
        iconLevel2 = transform.Find("IconLevel2").GetComponent<UIIcon>();
        levelLabel = transform.Find("Level").GetComponent<UILabel>();
        levelLabel2 = transform.Find("Level2").GetComponent<UILabel>();
    }


    /// <summary>
    /// Only stores the rank; nothing changes on screen until setImageShow or show runs.
    /// </summary>
    public void setRankLevel(int level){
        rankingLevel = level;
    }

    public void setImageShow() {
        // Zero and negative ranks hide all seven children.
        if(rankingLevel < 1) {
            iconNo1.hide();
            iconNo2.hide();
            iconNo3.hide();
            iconLevel1.hide();
            iconLevel2.hide();
            levelLabel.hide();
            levelLabel2.hide();
        }else if(rankingLevel == 1) {
            iconNo1.show();
            iconNo2.hide();
            iconNo3.hide();
            iconLevel1.hide();
            iconLevel2.hide();
            levelLabel.hide();
            levelLabel2.hide();
        }else if(rankingLevel == 2) {
            iconNo1.hide();
            iconNo2.show();
            iconNo3.hide();
            iconLevel1.hide();
            iconLevel2.hide();
            levelLabel.hide();
            levelLabel2.hide();
        }else if(rankingLevel == 3) {
            iconNo1.hide();
            iconNo2.hide();
            iconNo3.show();
            iconLevel1.hide();
            iconLevel2.hide();
            levelLabel.hide();
            levelLabel2.hide();
        } else if(rankingLevel >3 && rankingLevel <= 50) {
            iconNo1.hide();
            iconNo2.hide();
            iconNo3.hide();
            iconLevel1.show();
            iconLevel2.hide();
            levelLabel.show();
            levelLabel2.hide();
            levelLabel.text = rankingLevel.ToString();
        } else if(rankingLevel > 50 && rankingLevel <= 100) {
            iconNo1.hide();
            iconNo2.hide();
            iconNo3.hide();
            iconLevel1.hide();
            iconLevel2.show();
            levelLabel.show();
            levelLabel2.hide();
            levelLabel.text = rankingLevel.ToString();
        } else {
            iconNo1.hide();
            iconNo2.hide();
            iconNo3.hide();
            iconLevel1.hide();
            iconLevel2.hide();
            levelLabel.hide();
            levelLabel2.show();
            levelLabel2.text = rankingLevel.ToString();
        }
    }

    public override void hide()
    {
        iconNo1.hide();
        iconNo2.hide();
        iconNo3.hide();
        iconLevel1.hide();
        iconLevel2.hide();
        levelLabel.hide();
        levelLabel2.hide();
        base.hide();
    }

    public override void show()
    {
        setImageShow();
        base.hide();
    }

    /// <summary>
    /// Cutoff is forwarded to every child icon and label so they all clip to the same area as the
    /// badge.
    /// </summary>
    public override void setCutoff(bool _cutoff, Vector4 _cutoffArea)
    {
        iconNo1.setCutoff(_cutoff, _cutoffArea);
        iconNo2.setCutoff(_cutoff, _cutoffArea);
        iconNo3.setCutoff(_cutoff, _cutoffArea);
        iconLevel1.setCutoff(_cutoff, _cutoffArea);
        iconLevel2.setCutoff(_cutoff, _cutoffArea);
        levelLabel.setCutoff(_cutoff, _cutoffArea);
        levelLabel2.setCutoff(_cutoff, _cutoffArea);
        base.setCutoff(_cutoff, _cutoffArea);
    }
}
