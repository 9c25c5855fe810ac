/*
 * Runs a totem dialog with four pages that replace one another (village info, skin change,
 * blessing purchase, gacha), a tappable stone NPC with a timed speech bubble, and header labels
 * for the totem's level and HP. initialize looks up the child objects, registers each handler for
 * both tap and press-end, and then hides the dialog. open stores the totem and the starting page.
 * The overridden show calls updateInfo, which switches on currentPage, so the title, button states
 * and page visibility are rebuilt on every show. Back returns to the gacha page first and only
 * hands off to the house dialogs when gacha is already showing.
 */
using UnityEngine;
using System;

public class TotemEditDialog : UIDialog
{
    public enum TotemPages
    {
        villageInfo,
        changeSkin,
        perchaseBlessing,
        gacha
    }

    private DatabaseManager dbManager;
    private HouseDialogs houseDialogs;

    private TextMeshEx title;
    private UILabel lv;
    private UILabel hp;

    //Buttons
    private UIButton changeSkinBtn;
    private UIButton perchaseBlessingBtn;
    private UIButton summaryBtn;
    private UIButton backBtn;

    //NPC
    public Transform npc;
    public UIIcon npcSpeechBubble;
    private TextMeshEx npcSpeechContext;
    /// <summary>
    /// Seconds left before the speech bubble hides; at or below zero no countdown is running and
    /// Update ignores it.
    /// </summary>
    private float timer = -1;
    /// <summary>
    /// Running index into the NPC gossip group; open resets it to 0 and each NPC tap advances it by
    /// 1 or 2.
    /// </summary>
    private int counter;
    public VillageInfoPage villageInfoPage;
    public ChangeTotemSkinPage changeSkinPage;
    public PurchaseBlessingPage purchaseBlessingPage;
    public GachaPage gachaPage;

    /// <summary>
    /// Last page entered; updateInfo reopens it and backBtnDown reads it to choose between leaving
    /// and going back to gacha.
    /// </summary>
    public TotemPages currentPage;

    //Totem
    public Totem totem;

    /// <summary>
    /// Must run before open or show, because it caches dbManager, houseDialogs and the NPC
    /// transform they use. The four page fields are public and must already be assigned, since
    /// their own initialize is called here. It ends with hide, so the dialog starts closed with the
    /// NPC invisible and not clickable.
    /// </summary>
    public override void initialize()
    {
        dbManager = DatabaseManager.getRuntime();
        houseDialogs = transform.parent.GetComponent<HouseDialogs>();

        title = transform.Find("Title").GetComponent<TextMeshEx>();
        lv = transform.Find("Level").GetComponent<UILabel>();
        hp = transform.Find("HP").GetComponent<UILabel>();

        changeSkinBtn = transform.Find("ChangeSkinBtn").GetComponent<UIButton>();
        perchaseBlessingBtn = transform.Find("PerchaseBlessingBtn").GetComponent<UIButton>();
        summaryBtn = transform.Find("SummaryBtn").GetComponent<UIButton>();
        backBtn = transform.Find("ButtonBack").GetComponent<UIButton>();

        npc = transform.Find("Stone");
        // Applies the skin keyed by the Stone object's name to its Spine skeleton, through the
        // NPCatlasManager on the scene object named Database.
        GameObject.Find("Database").GetComponent<NPCatlasManager>().applyCutoffSkin(npc.name, npc.GetComponent<SkeletonAnimation>());
        npcSpeechBubble = transform.Find("CharacterSpeechBubble").GetComponent<UIIcon>();
        npcSpeechContext = npcSpeechBubble.transform.Find("Text").GetComponent<TextMeshEx>();

        villageInfoPage.initialize();
        changeSkinPage.initialize();
        purchaseBlessingPage.initialize();
        gachaPage.initialize();

        transform.Find("Name").GetComponent<TextMeshEx>().setText(dbManager.localeString("dialogs", "mainMenu", "totem"));
        changeSkinBtn.transform.Find("Label").GetComponent<TextMeshEx>().setText(dbManager.localeString("dialogs", "totem", "changeTotem"));
        perchaseBlessingBtn.transform.Find("Label").GetComponent<TextMeshEx>().setText(dbManager.localeString("dialogs", "totem", "totemBlessing"));
        // The summary button reuses the village-info title string, so it matches the title that
        // showVillageInfoPage sets.
        summaryBtn.transform.Find("Label").GetComponent<TextMeshEx>().setText(dbManager.localeString("dialogs", "totem", "title", "tribeInfo"));
        transform.Find("VillageInfoPage/LevelLabel").GetComponent<TextMeshEx>().setText(dbManager.localeString("dialogs", "totem", "tribeLevel"));
        transform.Find("VillageInfoPage/ExpLabel").GetComponent<TextMeshEx>().setText(dbManager.localeString("dialogs", "totem", "exp"));
        transform.Find("VillageInfoPage/DinoCountLabel").GetComponent<TextMeshEx>().setText(dbManager.localeString("dialogs", "totem", "dinoCount"));
        transform.Find("VillageInfoPage/ZooCountLabel").GetComponent<TextMeshEx>().setText(dbManager.localeString("dialogs", "totem", "zooCount"));
        transform.Find("VillageInfoPage/VillagerCountLabel").GetComponent<TextMeshEx>().setText(dbManager.localeString("dialogs", "totem", "villagerCount"));
        transform.Find("VillageInfoPage/HouseCountLabel").GetComponent<TextMeshEx>().setText(dbManager.localeString("dialogs", "totem", "houseCount"));
        transform.Find("Illustration/Label").GetComponent<TextMeshEx>().setText(dbManager.localeString("dialogs", "illustration"));

        var listener = npc.GetComponent<UIEventListener>();

        // Every control in this dialog binds the same handler to both tap and press-end.
        listener.OnTapDelegateList += npcTapped;
        listener.OnPressEndDelegateList += npcTapped;

        listener = changeSkinBtn.GetComponent<UIEventListener>();
        listener.OnTapDelegateList += showChangeSkinPage;
        listener.OnPressEndDelegateList += showChangeSkinPage;

        listener = perchaseBlessingBtn.GetComponent<UIEventListener>();
        listener.OnTapDelegateList += showPerchaseBlessingPage;
        listener.OnPressEndDelegateList += showPerchaseBlessingPage;

        listener = summaryBtn.GetComponent<UIEventListener>();
        listener.OnTapDelegateList += showVillageInfoPage;
        listener.OnPressEndDelegateList += showVillageInfoPage;

        listener = backBtn.GetComponent<UIEventListener>();
        listener.OnTapDelegateList += backBtnDown;
        listener.OnPressEndDelegateList += backBtnDown;

        listener = transform.Find("ButtonCancel").GetComponent<UIEventListener>();
        // Cancel and Illustration hand off to triggers on HouseDialogs instead of acting here.
        listener.OnTapDelegateList += houseDialogs.exit.turnOn;
        listener.OnPressEndDelegateList += houseDialogs.exit.turnOn;

        listener = transform.Find("Illustration").GetComponent<UIEventListener>();
        listener.OnTapDelegateList += houseDialogs.illustrate.turnOn;
        listener.OnPressEndDelegateList += houseDialogs.illustrate.turnOn;

        hide();
    }

