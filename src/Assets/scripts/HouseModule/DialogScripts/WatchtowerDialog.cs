/*
 * Runs the watchtower panel. initialize caches child components, sets localized labels, routes
 * button events to the matching houseDialogs entries and starts hidden. open stores the Watchtower
 * target and shows the panel, and show refreshes the level label from that target. While the panel
 * is visible, Update counts down the NPC speech timer and records the id of the first explore
 * display with status 1. exploreBtnPressed writes activatedItemType before turning on a
 * houseDialogs entry, and exposes it as a public field.
 */
using UnityEngine;

public class WatchtowerDialog : UIDialog
{
    private DatabaseManager dbManager;
    private SLGHouseManager slgHouseManager;
    private HouseDialogs houseDialogs;
    private UILabel lv;
    private UIButton upgrade;
    public ExploreDisplay[] exploreDisplays;
    public Transform npc;
    public UIIcon npcSpeechBubble;
    private TextMeshEx npcSpeechContext;
    /// <summary>
    /// Advanced by npcTapped to pick the gossip line and reset to 0 by open, so each opening
    /// restarts the hint sequence.
    /// </summary>
    private int counter;
    public Watchtower target;
    /// <summary>
    /// Seconds left before the speech bubble hides; -1 means no countdown is running.
    /// </summary>
    float timer = -1f;
    public int activatedItemType;
    /// <summary>
    /// Id of the first explore display whose status is 1, recomputed every visible frame; 0 when
    /// none match.
    /// </summary>
    public int firstItem ;
    public override void initialize()
    {
        dbManager = DatabaseManager.getRuntime();
        slgHouseManager = GameObject.Find("Managers").GetComponent<SLGHouseManager>();
        houseDialogs = transform.parent.GetComponent<HouseDialogs>();
        lv = transform.Find("Level").GetComponent<UILabel>();
        upgrade = transform.Find("Upgrade").GetComponent<UIButton>();
        for (int i = 0; i < exploreDisplays.Length; i++)
        {
            exploreDisplays[i].initialize();
        }
        npc = transform.Find("Maya");
        GameObject.Find("Database").GetComponent<NPCatlasManager>().applyCutoffSkin("Maya", npc.GetComponent<SkeletonAnimation>());
        npcSpeechBubble = transform.Find("CharacterSpeechBubble").GetComponent<UIIcon>();
        npcSpeechContext = npcSpeechBubble.transform.Find("Text").GetComponent<TextMeshEx>();
        //localize stuff
        transform.Find("Title").GetComponent<TextMeshEx>().setText(dbManager.localeString("dialogs", "watchTower", "title"));
        transform.Find("Name").GetComponent<TextMeshEx>().setText(dbManager.localeString("dialogs", "watchTower", "name"));
        upgrade.transform.Find("Label").GetComponent<TextMeshEx>().setText(dbManager.localeString("dialogs", "levelup"));
        transform.Find("Backpack/Label").GetComponent<TextMeshEx>().setText(dbManager.localeString("dialogs", "mainMenu", "backPack"));
        transform.Find("Illustration/Label").GetComponent<TextMeshEx>().setText(dbManager.localeString("dialogs", "illustration"));
        //event delegates
        UIEventListener listener = upgrade.GetComponent<UIEventListener>();
        // Both tap and press-end are bound, so either gesture on a button triggers the same turnOn
        // handler.
        listener.OnTapDelegateList += houseDialogs.upgrade.turnOn;
        listener.OnPressEndDelegateList += houseDialogs.upgrade.turnOn;
        listener = npc.GetComponent<UIEventListener>();
        listener.OnTapDelegateList += npcTapped;
        listener.OnPressEndDelegateList += npcTapped;
        listener = transform.Find("ButtonCancel").GetComponent<UIEventListener>();
        listener.OnTapDelegateList += houseDialogs.exit.turnOn;
        listener.OnPressEndDelegateList += houseDialogs.exit.turnOn;
        listener = transform.Find("ButtonBack").GetComponent<UIEventListener>();
        listener.OnTapDelegateList += houseDialogs.back.turnOn;
        listener.OnPressEndDelegateList += houseDialogs.back.turnOn;
        listener = transform.Find("Backpack").GetComponent<UIEventListener>();
        listener.OnTapDelegateList += houseDialogs.backpack.turnOn;
        listener.OnPressEndDelegateList += houseDialogs.backpack.turnOn;
        listener = transform.Find("Illustration").GetComponent<UIEventListener>();
        listener.OnTapDelegateList += houseDialogs.illustrate.turnOn;
        listener.OnPressEndDelegateList += houseDialogs.illustrate.turnOn;
        // The hide override also disables the NPC renderer and collider, so the dialog starts
        // invisible and its NPC cannot be tapped.
        hide();
    }

