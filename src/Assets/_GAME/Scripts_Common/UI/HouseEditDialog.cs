/*
 * Shows one house's stats (level, DPS, HP, name, expected income per minute) and switches between
 * an edit page and a skin page for it. initialize looks up the child widgets, initializes both
 * pages and binds each button to either a local handler or a trigger on the parent HouseDialogs.
 * open stores the house and resets to the edit page before show, because show calls updateInfo,
 * which re-shows whichever page currentPage names. Tapping the NPC puts a line of text in a speech
 * bubble, and Update counts down timer to hide it again.
 */
using UnityEngine;

public class HouseEditDialog : UIDialog
{
    public  HouseDialogs   houseDialogs;

    private DatabaseManager    dbManager;
    private SLGHouseManager    slgHouseManager;
    private TextMeshEx         title;
    private UILabel            lv;
    private UILabel            dps;
    private UILabel            hp;
    private UILabel            income;
    private TextMeshEx         nameLabel;
    private UIButton           changeSkin;
    private UIButton           upgrade;
    private UIButton           moveHouse;
    private UIButton           backBtn;
    public  Transform          npc;
    public  UIIcon             npcSpeechBubble;
    private TextMeshEx         npcSpeechContext;
    /// <summary>
    /// Grows by a random step on each NPC tap and picks the gossip group entry; open resets it to
    /// 0.
    /// </summary>
    private int                counter;
    private HousePages         currentPage;
    /// <summary>
    /// Seconds left before the speech bubble hides; a value of 0 or less means no countdown is
    /// running.
    /// </summary>
    private float              timer = -1;

    public  HouseEditPage      houseEditPage;
    public  HouseSkinPage      houseSkinPage;

    /// <summary>
    /// Set just before the changeSkin trigger fires, so whatever handles that trigger can read
    /// which skin and price were chosen.
    /// </summary>
    public  HouseSkinCost      activatedHouseSkinCost;
    public  House              house;
  
    private enum HousePages
    {
        edit,
        skin
    }

    /// <summary>
    /// Must run before open: show and hide touch npc, the bubble and both pages, and updateInfo
    /// needs dbManager and slgHouseManager.
    /// </summary>
    public override void initialize()
    {
        dbManager         = DatabaseManager.getRuntime();
        slgHouseManager   = GameObject.Find("Managers").GetComponent<SLGHouseManager>();
        houseDialogs      = transform.parent.GetComponent<HouseDialogs>();

        title             = transform.Find("Title")            .GetComponent<TextMeshEx>();
        lv                = transform.Find("Level")            .GetComponent<UILabel>();
        nameLabel         = transform.Find("Name")            .GetComponent<TextMeshEx>();
        dps               = transform.Find("DPS")              .GetComponent<UILabel>();
        hp                = transform.Find("HP")               .GetComponent<UILabel>();
        income            = transform.Find("Income")           .GetComponent<UILabel>();
        npc               = transform.Find("Keen");
        
        GameObject.Find("Database").GetComponent<NPCatlasManager>().applyCutoffSkin("Keen",npc.GetComponent<SkeletonAnimation>());
        
        npcSpeechBubble   = transform.Find("CharacterSpeechBubble").GetComponent<UIIcon>();
        npcSpeechContext  = npcSpeechBubble.transform.Find("Text").GetComponent<TextMeshEx>();
        upgrade           = transform.Find("UpgradeHouse")     .GetComponent<UIButton>();
        changeSkin        = transform.Find("ChangeSkin")    .GetComponent<UIButton>();
        moveHouse         = transform.Find("MoveHouse")        .GetComponent<UIButton>();
        backBtn           = transform.Find("ButtonBack")       .GetComponent<UIButton>();

        houseEditPage = transform.Find("HouseEditPage").GetComponent<HouseEditPage>();
        houseEditPage.initialize();
        houseSkinPage = transform.Find("HouseSkinPage").GetComponent<HouseSkinPage>();
        houseSkinPage.initiailze();

        changeSkin.transform.Find("Label").GetComponent<TextMeshEx>().setText(dbManager.localeString("dialogs", "house", "editSkin"));
        upgrade.transform.Find("Label").GetComponent<TextMeshEx>().setText(dbManager.localeString("dialogs", "levelup"));
        moveHouse.transform.Find("Label").GetComponent<TextMeshEx>().setText(dbManager.localeString("dialogs", "move"));
        transform.Find("Illustration/Label").GetComponent<TextMeshEx>().setText(dbManager.localeString("dialogs", "illustration"));

        UIEventListener  listener;

        // Every button here binds the same handler to both tap and press-end.
        listener = npc.GetComponent<UIEventListener>();
        listener.OnTapDelegateList += npcTapped;
        listener.OnPressEndDelegateList += npcTapped;

        listener = changeSkin.GetComponent<UIEventListener>();
        listener.OnTapDelegateList += showSkinPage;
        listener.OnPressEndDelegateList += showSkinPage;

        listener = upgrade.GetComponent<UIEventListener>();
        listener.OnTapDelegateList += houseDialogs.upgrade.turnOn;
        listener.OnPressEndDelegateList += houseDialogs.upgrade.turnOn;

        listener = moveHouse.GetComponent<UIEventListener>();
        listener.OnTapDelegateList += houseDialogs.moveHouse.turnOn;
        listener.OnPressEndDelegateList += houseDialogs.moveHouse.turnOn;

        listener = backBtn.GetComponent<UIEventListener>();
        listener.OnTapDelegateList += backBtnDown;
        listener.OnPressEndDelegateList += backBtnDown;

        listener = transform.Find("ButtonCancel").GetComponent<UIEventListener>();
        listener.OnTapDelegateList += houseDialogs.exit.turnOn;
        listener.OnPressEndDelegateList += houseDialogs.exit.turnOn;

        listener = transform.Find("Illustration").GetComponent<UIEventListener>();
        listener.OnTapDelegateList += houseDialogs.illustrate.turnOn;
        listener.OnPressEndDelegateList += houseDialogs.illustrate.turnOn;

        // Comes last because hide needs npc, the bubble and both pages already assigned.
        hide();
    }