    void Update()
    {
        // The countdown only advances while the dialog is not hiding. When it crosses zero the
        // bubble closes, and timer stays at or below zero, so this branch stops running; with
        // timer 2.5 at 60 fps that is about 150 frames.
        if(!isHiding() && timer > 0)
        {
            timer -= Time.deltaTime;
            if(timer <= 0)
                npcSpeechBubble.hide();
        }
    }

    /// <summary>
    /// Null or empty text only hides the bubble and leaves the timer as it was; any other text is
    /// shown and restarts the countdown with the given duration, 2.5 seconds by default.
    /// </summary>
    public void npcSpeaks(string text, float timer = 2.5f)
    {
        if (string.IsNullOrEmpty(text))
        {
            npcSpeechBubble.hide();
            return;
        }
        npcSpeechContext.setText(text);
        npcSpeechBubble.show();
        this.timer = timer;
    }

    /// <summary>
    /// Sets totem and currentPage before show, because show calls updateInfo, which reads both.
    /// Resetting counter makes each opening start the hint sequence over.
    /// </summary>
    public void open(bool animated, Totem totem, TotemPages defaultPage = TotemPages.gacha)
    {
        this.totem = totem;
        currentPage = defaultPage;
        counter = 0;

        // The illustration opens once, on the first open after the mission tutorial is finished;
        // the flag is set and then updateMemberData is called.
        if (!dbManager.totemTutorialShow && dbManager.missionCenter.isTutorialFinished())
        {
            houseDialogs.illustrate.turnOn();
            dbManager.totemTutorialShow = true;
            dbManager.updateMemberData();
        }

        show();
        if (animated)
        {
            // Each animated open adds a fresh BouncyEffect component to this object.
            gameObject.AddComponent<BouncyEffect>().begin(0.4f, 1.5f, 1.5f, 0.05f, -0.1f);
            SFXspeaker.play(gameObject, "SE_Fuse", 0.5f);
        }
    }

    public void updateInfo()
    {
        // maxHP is formatted with no decimals, so 123.6 shows as HP:124.
        lv.text = "LV:"+totem.level;
        hp.text = "HP:"+totem.maxHP.ToString("0");
        // Re-enters the current page through its handler, passing null because the page handlers
        // do not read their argument.
        switch(currentPage)
        {
            case TotemPages.changeSkin:
                showChangeSkinPage(null);
                break;
            case TotemPages.perchaseBlessing:
                showPerchaseBlessingPage(null);
                break;
            case TotemPages.gacha:
                showGachaPage(null);
            break;
            // villageInfo lands here, as would any value outside the enum.
            default:
                showVillageInfoPage(null);
                break;
        }
    }