    void Update()
    {
        // When hidden, the timer is frozen and firstItem is not refreshed.
        if (isHiding())
        {
            return;
        }
        // The > 0 guard stops the countdown after it first reaches zero. For example, npcSpeaks
        // sets 2.5, and once frame times add up to 2.5 seconds the bubble hides.
        if (timer > 0f)
        {
            timer -= Time.deltaTime;
            if (timer <= 0f)
            {
                npcSpeechBubble.hide();
            }
        }
        firstItem = 0;
        for (int i = 0; i < exploreDisplays.Length; i++) {
            if (exploreDisplays[i].status == 1) {
                firstItem = exploreDisplays[i].id;
                break;
            }
        }
    }

    public void npcSpeaks(string text, float timer = 2.5f)
    {
        // Empty or null text only hides the bubble and leaves the timer alone. The parameter
        // shadows the field, hence this.timer below.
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

    public void open(bool animated, Watchtower watchtower)
    {
        target = watchtower;
        // Restarts the gossip sequence for this opening.
        counter = 0;
        // The illustration opens automatically only once: the first time this runs after the
        // tutorial is finished. The flag is set and member data updated so later openings skip it.
        if (!dbManager.watchtowerTutorialShow && dbManager.missionCenter.isTutorialFinished())
        {
            houseDialogs.illustrate.turnOn();
            dbManager.watchtowerTutorialShow = true;
            dbManager.updateMemberData();
        }
        // show calls updateInfo, which reads target, so target must be assigned above first.
        show();
        if (animated)
        {
            // Each animated opening adds a fresh BouncyEffect component.
            gameObject.AddComponent<BouncyEffect>().begin(0.4f, 1.5f, 1.5f, 0.05f, -0.1f);
            SFXspeaker.play(gameObject, "SE_Fuse", 0.5f);
        }
    }

    public void updateInfo()
    {
        lv.text = "LV:" + target.level;
        // At max level the label reads, for example, "LV:5(MAX)", and the upgrade button is
        // disabled with a grey label. Otherwise it is enabled with a white label.
        bool isMax = slgHouseManager.isMaxLevel(target.type, target.level);
        if (isMax)
        {
            lv.text = lv.text + "(MAX)";
            upgrade.enabled = false;
            upgrade.transform.Find("Label").GetComponent<TextMesh>().color = new Color(0.5f, 0.5f, 0.5f, 1.0f);
        }
        else
        {
            upgrade.enabled = true;
            upgrade.transform.Find("Label").GetComponent<TextMesh>().color = new Color(1f, 1f, 1f, 1.0f);
        }
    }

    public void close()
    {
        hide();
    }

    public override void show()
    {
        // The renderer and collider are enabled so the NPC is visible and tappable again.
        // updateInfo runs before base.show so the label is current when shown.
        npc.GetComponent<Renderer>().enabled = true;
        npc.GetComponent<BoxCollider2D>().enabled = true;
        updateInfo();
        base.show();
    }

    public override void hide()
    {
        npc.GetComponent<Renderer>().enabled = false;
        npc.GetComponent<BoxCollider2D>().enabled = false;
        // Hides the speech bubble along with the NPC so no line lingers after closing.
        npcSpeechBubble.hide();
        base.hide();
    }

    public void exploreBtnPressed(int id, int status)
    {
        switch (status)
        {
            // Status 0 stores the id itself. Status 1 or 2 instead searches for an in-production
            // item type.
            case 0:
                activatedItemType = id;
                houseDialogs.startExplore.turnOn();
                break;
            case 1:
                // Checks 500+id*10+1 through +3 and stops at the first in production. For id 2 it
                // checks 521, 522 and 523; if none is in production, the loop leaves 524.
                activatedItemType = 500 + id * 10 + 1;
                while (activatedItemType < 500 + id * 10 + 4) {
                    if (dbManager.tribeInfo.evoItemProductionInfos[activatedItemType].isInProduction) {
                        break;
                    }
                    activatedItemType ++;
                }
                houseDialogs.speedupExplore.turnOn();
                break;
            case 2:
                activatedItemType = 500 + id * 10 + 1;
                while (activatedItemType < 500 + id * 10 + 4) {
                    if (dbManager.tribeInfo.evoItemProductionInfos[activatedItemType].isInProduction) {
                        break;
                    }
                    activatedItemType ++;
                }
                houseDialogs.endExplore.turnOn();
                break;
            // Any other status changes nothing and opens no dialog.
            default:
                break;
        }
    }

    public void npcTapped(GameObject go)
    {
        // Random.Range with int arguments excludes the upper bound, so each tap advances the
        // counter by 1 or 2.
        counter += Random.Range(1, 3);
        string[] gossipingGroup = dbManager.getGossipingGroup("AIhint(WatchtowerDialog)", counter);
        // Only the first string of the group is spoken. A null or empty entry just hides the
        // bubble.
        npcSpeaks(gossipingGroup[0]);
    }
}
