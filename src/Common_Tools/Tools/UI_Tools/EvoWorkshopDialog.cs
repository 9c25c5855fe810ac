/*
 * Runs the workshop dialog. initialize caches widgets, localizes labels, sets up both pages, and
 * routes buttons either to local page switching or to triggers on the parent HouseDialogs. open
 * sets the target house, resets to the product page and the tap counter, then show enables the
 * speaking character and calls updateInfo, which fills name and level and re-shows whichever page
 * is current. The speech bubble hides itself through a countdown in Update, and the tap counter
 * picks which hint the character says next.
 */
using UnityEngine;


public class EvoWorkshopDialog : UIDialog {
    
    private DatabaseManager dbManager;
    private SLGHouseManager slgHouseManager;
    public HouseDialogs houseDialogs;

    private TextMeshEx title;
    private TextMeshEx nameLabel;
    private UILabel lv;

    private UIButton upgrade;
    private UIButton craftRuneBtn;
    private UIButton backBtn;

    //*DialogNixWork*
    public Transform npc;
    public UIIcon npcSpeechBubble;
    private TextMeshEx npcSpeechContext;
    /// <summary>
    /// Seconds left before the speech bubble hides; -1 or any non-positive value means no countdown
    /// is running.
    /// </summary>
    float timer = -1;
    /// <summary>
    /// Advanced on each character tap and passed to getGossipingGroup; open resets it to 0.
    /// </summary>
    private int counter;

    public EvoItemProductPage evoItemProductPage;
    public CraftRunePage craftRunePage;
    
    public House house;

    public EvoWorkshopDialog() { }

    public override void initialize() {
        dbManager = DatabaseManager.getRuntime();
        slgHouseManager = GameObject.Find("Managers").GetComponent<SLGHouseManager>();
        houseDialogs = transform.parent.GetComponent<HouseDialogs>();

        title = transform.Find("Title").GetComponent<TextMeshEx>();
        nameLabel = transform.Find("Name").GetComponent<TextMeshEx>();
        lv = transform.Find("Level").GetComponent<UILabel>();

        upgrade = transform.Find("UpgradeHouse").GetComponent<UIButton>();
        craftRuneBtn = transform.Find("CraftRunes").GetComponent<UIButton>();
        backBtn = transform.Find("ButtonBack").GetComponent<UIButton>();
        //*Localized text
        upgrade.transform.Find("Label").GetComponent<TextMeshEx>().setText(dbManager.localeString("dialogs", "levelup"));
        craftRuneBtn.transform.Find("Label").GetComponent<TextMeshEx>().setText(dbManager.localeString("dialogs", "evoWorkshop", "craftRunes"));
        transform.Find("Backpack/Label").GetComponent<TextMeshEx>().setText(dbManager.localeString("dialogs", "mainMenu", "backPack"));
        transform.Find("Illustration/Label").GetComponent<TextMeshEx>().setText(dbManager.localeString("dialogs", "illustration"));

        //*DialogNPCwork*
        npc = transform.Find("Nix");
        GameObject.Find("Database").GetComponent<NPCatlasManager>().applyCutoffSkin("Nix", npc.GetComponent<SkeletonAnimation>());
        npcSpeechBubble = transform.Find("CharacterSpeechBubble").GetComponent<UIIcon>();
        npcSpeechContext = npcSpeechBubble.transform.Find("Text").GetComponent<TextMeshEx>();

        //*Create items
        evoItemProductPage = transform.Find("ProductPage").GetComponent<EvoItemProductPage>();
        // Page initialize hides the page, which initializes each slot through its lazy hide.
        evoItemProductPage.initialize();

        craftRunePage = transform.Find("CraftRunePage").GetComponent<CraftRunePage>();
        craftRunePage.initialize();

        //*UIEventListeners
        UIEventListener evtLs = npc.GetComponent<UIEventListener>();
        evtLs.OnTapDelegateList += npcTapped;
        evtLs.OnPressEndDelegateList += npcTapped;
        //
        evtLs = upgrade.GetComponent<UIEventListener>();
        // Upgrade, close, backpack and illustration buttons just turn on triggers owned by
        // HouseDialogs.
        evtLs.OnTapDelegateList += houseDialogs.upgrade.turnOn;
        evtLs.OnPressEndDelegateList += houseDialogs.upgrade.turnOn;
        //
        evtLs = craftRuneBtn.GetComponent<UIEventListener>();
        evtLs.OnTapDelegateList += showCraftRunePage;
        evtLs.OnPressEndDelegateList += showCraftRunePage;
        //
        evtLs = backBtn.GetComponent<UIEventListener>();
        evtLs.OnTapDelegateList += backBtnDown;
        evtLs.OnPressEndDelegateList += backBtnDown;
        //
        evtLs = transform.Find("ButtonCancel").GetComponent<UIEventListener>();
        evtLs.OnTapDelegateList += houseDialogs.exit.turnOn;
        evtLs.OnPressEndDelegateList += houseDialogs.exit.turnOn;
        //
        evtLs = transform.Find("Backpack").GetComponent<UIEventListener>();
        evtLs.OnTapDelegateList += houseDialogs.backpack.turnOn;
        evtLs.OnPressEndDelegateList += houseDialogs.backpack.turnOn;
        //
        evtLs = transform.Find("Illustration").GetComponent<UIEventListener>();
        evtLs.OnTapDelegateList += houseDialogs.illustrate.turnOn;
        evtLs.OnPressEndDelegateList += houseDialogs.illustrate.turnOn;

        hide();
    }

