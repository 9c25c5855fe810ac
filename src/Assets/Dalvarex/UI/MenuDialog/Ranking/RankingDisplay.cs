/*
 * Fills one row of a ranking list from a RankingInfoObject. initialize caches the child renderers
 * and labels by path and hides the row. setItem stores the entry, the place to display and a self
 * flag, and updateInfo writes them into the children. show re-runs updateInfo, so a row shows the
 * contents of its last setItem when it becomes visible. The portrait and the name tag each come in
 * two variants, one shown and the other hidden, and hide and setCutoff pass through to all four of
 * those sub-icons.
 */
using UnityEngine;

public class RankingDisplay : UIIcon {
    private DatabaseManager dbManager;
    private SpriteRenderer background;
    private SpriteRenderer trophyIcon;
    private UILabel standingLabel;
    private UILabel rankLabel;
    private SpriteRenderer countryMark;
    private UILabel levelLabel;
    private SpriteRenderer realCountryMark;
    private UIIcon fbPlayerIcon;
    private UIIcon nonFbPlayerIcon;
    private UIIcon fbTag;
    private TextMeshEx fbName;
    private TextMeshEx fbPlayerName;
    private UIIcon nonFbTag;
    private TextMeshEx nonFbPlayerName;
    public Sprite selfBG;
    public Sprite normalBG;

    public  Sprite firstPlace;
    public  Sprite secondPlace;
    public  Sprite thridPlace;
    public  Sprite otherPlace;

    private bool isSelf = false;
    private int standings;
    private RankingInfoObject data;

	/// <summary>
	/// Must run before setItem, show or hide, because every other method dereferences the fields
	/// found here. Each child path must exist under this transform, or Find returns null and the
	/// GetComponent call throws.
	/// </summary>
	public void initialize()
    {
        dbManager = DatabaseManager.getRuntime();
        background = GetComponent<SpriteRenderer>();
        trophyIcon = transform.Find("TrophyIcon").GetComponent<SpriteRenderer>();
        standingLabel = transform.Find("Standings").GetComponent<UILabel>();
        rankLabel = transform.Find("RankPoint").GetComponent<UILabel>();
        countryMark = transform.Find("CountryMark").GetComponent<SpriteRenderer>();
        levelLabel = transform.Find("Level").GetComponent<UILabel>();
        realCountryMark = transform.Find("RealCountryMark").GetComponent<SpriteRenderer>();
        fbPlayerIcon = transform.Find("FBFriendIcon").GetComponent<UIIcon>();
        nonFbPlayerIcon = transform.Find("FriendIcon").GetComponent<UIIcon>();
        fbTag = transform.Find("FBFriendTab").GetComponent<UIIcon>();
        fbName = transform.Find("FBFriendTab/FBName").GetComponent<TextMeshEx>();
        fbPlayerName = transform.Find("FBFriendTab/FriendName").GetComponent<TextMeshEx>();
        nonFbTag = transform.Find("FriendTab").GetComponent<UIIcon>();
        nonFbPlayerName = transform.Find("FriendTab/FriendName").GetComponent<TextMeshEx>();
        hide();
    }

    /// <summary>
    /// level is the place printed on the row and chooses the trophy, independent of the entry's own
    /// fields; isSelf picks the highlighted background.
    /// </summary>
    public void setItem(RankingInfoObject info, int level, bool isSelf = false) {
        data =info;
        standings = level;
        this.isSelf = isSelf;
        updateInfo();
    }

    private void updateInfo() {

        // A row shown before any setItem keeps its prefab look.
        if(data == null) {
            return;
        }

        if(isSelf) {
            background.sprite = selfBG;
        } else {
            background.sprite = normalBG;
        }

        standingLabel.text = standings.ToString();
        
        // Places 1 to 3 get their own trophy sprites; every other value, including 0 or negatives,
        // gets otherPlace.
        if(standings == 1) {
            trophyIcon.sprite = firstPlace;
        }else if(standings == 2) {
            trophyIcon.sprite = secondPlace;
        }else if(standings == 3) {
            trophyIcon.sprite = thridPlace;        
        }else {
            trophyIcon.sprite = otherPlace;
        }
        
        rankLabel.text = data.standingsPoint.ToString();

        // The country number is appended to the resource name, e.g. country 4 loads CountryMark_4;
        // a missing resource leaves the sprite null.
        countryMark.sprite = Resources.Load<Sprite>("Totem/Textures/CountryMark_" + data.country.ToString());
        levelLabel.text = data.tribalLevel.ToString();
        if(data.fbFriend) {
            fbName.setText(data.fbName);
            fbPlayerName.setText(data.name);
            fbTag.show();
            nonFbTag.hide();
        } else {
            nonFbPlayerName.setText(data.name);
            fbTag.hide();
            nonFbTag.show();
        }

        // The sprite is assigned only when the callback runs, so the icon is shown at once with
        // whatever sprite it already had until the download arrives.
        if(data.imgURL.Contains("https://")) {
            // fb profile 이미지
            StartCoroutine(dbManager.socialHub.getFBimage(data.imgURL, (x) => {
                    fbPlayerIcon.GetComponent<SpriteRenderer>().sprite = x;
                }));
            
            
            fbPlayerIcon.show();
            nonFbPlayerIcon.hide();
        } else {
            // The totem number is padded to three digits, e.g. totem 7 loads TotemTop_007.
            nonFbPlayerIcon.GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Totem/Textures/TotemTop_" + data.totem.ToString("000"));
            
            fbPlayerIcon.hide();
            nonFbPlayerIcon.show();
        }

        Sprite country;
        // The local player's own row takes the country name held by the database manager rather
        // than the one stored in the entry.
        if(dbManager.id == data.memeberID) {
            country = Resources.Load<Sprite>("UI/MenuDialog/Textures/Country/" +  dbManager.countryName);
        } else {
            country = Resources.Load<Sprite>("UI/MenuDialog/Textures/Country/" +  data.countryName);
        }

        // Resources.Load returns null when no sprite has that name, so unknown countries fall back
        // to the Secret sprite.
        if(country == null) {
            realCountryMark.sprite = Resources.Load<Sprite>("UI/MenuDialog/Textures/Country/Secret");
        } else {
            realCountryMark.sprite = country;
        }
    }

    /// <summary>
    /// Refreshes from the stored entry before showing, so text set since the row was hidden is
    /// applied.
    /// </summary>
    public override void show()
    {
        updateInfo();
        base.show();
    }

    public override void hide() {
        fbPlayerIcon.hide();
        nonFbPlayerIcon.hide();
        fbTag.hide();
        nonFbTag.hide();
        base.hide();
    }

    public override void setCutoff(bool _cutoff, Vector4 _cutoffArea)
    {
        fbPlayerIcon.setCutoff(_cutoff, _cutoffArea);
        nonFbPlayerIcon.setCutoff(_cutoff, _cutoffArea);
        fbTag.setCutoff(_cutoff, _cutoffArea);
        nonFbTag.setCutoff(_cutoff, _cutoffArea);
        base.setCutoff(_cutoff, _cutoffArea);
    }
}