    void Update()
    {
        if (isHiding())
            return;

        // Example: npcSpeaks sets 2.5, and at 60 frames per second the bubble hides after about
        // 150 frames; afterwards timer stays at or below 0, so hide is not repeated.
        if (timer > 0)
        {
            timer -= Time.deltaTime;
            if (timer <= 0)
                npcSpeechBubble.hide();
        }
    }

    /// <summary>
    /// Null or empty text hides the bubble at once and leaves timer untouched; any other text
    /// replaces the bubble's content and restarts the countdown.
    /// </summary>
    public void npcSpeaks(string text, float timer = 2.5f)
    {
        if (string.IsNullOrEmpty(text))
            npcSpeechBubble.hide();
        else
        {
            npcSpeechContext.setText(text);
            npcSpeechBubble.show();
            this.timer = timer;
        }
    }

    public void open(bool animated, House house)
    {
        this.house = house;
        // Reset before show, since updateInfo inside show uses currentPage to decide which page to
        // display.
        currentPage = HousePages.edit;
        counter = 0;

        // The illustration opens at most once: only after the mission tutorial is finished, and
        // the flag is then saved through updateMemberData.
        if (!dbManager.houseTutorialShow && dbManager.missionCenter.isTutorialFinished())
        {
            houseDialogs.illustrate.turnOn();
            dbManager.houseTutorialShow = true;
            dbManager.updateMemberData();
        }

        show();

        if (animated)
        {
            // A new BouncyEffect component is added on every animated open.
            gameObject.AddComponent<BouncyEffect>().begin(0.4f, 1.5f, 1.5f, 0.05f, -0.1f);
            SFXspeaker.play(gameObject, "SE_Fuse", 0.5f);
        }
    }

    public void updateHouse(House house)
    {
        this.house = house;
        updateInfo();
    }