    void Update() {
        if (isHiding())
            return;
        // Counts down by frame time and hides the bubble on the frame the timer reaches zero or
        // below.
        if (timer > 0) {
            timer -= Time.deltaTime;
            if (timer <= 0)
                npcSpeechBubble.hide();
        }
    }

    //*DialogNixwork*
    public void npcSpeaks(string text, float timer = 2.5f) {
        // Empty text hides the bubble at once and leaves the timer as it was; otherwise the text
        // stays for timer seconds, 2.5 by default.
        if (string.IsNullOrEmpty(text)) {
            npcSpeechBubble.hide();
        } else {
            npcSpeechContext.setText(text);
            npcSpeechBubble.show();
            this.timer = timer;
        }
    }

    public void open(bool animated, House target) {
        // house must be set before show, because show calls updateInfo, which reads its name,
        // level and type.
        house = target;
        currentPage = WorkshopPages.productEvoItem;
        counter = 0;

        //*Click houseDialogs.illustrate animation
        if (!dbManager.evoWorkShopTutorialShow && dbManager.missionCenter.isTutorialFinished()) {
            houseDialogs.illustrate.turnOn();
            dbManager.evoWorkShopTutorialShow = true;
            dbManager.updateMemberData();
        }

        show();

        if (animated) {
            gameObject.AddComponent<BouncyEffect>().begin(.4f, 1.5f, 1.5f, .05f, -.1f);
            SFXspeaker.play(gameObject, "SE_Fuse", .5f);//*SE
        }
    }

    public void updateInfo() {
        nameLabel.setText(house.name);
        lv.text = "LV:" + house.level;
        bool isMax = slgHouseManager.isMaxLevel(house.type, house.level);
        // At max level the label gets a (MAX) suffix and the upgrade button is disabled and
        // greyed.
        if (isMax) {
            lv.text += "(MAX)";
            disableLabeledButton(upgrade);
        } else {
            enableLabeledButton(upgrade);
        }

        // Re-shows the current page so title, rune button state and page contents match after a
        // refresh.
        switch (currentPage) {
            case WorkshopPages.craftRunes:
                showCraftRunePage(gameObject);
                break;
            case WorkshopPages.productEvoItem:
                showProductItemPage(gameObject);
                break;
        }
    }

    private enum WorkshopPages { productEvoItem, craftRunes }
    WorkshopPages currentPage;
    public void backBtnDown(GameObject go) {
        // Back leaves the dialog from the product page but returns to the product page from the
        // rune page.
        if (currentPage == WorkshopPages.productEvoItem) {
            houseDialogs.back.turnOn();
        } else {
            showProductItemPage(go);
        }
    }

    public void npcTapped(GameObject go) {
        // Random.Range with ints excludes the upper bound, so each tap advances the counter by 1
        // or 2, e.g. 0 then 2 then 3.
        counter += UnityEngine.Random.Range(1, 3);
        string[] hints = dbManager.getGossipingGroup("AIhint(EvoWorkshopDialog)",counter);
        // Only the first string of the returned group is spoken.
        npcSpeaks(hints [0]);
    }

    public void showProductItemPage(GameObject go) {
        currentPage = WorkshopPages.productEvoItem;
        title.setText(dbManager.localeString("dialogs", "evoWorkshop", "title"));
        enableLabeledButton(craftRuneBtn);
        evoItemProductPage.show();
        craftRunePage.hide();
    }

    public void showCraftRunePage(GameObject go) {
        currentPage = WorkshopPages.craftRunes;
        title.setText(dbManager.localeString("dialogs", "craftRune", "title"));
        // The rune button stays greyed while its page is showing; showProductItemPage re-enables
        // it.
        disableLabeledButton(craftRuneBtn);
        evoItemProductPage.hide();
        craftRunePage.show();
    }

    void disableLabeledButton(UIButton btn) {
        btn.enabled = false;
        // Greys the label to half brightness; enableLabeledButton restores white.
        btn.transform.Find("Label").GetComponent<TextMesh>().color = new Color(.5f, .5f, .5f);
    }

    void enableLabeledButton(UIButton btn) {
        btn.enabled = true;
        btn.transform.Find("Label").GetComponent<TextMesh>().color = new Color(1f, 1f, 1f);
    }

    public void close() {
        hide();
    }

    public override void show() {
        //*DialogNPCwork*
        npc.GetComponent<Renderer>().enabled = true;
        npc.GetComponent<BoxCollider2D>().enabled = true;

        updateInfo();
        base.show();
    }

    public override void hide() {
        //*DialogNPCwork*
        npc.GetComponent<Renderer>().enabled = false;
        npc.GetComponent<BoxCollider2D>().enabled = false;
        // Both pages are hidden here; show restores only the current one through updateInfo.
        npcSpeechBubble.hide();
        evoItemProductPage.hide();
        craftRunePage.hide();
        base.hide();
    }
}
