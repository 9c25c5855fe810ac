/*
 * Shows one production slot in a workshop page. On initialize it caches its child widgets and the
 * owning page three parents up. Then, every visible frame, updateInfo derives a status from the
 * house level and the tribe's production record for this id, and restyles the widgets to match.
 * The status is kept in a field so that btnPressed can hand the id and the last computed status to
 * the page. hide and setCutoff initialize lazily, so the page can hide or clip a slot before
 * anything else has touched it.
 */
using UnityEngine;


public class EvoItemDisplay : UIIcon {

    private DatabaseManager dbManager;
    private EvoItemProductPage evoItemProductPage;

    private UIIcon selectBoardMask;
    private TextMeshEx nameLabel;
    private ItemDisplay itemDisplay;
    private UIIcon timeInfo;
    private UIIcon timeInfoComplete;
    private TextMeshEx timeInfoLabel;
    private UILabel timeLabel;
    private HealthBar progressBar;
    private UILabel hintLabel;
    private UIButton confirmBtn;
    private UIIcon resourceType;
    private UILabel costLabel;

    public Sprite coinSprite;
    public Sprite soulgemSprite;
    public Color nameColorA;
    public Color nameColorB;

    /// <summary>
    /// Recomputed on each updateInfo; btnPressed passes whatever value the latest refresh left
    /// here.
    /// </summary>
    private int status;// 0 -> ready for product, 1 -> making, 2 -> done, 3 -> not open yet
    private DatabaseManager.ItemType itemType;
    private EvoItemStaticInfoObject evoItemData;

    public EvoItemDisplay() { }

    public void initialize() {
        dbManager = DatabaseManager.getRuntime();
        // Expects the EvoItemProductPage three levels up; its house level decides whether this
        // slot is locked.
        evoItemProductPage = transform.parent.parent.parent.GetComponent<EvoItemProductPage>();
        // Static settings for this slot's id; the id inherited from UIIcon also serves as the item
        // type, cast below for the locale key.
        evoItemData = dbManager.evoItemSettings[id];

        itemType = (DatabaseManager.ItemType)id;

        //*UIs
        selectBoardMask = transform.Find("SelectBoardMask").GetComponent<UIIcon>();
        nameLabel = transform.Find("NameLabel").GetComponent<TextMeshEx>();
        itemDisplay = transform.Find("ItemDisplay").GetComponent<ItemDisplay>();
        itemDisplay.initialize(true);
        // The item icon shows the amount made per production run.
        itemDisplay.setItem(new ItemInfoObject(id, evoItemData.amountPerProduction));
        timeInfo = transform.Find("TimeInfo").GetComponent<UIIcon>();
        timeInfoComplete = transform.Find("TimeInfoComplete").GetComponent<UIIcon>();
        timeInfoLabel = transform.Find("TimeInfo/Label").GetComponent<TextMeshEx>();
        timeLabel = transform.Find("TimeInfo/Time").GetComponent<UILabel>();
        progressBar = transform.Find("Progressbar").GetComponent<HealthBar>();
        progressBar.initialize(0f);
        hintLabel = transform.Find("HintLabel").GetComponent<UILabel>();
        confirmBtn = transform.Find("Button").GetComponent<UIButton>();
        resourceType = transform.Find("Button/ResourceIcon").GetComponent<UIIcon>();
        costLabel = transform.Find("Button/CostLabel").GetComponent<UILabel>();

        //*Text
        nameLabel.setText(dbManager.localeString("items", itemType.ToString(), "name"));
        //*Listeners
        UIEventListener evtLs = confirmBtn.GetComponent<UIEventListener>();
        // The same handler is subscribed to both tap and press-end events.
        evtLs.OnTapDelegateList += btnPressed;
        evtLs.OnPressEndDelegateList += btnPressed;

        // dbManager is assigned at the top of this method, so this hide call does not run
        // initialize a second time.
        hide();
    }

    /// <summary>
    /// Refreshes every frame while visible so the countdown and progress bar stay current.
    /// </summary>
    void Update() {
        if (isHiding()) {
            return;
        }
        updateInfo();
    }