    /// <summary>
    /// Requires house to be set; it reads its stats, residents, tribe and type.
    /// </summary>
    public void updateInfo()
    {
        // DPS is rounded to a whole number, e.g. 12.6 shows as "DPS:13".
        dps.text = "DPS:" + Mathf.RoundToInt(house.dps).ToString("0");
        hp.text = "HP:" + house.maxHP.ToString("0");
        nameLabel.setText(house.name);
        lv.text = "LV:" + house.level;

        // Income per minute is residents × profitBasis × the tribe's houseProfit blessing factor;
        // e.g. 3 × 10 × 1.25 = 37.5 shows as "37.5", and 3 × 10 × 1.2 = 36 shows as "36".
        float _expectedProfit = (float)house.peopleInHouse.Count * (float)house.profitBasis *
            TribalInfoObject.getBlessingParameter(house.tribalManager.tribe, dbManager, DatabaseManager.BlessingEffect.houseProfit);

        income.text = "<color=#fff900ff>$:" + _expectedProfit.ToString("0.#") + "</color><color=#808080ff>/MIN</color>";

        bool _isMaxLevel = slgHouseManager.isMaxLevel(house.type, house.level);
        // At max level the label reads e.g. "LV:5(MAX)" and the upgrade button is disabled with a
        // grey label; otherwise it is re-enabled in white.
        if (_isMaxLevel)
        {
            lv.text += "(MAX)";
            upgrade.enabled = false;
            upgrade.transform.Find("Label").GetComponent<TextMesh>().color = new Color(0.5f, 0.5f, 0.5f, 1.0f);
        }
        else
        {
            upgrade.enabled = true;
            upgrade.transform.Find("Label").GetComponent<TextMesh>().color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
        }

        // Re-shows the current page so a refresh keeps the same page visible; each page's show
        // reloads its data from this dialog's house.
        switch (currentPage)
        {
            case HousePages.edit:
                showEditPage(gameObject);
                break;
            case HousePages.skin:
                showSkinPage(gameObject);
                break;
        }
    }

    /// <summary>
    /// On the edit page this raises the back trigger; on the skin page it only returns to the edit
    /// page.
    /// </summary>
    public void backBtnDown(GameObject go)
    {
        if (currentPage == HousePages.edit)
            houseDialogs.back.turnOn();
        else
            showEditPage(go);
    }  

    public void npcTapped(GameObject go)
    {
        // Random.Range with int bounds excludes the upper bound, so counter grows by 1 or 2; only
        // the first string of the group is spoken.
        counter += Random.Range(1, 3);
        string[] greetings = dbManager.getGossipingGroup("AIhint(HouseEditDialog)", counter);
        npcSpeaks(greetings[0]);
    }

    /// <summary>
    /// The change-skin button is re-enabled here and disabled in showSkinPage, so it is active only
    /// on the edit page. Hiding the edit page can save its edited abilities.
    /// </summary>
    public void showEditPage(GameObject go)
    {
        currentPage = HousePages.edit;
        title.setText(dbManager.localeString("dialogs", "house", "editSkill", "title"));
        enableLabeledButton(changeSkin);
        houseEditPage.show();
        houseSkinPage.hide();
    }
    public void showSkinPage(GameObject go)
    {
        currentPage = HousePages.skin;
        title.setText(dbManager.localeString("dialogs", "house", "editSkin", "title"));
        disableLabeledButton(changeSkin);
        houseEditPage.hide();
        houseSkinPage.show();
    }



    private void disableLabeledButton(UIButton btn)
    {
        btn.enabled = false;
        btn.transform.Find("Label").GetComponent<TextMesh>().color = new Color(0.5f, 0.5f, 0.5f);
    }
    private void enableLabeledButton(UIButton btn)
    {
        btn.enabled = true;
        btn.transform.Find("Label").GetComponent<TextMesh>().color = new Color(1.0f, 1.0f, 1.0f);
    }

    /// <summary>
    /// Stores the chosen cost before raising the trigger so the handler of that trigger can read
    /// activatedHouseSkinCost.
    /// </summary>
    public void changeHouseSkin(HouseSkinCost houseSkinCost)
    {
        activatedHouseSkinCost = houseSkinCost;
        houseDialogs.changeSkin.turnOn();
    }
    
    public void close()
    {
        hide();
    }

    /// <summary>
    /// The NPC's renderer and collider are turned on and off together, so it can be tapped only
    /// while the dialog is visible.
    /// </summary>
    public override void show()
    {
        updateInfo();
        npc.GetComponent<Renderer>().enabled = true;
        npc.GetComponent<BoxCollider2D>().enabled = true;
        base.show();
    }
    /// <summary>
    /// Hiding both pages lets HouseEditPage write back edited abilities when it was visible.
    /// </summary>
    public override void hide()
    {
        npc.GetComponent<Renderer>().enabled = false;
        npc.GetComponent<BoxCollider2D>().enabled = false;
        npcSpeechBubble.hide();
        houseEditPage.hide();
        houseSkinPage.hide();
        base.hide();
    }
}