    /// <summary>
    /// From any other page Back returns to gacha, so leaving through Back takes two presses from a
    /// sub-page.
    /// </summary>
    public void backBtnDown(GameObject go)
    {
        if(currentPage == TotemPages.gacha)
            houseDialogs.back.turnOn();
        else
            showGachaPage(go);
    }

    public void npcTapped(GameObject go)
    {
        // The integer overload of Random.Range excludes its upper bound, so each tap adds 1 or 2;
        // starting from 0, two taps give a value from 2 to 4.
        counter += UnityEngine.Random.Range(1, 3);
        // Only the first string of the returned gossip group is spoken.
        var text = dbManager.getGossipingGroup("AIhint(TotemEditDialog)", counter);
        npcSpeaks(text[0]);
    }

    /// <summary>
    /// Each show*Page handler sets currentPage and the title, disables the button that leads to the
    /// page being entered, enables the others, and shows one page while hiding the other three.
    /// Gacha has no button of its own, so all three stay enabled there.
    /// </summary>
    private void showVillageInfoPage(GameObject go)
    {
        currentPage = TotemPages.villageInfo;
        title.setText(dbManager.localeString("dialogs", "totem", "title", "tribeInfo"));
        enableLabeledButton(changeSkinBtn);
        enableLabeledButton(perchaseBlessingBtn);
        disableLabeledButton(summaryBtn);
        villageInfoPage.show();
        changeSkinPage.hide();
        purchaseBlessingPage.hide();
        gachaPage.hide();
    }
    private void showChangeSkinPage(GameObject go)
    {
        currentPage = TotemPages.changeSkin;
        title.setText(dbManager.localeString("dialogs", "totem", "title", "selectTotem"));
        disableLabeledButton(changeSkinBtn);
        enableLabeledButton(perchaseBlessingBtn);
        enableLabeledButton(summaryBtn);
        villageInfoPage.hide();
        changeSkinPage.show();
        purchaseBlessingPage.hide();
        gachaPage.hide();
    }
    private void showPerchaseBlessingPage(GameObject go)
    {
        currentPage = TotemPages.perchaseBlessing;
        title.setText(dbManager.localeString("dialogs", "totem", "totemBlessing"));
        enableLabeledButton(changeSkinBtn);
        disableLabeledButton(perchaseBlessingBtn);
        enableLabeledButton(summaryBtn);
        villageInfoPage.hide();
        changeSkinPage.hide();
        purchaseBlessingPage.show();
        gachaPage.hide();
    }
    private void showGachaPage(GameObject go)
    {
        currentPage = TotemPages.gacha;
        title.setText(dbManager.localeString("dialogs", "totem", "gacha"));
        enableLabeledButton(changeSkinBtn);
        enableLabeledButton(perchaseBlessingBtn);
        enableLabeledButton(summaryBtn);
        villageInfoPage.hide();
        changeSkinPage.hide();
        purchaseBlessingPage.hide();
        gachaPage.show();
    }

    /// <summary>
    /// The button needs a child named Label with a TextMesh; disabling greys that label to half
    /// intensity, and enableLabeledButton sets it back to white.
    /// </summary>
    private void disableLabeledButton(UIButton btn)
    {
        btn.enabled = false;
        btn.transform.Find("Label").GetComponent<TextMesh>().color = new Color(0.5f, 0.5f, 0.5f);
    }
    private void enableLabeledButton(UIButton btn)
    {
        btn.enabled = true;
        btn.transform.Find("Label").GetComponent<TextMesh>().color = new Color(1f, 1f, 1f);
    }
    public void close()
    {
        hide();
    }
    /// <summary>
    /// Turns the NPC renderer and collider back on and rebuilds the content through updateInfo
    /// before the base show, so totem must already be set, as open does.
    /// </summary>
    public override void show ()
    {
        npc.GetComponent<Renderer>().enabled = true;
        npc.GetComponent<BoxCollider2D>().enabled = true;
        updateInfo();
        base.show();
    }
    /// <summary>
    /// Hides the NPC, its bubble and all four pages before the base hide, so nothing stays visible
    /// or tappable.
    /// </summary>
    public override void hide ()
    {
        npc.GetComponent<Renderer>().enabled = false;
        npc.GetComponent<BoxCollider2D>().enabled = false;
        npcSpeechBubble.hide();
        villageInfoPage.hide();
        changeSkinPage.hide();
        purchaseBlessingPage.hide();
        gachaPage.hide();
        base.hide();
    }
    public void gotoShop()
    {
        houseDialogs.gotoShop.turnOn();
    }
}
