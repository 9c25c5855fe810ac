/*
 * Shows and edits one dino taken from a Zoo. initialize caches the child widgets, localizes
 * labels, routes buttons to houseDialogs entries and starts hidden. open binds the zoo and its
 * dino and hands the dino to the feed panel. show calls updateInfo, which fills every label and
 * bar and enables or disables the action buttons. While dino is set, Update refreshes HP, the
 * recovery time and the feed panel each frame. close clears dino, which stops that refresh.
 * Renaming runs as a coroutine that validates the input before changing the nickname.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Collections;
using System;

public class ZooEditDialog : UIDialog
{
    private DatabaseManager dbManager;
    private HouseDialogs houseDialogs;

    private SpriteRenderer icon;
    private UILabel idLabel;
    private UILabel lv;
    private UILabel dps;
    private UILabel hp;
    private UILabel hpRecoverTimeLabel;
    private UILabel xp;
    private TextMeshEx nameLabel;
    private TextMeshEx atkPower;
    private TextMeshEx soulLevel;
    private TextMeshEx nicknameLabel;
    private TextMeshEx lockLabel;
    private StarDisplay starDisplay;
    private RuneDisplay runeDisplay;
    private DinoFeedPanel feedPanel;
    private HealthBar hpbar;
    private HealthBar xpbar;
    private HealthBar soulLevelBar;
    private UIButton lockBtn;
    private UIButton runeEditBtn;
    private UIButton levelingBtn;
    private UIButton growingBtn;
    private UIButton evoluteBtn;
    private DinoAbilityDesc dinoAbilityDesc;

    public Transform npc;
    public UIIcon npcSpeechBubble;
    private TextMeshEx npcSpeechContext;
    /// <summary>
    /// Advanced by npcTapped to select the gossip line; open resets it to 0.
    /// </summary>
    private int counter;
    /// <summary>
    /// Seconds left before the speech bubble hides; -1 means no countdown is running.
    /// </summary>
    float timer = -1f;

    public Zoo zoo;
    /// <summary>
    /// Null before open and after close, and Update does nothing while it is null.
    /// </summary>
    public Dino dino;

    /// <summary>
    /// updateInfo picks between the lock and unlock sprite pairs according to dino.isLock.
    /// </summary>
    public Sprite lockBTNSprite;
    public Sprite lockBTNDownSprite;
    public Sprite unlockBTNSprite;
    public Sprite unlockBTNDownSprite;

    public override void initialize()
    {
        dbManager = DatabaseManager.getRuntime();
        houseDialogs = transform.parent.GetComponent<HouseDialogs>();

        icon = transform.Find("DinoInfoArea/DinoIcon").GetComponent<SpriteRenderer>();
        idLabel = transform.Find("DinoInfoArea/ID").GetComponent<UILabel>();
        lv = transform.Find("DinoInfoArea/Level").GetComponent<UILabel>();
        dps = transform.Find("DinoInfoArea/DPS").GetComponent<UILabel>();
        hp = transform.Find("DinoInfoArea/HP").GetComponent<UILabel>();
        hpRecoverTimeLabel = transform.Find("DinoInfoArea/HPrecoverTime").GetComponent<UILabel>();
        xp = transform.Find("DinoInfoArea/XP").GetComponent<UILabel>();
        nameLabel = transform.Find("DinoInfoArea/Name").GetComponent<TextMeshEx>();
        atkPower = transform.Find("DinoInfoArea/Power").GetComponent<TextMeshEx>();
        soulLevel = transform.Find("DinoInfoArea/SoulLevel").GetComponent<TextMeshEx>();
        nicknameLabel = transform.Find("DinoInfoArea/NicknameLabel").GetComponent<TextMeshEx>();
        lockLabel = transform.Find("DinoInfoArea/LockLabel").GetComponent<TextMeshEx>();
        starDisplay = transform.Find("DinoInfoArea/StarDisplay").GetComponent<StarDisplay>();
        runeDisplay = transform.Find("DinoInfoArea/RuneDisplay").GetComponent<RuneDisplay>();
        runeDisplay.initialize();
        feedPanel = transform.Find("DinoInfoArea/FeedPanel").GetComponent<DinoFeedPanel>();
        feedPanel.initialize(this, null);
        hpbar = transform.Find("DinoInfoArea/HPbar").GetComponent<HealthBar>();
        hpbar.initialize();
        xpbar = transform.Find("DinoInfoArea/XPbar").GetComponent<HealthBar>();
        xpbar.initialize();
        soulLevelBar = transform.Find("DinoInfoArea/SoulLevelBar").GetComponent<HealthBar>();
        soulLevelBar.initialize();
        lockBtn = transform.Find("DinoInfoArea/LockBtn").GetComponent<UIButton>();
        runeEditBtn = transform.Find("DinoInfoArea/RuneEdit").GetComponent<UIButton>();
        levelingBtn = transform.Find("Leveling").GetComponent<UIButton>();
        growingBtn = transform.Find("Growing").GetComponent<UIButton>();
        evoluteBtn = transform.Find("Evolute").GetComponent<UIButton>();
        dinoAbilityDesc = transform.Find("DinoAbilityDesc").GetComponent<DinoAbilityDesc>();
        dinoAbilityDesc.initialize();
        npc = transform.Find("Maya");
        GameObject.Find("Database").GetComponent<NPCatlasManager>().applyCutoffSkin("Maya", npc.GetComponent<SkeletonAnimation>());
        npcSpeechBubble = transform.Find("CharacterSpeechBubble").GetComponent<UIIcon>();
        npcSpeechContext = npcSpeechBubble.transform.Find("Text").GetComponent<TextMeshEx>();
        //localize stuff
        transform.Find("Title").GetComponent<TextMeshEx>().setText(dbManager.localeString("dialogs", "zoo", "title"));
        transform.Find("Name").GetComponent<TextMeshEx>().setText(dbManager.localeString("dialogs", "zoo", "title"));
        transform.Find("DinoInfoArea/FeedPanel/Hint").GetComponent<TextMeshEx>().setText(dbManager.localeString("dialogs", "zoo", "feedHint"));
        transform.Find("DinoInfoArea/PassiveAbilityLabel").GetComponent<TextMeshEx>().setText(dbManager.localeString("dialogs", "dinoInfo", "passiveAbilityLabel"));
        transform.Find("DinoInfoArea/AbilityLabel").GetComponent<TextMeshEx>().setText(dbManager.localeString("dialogs", "dinoInfo", "abilityLabel"));
        transform.Find("DinoInfoArea/SoldierLabel1").GetComponent<TextMeshEx>().setText(dbManager.localeString("dialogs", "dinoInfo", "soldierLabel"));
        transform.Find("DinoInfoArea/SoldierLabel2").GetComponent<TextMeshEx>().setText(dbManager.localeString("dialogs", "dinoInfo", "soldierLabel"));
        transform.Find("Salvage/Label").GetComponent<TextMeshEx>().setText(dbManager.localeString("dialogs", "salvage"));
        transform.Find("Illustration/Label").GetComponent<TextMeshEx>().setText(dbManager.localeString("dialogs", "illustration"));
        runeEditBtn.transform.Find("Label").GetComponent<TextMeshEx>().setText(dbManager.localeString("dialogs", "zoo", "equipRune"));
        levelingBtn.transform.Find("Label").GetComponent<TextMeshEx>().setText(dbManager.localeString("dialogs", "leveling"));
        growingBtn.transform.Find("Label").GetComponent<TextMeshEx>().setText(dbManager.localeString("dialogs", "growing"));
        evoluteBtn.transform.Find("Label").GetComponent<TextMeshEx>().setText(dbManager.localeString("dialogs", "evolute"));
        //event delegates
        UIEventListener listener = transform.Find("ButtonCancel").GetComponent<UIEventListener>();
        listener.OnTapDelegateList += houseDialogs.exit.turnOn;
        listener.OnPressEndDelegateList += houseDialogs.exit.turnOn;
        listener = transform.Find("ButtonBack").GetComponent<UIEventListener>();
        listener.OnTapDelegateList += houseDialogs.back.turnOn;
        listener.OnPressEndDelegateList += houseDialogs.back.turnOn;
        listener = transform.Find("DinoInfoArea/ZoomIn").GetComponent<UIEventListener>();
        listener.OnTapDelegateList += houseDialogs.zoomIn.turnOn;
        listener.OnPressEndDelegateList += houseDialogs.zoomIn.turnOn;
        listener = transform.Find("DinoInfoArea/EditNickname").GetComponent<UIEventListener>();
        listener.OnTapDelegateList += updateNickname;
        listener.OnPressEndDelegateList += updateNickname;
        listener = npc.GetComponent<UIEventListener>();
        listener.OnTapDelegateList += npcTapped;
        listener.OnPressEndDelegateList += npcTapped;
        listener = lockBtn.GetComponent<UIEventListener>();
        listener.OnTapDelegateList += houseDialogs.lockDino.turnOn;
        listener.OnPressEndDelegateList += houseDialogs.lockDino.turnOn;
        listener = levelingBtn.GetComponent<UIEventListener>();
        listener.OnTapDelegateList += houseDialogs.leveling.turnOn;
        listener.OnPressEndDelegateList += houseDialogs.leveling.turnOn;
        listener = growingBtn.GetComponent<UIEventListener>();
        listener.OnTapDelegateList += houseDialogs.growing.turnOn;
        listener.OnPressEndDelegateList += houseDialogs.growing.turnOn;
        listener = evoluteBtn.GetComponent<UIEventListener>();
        listener.OnTapDelegateList += houseDialogs.evolute.turnOn;
        listener.OnPressEndDelegateList += houseDialogs.evolute.turnOn;
        listener = transform.Find("Salvage").GetComponent<UIEventListener>();
        listener.OnTapDelegateList += houseDialogs.salvage.turnOn;
        listener.OnPressEndDelegateList += houseDialogs.salvage.turnOn;
        listener = runeEditBtn.GetComponent<UIEventListener>();
        listener.OnTapDelegateList += houseDialogs.runeEdit.turnOn;
        listener.OnPressEndDelegateList += houseDialogs.runeEdit.turnOn;
        listener = transform.Find("Illustration").GetComponent<UIEventListener>();
        listener.OnTapDelegateList += houseDialogs.illustrate.turnOn;
        listener.OnPressEndDelegateList += houseDialogs.illustrate.turnOn;
        // The hide override disables the NPC and hides every child display, so the dialog starts
        // fully hidden.
        hide();
    }

    public void npcSpeaks(string text, float timer = 2.5f)
    {
        // Empty or null text hides the bubble without touching the timer. The parameter shadows
        // the field, hence this.timer.
        if (string.IsNullOrEmpty(text))
        {
            npcSpeechBubble.hide();
        }
        else
        {
            npcSpeechContext.setText(text);
            npcSpeechBubble.show();
            this.timer = timer;
        }
    }

    public void open(bool animated, Zoo zoo)
    {
        this.zoo = zoo;
        // dino must be set before show, because show calls updateInfo, which reads it throughout.
        this.dino = zoo.dino;
        counter = 0;
        feedPanel.setDino(dino.dynamicData);
        // Opens the illustration automatically only once, after the tutorial is finished. The flag
        // is then set and member data updated so later openings skip it.
        if (!dbManager.zooTutorialShow && dbManager.missionCenter.isTutorialFinished())
        {
            houseDialogs.illustrate.turnOn();
            dbManager.zooTutorialShow = true;
            dbManager.updateMemberData();
        }
        show();
        if (animated)
        {
            // Each animated opening adds a new BouncyEffect component.
            gameObject.AddComponent<BouncyEffect>().begin(0.4f, 1.5f, 1.5f, 0.05f, -0.1f);
            SFXspeaker.play(gameObject, "SE_Fuse", 0.5f);
        }
    }

    public void updateInfo()
    {
        bool isMax = dino.level >= dino.maxLevel;
        // Rounds the level up to a multiple of 10: level 23 gives ceil(2.3)*10 = 30, while level
        // 30 stays 30. It serves both as the displayed cap and as the growing check below.
        int Nextlevel = Mathf.CeilToInt(dino.level/10f)*10;
        icon.sprite = Resources.Load<Sprite>("Dino/Icons/DinoInfo_No" + dino.staticDataID.ToString("000"));
        idLabel.text = "NO." + dino.staticDataID.ToString("000");
        // For example, level 23 below max shows "LV:23/30". At or above maxLevel it shows the max
        // level followed by "(MAX)".
        lv.text = "LV:" + (isMax ? dino.maxLevel + "(MAX)" : dino.level + "/" + Nextlevel);
        dps.text = "DPS:" + dino.dps.ToString("0.#");
        // dino.hp is used as a fraction of maxHP: hp 0.5 with maxHP 120 shows "HP:60/120".
        hp.text = "HP:" + Mathf.FloorToInt(dino.hp * dino.maxHP) + "/" + dino.maxHP;
        hpRecoverTimeLabel.text = getRecoverTimeString();
        xp.text = "XP:" + (isMax ? "MAX" : dino.exp + "/" + dino.maxExp);
        nameLabel.setText(dbManager.localeString("dinos", dino.staticDataID, "name"));
        atkPower.setText(dbManager.localeString("dialogs", "powerAttack") + dino.power);
        // Soul level is shown out of a fixed 20 and reads "(MAX)" from 20 upward.
        soulLevel.setText(dbManager.localeString("dialogs", "soulLevel") + ":" + dino.soulLevel + (dino.soulLevel >= 20 ? "(MAX)" : "/" + 20));
        nicknameLabel.setText(dino.nickname);
        Debug.Log("lock:" + dino.isLock);
        lockLabel.setText(dino.isLock ? dbManager.localeString("dialogs", "locked") : dbManager.localeString("dialogs", "unlocked"));
        (lockBtn.renderer as SpriteRenderer).sprite = dino.isLock ? lockBTNSprite : unlockBTNSprite;
        lockBtn.normal = dino.isLock ? lockBTNSprite : unlockBTNSprite;
        lockBtn.pressed = dino.isLock ? lockBTNDownSprite : unlockBTNDownSprite;
        dinoAbilityDesc.setDino(dino.dynamicData);
        // Static ids 996 to 999 get all four action buttons disabled, whatever the dino's state.
        if (996 <= dino.staticDataID && dino.staticDataID < 1000)
        {
            disableLabeledButton(runeEditBtn);
            disableLabeledButton(levelingBtn);
            disableLabeledButton(growingBtn);
            disableLabeledButton(evoluteBtn);
        }
        else
        {
            enableLabeledButton(runeEditBtn);
            enableLabeledButton(levelingBtn);
            // Growing is offered only at a multiple-of-10 level with full exp and below maxLevel.
            // For example, level 30 with exp at maxExp and maxLevel 50 enables it, while level 29
            // does not.
            if (dino.level == Nextlevel && dino.exp >= dino.maxExp && dino.level < dino.maxLevel)
            {
                enableLabeledButton(growingBtn);
            }
            else
            {
                disableLabeledButton(growingBtn);
            }
            if (dino.evoID > 0)
            {
                enableLabeledButton(evoluteBtn);
            }
            else
            {
                disableLabeledButton(evoluteBtn);
            }
        }
        // The star display gets the current stars plus the count still missing, computed as the
        // maximum minus the current.
        starDisplay.show(dino.starLevel, Dino.getMaxStarLevel(dino.staticDataID, dbManager) - dino.starLevel);
        runeDisplay.show(dino.runeID);
        feedPanel.show();
        hpbar.setHPimmed(dino.hp);
        // The float casts avoid integer division: 40 of 100 exp gives 0.4, not 0. At max level the
        // bar is full.
        xpbar.setHPimmed(isMax ? 1f : (float)dino.exp / (float)dino.maxExp);
        // Soul level 10 fills half the bar.
        soulLevelBar.setHPimmed(dino.soulLevel / 20f);
    }

    void Update()
    {
        if (dino == null)
        {
            return;
        }
        // The speech countdown runs only while visible, but the refresh below runs whenever a dino
        // is set, even while hidden.
        if (!isHiding() && timer > 0f)
        {
            timer -= Time.deltaTime;
            if (timer <= 0f)
            {
                npcSpeechBubble.hide();
            }
        }
        // The per-frame refresh uses setHP, while updateInfo uses setHPimmed.
        hpbar.setHP(dino.hp);
        hp.text = "HP:" + Mathf.FloorToInt(dino.hp * dino.maxHP) + "/" + dino.maxHP;
        hpRecoverTimeLabel.text = getRecoverTimeString();
        feedPanel.updateInfo();
    }

    private string getRecoverTimeString()
    {
        float time = Dino.getRecoverTime(dino.dynamicData);
        // Times under a millisecond show as an empty label rather than a zero countdown.
        if (time < 0.001f)
        {
            return string.Empty;
        }
        // Whole seconds times 1000 as a long: 75.8 becomes 75, then 75000.
        return UILabel.getTimeLeftString(Mathf.FloorToInt(time) * 1000L);
    }

    public void close()
    {
        // Clearing dino before hiding stops Update from refreshing labels for a dino that is no
        // longer shown.
        dino = null;
        hide();
    }

    public override void show()
    {
        npc.GetComponent<Renderer>().enabled = true;
        npc.GetComponent<BoxCollider2D>().enabled = true;
        // updateInfo runs before the bars and buttons are shown, so they appear with current
        // values.
        updateInfo();
        hpbar.show();
        xpbar.show();
        soulLevelBar.show();
        evoluteBtn.show();
        base.show();
    }

    public override void hide()
    {
        npc.GetComponent<Renderer>().enabled = false;
        npc.GetComponent<BoxCollider2D>().enabled = false;
        npcSpeechBubble.hide();
        starDisplay.hide();
        runeDisplay.hide();
        hpbar.hide();
        xpbar.hide();
        soulLevelBar.hide();
        feedPanel.hide();
        evoluteBtn.hide();
        base.hide();
    }

    public void npcTapped(GameObject go)
    {
        // The int Range excludes 3, so each tap adds 1 or 2.
        counter += UnityEngine.Random.Range(1, 3);
        string[] gossipingGroup = dbManager.getGossipingGroup("AIhint(ZooEditDialog)", counter);
        npcSpeaks(gossipingGroup[0]);
    }

    public void updateNickname(GameObject go)
    {
        // Renaming waits on dialogs, so it runs as a coroutine instead of inline.
        StartCoroutine(renameRoutine());
    }

    private IEnumerator renameRoutine()
    {
        // Starts from the current nickname, so cancelling or entering the same text leaves nothing
        // to save.
        string newName = dino.nickname;
        yield return StartCoroutine(SystemDialog.inputDialog(
            dbManager.localeString("dialogs", "dinoInfo", "dinoRename"), newName, TouchScreenKeyboardType.Default, 16,
            delegate(string r)
            {
                newName = r;
            }));
        // A name rejected by the filter shows a confirm dialog, then reverts to the old nickname
        // so the check below skips saving.
        if (!WordFilter.isValid(newName))
        {
            yield return StartCoroutine(SystemDialog.confirmDialog(
            dbManager.localeString("dialogs", "invalidWord")));
            newName = dino.nickname;
        }
        if (newName != dino.nickname)
        {
            // The local nickname and labels change at once. The reNickname coroutine is started
            // but not awaited.
            dino.nickname = newName;
            StartCoroutine(DBCreNicknameExt.reNickname(dbManager, dino.id, newName));
            updateInfo();
        }
    }

    public void openShop()
    {
        houseDialogs.gotoShop.turnOn();
    }

    private void disableLabeledButton(UIButton btn)
    {
        btn.enabled = false;
        // The grey label colour shows the disabled state. enableLabeledButton restores white.
        btn.transform.Find("Label").GetComponent<TextMesh>().color = new Color(0.5f, 0.5f, 0.5f);
    }

    private void enableLabeledButton(UIButton btn)
    {
        btn.enabled = true;
        btn.transform.Find("Label").GetComponent<TextMesh>().color = new Color(1f, 1f, 1f);
    }
}