    public void updateInfo() {
        //*update info
        status = 0;
        long endMakingTime = -1;
        // A slot is locked while id minus 10 exceeds the house level: id 13 with a level 2 house
        // gives 3 > 2, so status 3; at level 3 it opens.
        if (id - 10 > evoItemProductPage.house.level) {
            status = 3;
        } else if (dbManager.tribeInfo.evoItemProductionInfos.ContainsKey(id)) {
            EvoItemProductionInfo info = dbManager.tribeInfo.evoItemProductionInfos[id];
            if (info.isInProduction) {
                // Times are in milliseconds, end = start + productTime; only an end strictly
                // before now counts as done, so at equality the slot still shows making with
                // nothing left.
                endMakingTime = info.startProductionTime + evoItemData.productTime;
                if (endMakingTime < DatabaseManager.now) {
                    status = 2;
                } else {
                    status = 1;
                }
            }
        }
        //*update UIs
        switch (status) {
            case 0:
                selectBoardMask.hide();
                nameLabel.color = nameColorA;
                timeInfoLabel.setText(dbManager.localeString("dialogs", "evoWorkshop", "needTime"));
                // Ready state shows the full production time and an empty bar; cost colour and
                // icon follow the resource type, coin or else soul gem.
                timeLabel.text = UILabel.getTimeCostString(dbManager.evoItemSettings[id].productTime, "HM");
                progressBar.setHPimmed(0);
                progressBar.show();
                hintLabel.hide();
                confirmBtn.enabled = true;
                costLabel.text = evoItemData.cost.ToString();
                costLabel.color = evoItemData.resourceType == (int)DatabaseManager.ItemType.coin ? new Color(1f, 0.78f, 0f, 1f) : new Color(0.7f, 0.39f, 1f, 1f);
                (resourceType.renderer as SpriteRenderer).sprite = evoItemData.resourceType == (int)DatabaseManager.ItemType.coin ? coinSprite : soulgemSprite;
                (resourceType.renderer as SpriteRenderer).color = new Color(1f, 1f, 1f, 1f);
                UILabel.centerWithIcon(resourceType, costLabel, confirmBtn.transform.position + Vector3.back * .1f, .08f);
                timeInfo.show();
                timeInfoComplete.hide();
                break;
            case 1:
                selectBoardMask.hide();
                nameLabel.color = nameColorA;
                EvoItemProductionInfo info = dbManager.tribeInfo.evoItemProductionInfos[id];
                timeInfoLabel.setText(dbManager.localeString("dialogs", "evoWorkshop", "leftTime"));
                // Remaining time as ticks, from getProductionTime.
                System.TimeSpan formatedTime = new System.TimeSpan(getProductionTime(info, dbManager));
                // Hours come from TotalHours, so a wait longer than a day prints as 26:05:00
                // rather than wrapping.
                timeLabel.text = string.Format("{0:0}:{1:00}:{2:00}", Mathf.FloorToInt((float)formatedTime.TotalHours), formatedTime.Minutes, formatedTime.Seconds);
                // Bar fills as time passes: 1 - remaining/productTime, e.g. 900000 ms left of
                // 3600000 gives 0.75.
                progressBar.setHPimmed(1f - (float)formatedTime.TotalMilliseconds / evoItemData.productTime);
                progressBar.show();
                hintLabel.hide();
                // Finishing early costs the remaining hours rounded up and is priced in soul gems,
                // e.g. 1h30m left costs 2.
                int consumeSoulGems = Mathf.CeilToInt((float)formatedTime.TotalHours);
                confirmBtn.enabled = true;
                costLabel.text = consumeSoulGems.ToString();
                costLabel.color = new Color(0.7f, 0.39f, 1f, 1f);
                (resourceType.renderer as SpriteRenderer).sprite = soulgemSprite;
                (resourceType.renderer as SpriteRenderer).color = new Color(1f, 1f, 1f, 1f);
                UILabel.centerWithIcon(resourceType, costLabel, confirmBtn.transform.position + Vector3.back * .1f, .08f);
                timeInfo.show();
                timeInfoComplete.hide();
                break;
            case 2:
                selectBoardMask.hide();
                nameLabel.color = nameColorA;
                timeInfoComplete.transform.Find("Label").GetComponent<TextMeshEx>().setText(dbManager.localeString("dialogs", "evoWorkshop", "done"));
                progressBar.setHPimmed(1f);
                progressBar.show();
                hintLabel.hide();
                confirmBtn.enabled = true;
                // Done state relabels the button, drops the resource icon and places the label by
                // local position instead of centerWithIcon.
                costLabel.text = "COLLECT";
                costLabel.color = new Color(1f, 1f, 1f, 1f);
                costLabel.transform.localPosition = new Vector3(0, 0, -.1f);
                (resourceType.renderer as SpriteRenderer).sprite = null;
                timeInfo.hide();
                timeInfoComplete.show();
                break;
            case 3:
                // Locked state: mask and second name colour, unlock hint with id - 10 as the
                // required level, cost drawn at 0.75 alpha and the button disabled.
                selectBoardMask.show();
                nameLabel.color = nameColorB;
                timeInfoLabel.setText(dbManager.localeString("dialogs", "evoWorkshop", "needTime"));
                timeLabel.text = UILabel.getTimeCostString(dbManager.evoItemSettings[id].productTime, "HM");
                progressBar.hide();
                hintLabel.GetComponent<TextMeshEx>().setText(string.Format(dbManager.localeString("dialogs", "evoWorkshop", "unlockDesc"), id - 10));
                hintLabel.show();
                costLabel.text = evoItemData.cost.ToString();
                (resourceType.renderer as SpriteRenderer).sprite = evoItemData.resourceType == (int)DatabaseManager.ItemType.coin ? coinSprite : soulgemSprite;
                UILabel.centerWithIcon(resourceType, costLabel, confirmBtn.transform.position + Vector3.back * .1f, .08f);
                confirmBtn.enabled = false;
                costLabel.color = evoItemData.resourceType == (int)DatabaseManager.ItemType.coin ? new Color(1f, 0.78f, 0f, .75f) : new Color(0.7f, 0.39f, 1f, .75f);
                (resourceType.renderer as SpriteRenderer).color = new Color(1f, 1f, 1f, .75f);
                timeInfo.show();
                timeInfoComplete.hide();
                break;
        }
    }

    /// <summary>
    /// Milliseconds left until this record's production ends, using the settings for the record's
    /// own id, converted to TimeSpan ticks; negative once the end has passed.
    /// </summary>
    public static long getProductionTime(EvoItemProductionInfo info, DatabaseManager dbManager) {
        EvoItemStaticInfoObject data = dbManager.evoItemSettings[info.id];
        return (info.startProductionTime + data.productTime - DatabaseManager.now) * System.TimeSpan.TicksPerMillisecond;
    }

    public override void show() {
        // Refresh first so the slot never appears for a frame with stale state.
        updateInfo();
        base.show();
    }

    public override void hide() {
        // Lazy init lets the page hide or clip slots before initialize has been called on them.
        if (dbManager == null) {
            initialize();
        }
        selectBoardMask.hide();
        timeInfo.hide();
        timeInfoComplete.hide();
        progressBar.hide();
        hintLabel.hide();
        base.hide();
    }

    public override void setCutoff(bool _cutoff, Vector4 _cutoffArea) {
        if (dbManager == null) {
            initialize();
        }
        // Clipping goes to each child widget that hide toggles, then to the slot itself.
        selectBoardMask.setCutoff(_cutoff, _cutoffArea);
        timeInfo.setCutoff(_cutoff, _cutoffArea);
        timeInfoComplete.setCutoff(_cutoff, _cutoffArea);
        progressBar.setCutoff(_cutoff, _cutoffArea);
        hintLabel.setCutoff(_cutoff, _cutoffArea);
        base.setCutoff(_cutoff, _cutoffArea);
    }

    public void btnPressed(GameObject go) {
        // The page decides what a press means from the id and the last computed status.
        evoItemProductPage.itemBtnPressed(id, status);
    }
}
