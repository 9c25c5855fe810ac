/*
 * Shows one exploration slot of the watchtower dialog. Every visible frame, updateInfo derives a
 * status from the watchtower level and the tribe's production records for this slot's block of
 * item ids. It then shows or hides the explore, search, collect and hint widgets to match. All
 * four tappable parts feed btnPressed, which passes the id and latest status to the dialog. The
 * two search transforms appear and disappear by moving their local z rather than by being toggled.
 */
using UnityEngine;


public class ExploreDisplay : UIIcon {

    private DatabaseManager dbManager;
    private WatchtowerDialog watchtowerDialog;

    private UIIcon timeHint;
    private TextMeshEx timeLabel;
    private HealthBar timeBar;
    private UIButton exploreBtn;
    private Transform mayaSearch;
    private Transform gadaSearch;
    private UIButton collectBtn;
    private UIIcon unlockHint;
    private TextMeshEx unlockText;
    private UIIcon speedupHint;
    private TextMeshEx speedupText;
    public UIIcon mapBlock;

    /// <summary>
    /// Set on each updateInfo and read by btnPressed, so a press reports the status from the last
    /// refresh.
    /// </summary>
    public int status;// 0 -> ready for explore, 1 -> searching, 2 -> done, 3 -> locked

    public ExploreDisplay() { }

    public void initialize() {
        dbManager = DatabaseManager.getRuntime();
        // Expects a WatchtowerDialog on the direct parent; its target level and firstItem are read
        // on every refresh.
        watchtowerDialog = transform.parent.GetComponent<WatchtowerDialog>();

        //*UIs
        timeHint = transform.Find("TimeHint").GetComponent<UIIcon>();
        timeLabel = transform.Find("TimeHint/TimeLabel").GetComponent<TextMeshEx>();
        timeBar = transform.Find("TimeHint/progress_bar").GetComponent<HealthBar>();
        timeBar.initialize(1f);
        exploreBtn = transform.Find("ExploreButton").GetComponent<UIButton>();
        mayaSearch = transform.Find("MayaSearch");
        gadaSearch = transform.Find("GadaSearch");
        collectBtn = transform.Find("Collect").GetComponent<UIButton>();
        unlockHint = transform.Find("UnlockHint").GetComponent<UIIcon>();
        unlockText = transform.Find("UnlockHint/Text").GetComponent<TextMeshEx>();
        speedupHint = transform.Find("SpeedupHint").GetComponent<UIIcon>();
        speedupText = transform.Find("SpeedupHint/Text").GetComponent<TextMeshEx>();

        //*Listeners
        UIEventListener evtLs = exploreBtn.GetComponent<UIEventListener>();
        evtLs.OnTapDelegateList += btnPressed;
        evtLs.OnPressEndDelegateList += btnPressed;
        evtLs = mayaSearch.GetComponent<UIEventListener>();
        evtLs.OnTapDelegateList += btnPressed;
        evtLs.OnPressEndDelegateList += btnPressed;
        evtLs = gadaSearch.GetComponent<UIEventListener>();
        evtLs.OnTapDelegateList += btnPressed;
        evtLs.OnPressEndDelegateList += btnPressed;
        evtLs = collectBtn.GetComponent<UIEventListener>();
        evtLs.OnTapDelegateList += btnPressed;
        evtLs.OnPressEndDelegateList += btnPressed;
    }

    void Update() {
        if (isHiding()) {
            return;
        }
        updateInfo();
    }

    private void updateInfo() {
        status = 0;
        long endMakingTime = -1;
        EvoItemStaticInfoObject data = null;
        // A slot is locked once its id reaches the watchtower level: at level 2, ids 0 and 1 are
        // open and id 2 is locked.
        if (id >= watchtowerDialog.target.level) {
            status = 3;
        } else {
            // Each slot checks three consecutive item ids: id 2 gives base 520 and checks 521, 522
            // and 523.
            int baseItemID = 500 + id * 10;
            for (int i = baseItemID + 1; i < baseItemID + 4; i++) {
                if (dbManager.tribeInfo.evoItemProductionInfos.ContainsKey(i)) {
                    EvoItemProductionInfo info = dbManager.tribeInfo.evoItemProductionInfos[i];
                    data = dbManager.evoItemSettings[i];
                    // The first record still in production decides the status; records not in
                    // production leave status at 0.
                    if (info.isInProduction) {
                        endMakingTime = info.startProductionTime + data.productTime;
                        // Done only when the end time is strictly before now; times are
                        // milliseconds.
                        if (endMakingTime < DatabaseManager.now) {
                            status = 2;
                        } else {
                            status = 1;
                        }
                        break;
                    }
                }
            }
        }
        switch (status) {
            case 0:
                timeHint.hide();
                timeBar.hide();
                exploreBtn.enabled = true;
                exploreBtn.show();
                hideTransform(mayaSearch);
                hideTransform(gadaSearch);
                collectBtn.hide();
                unlockHint.hide();
                speedupHint.hide();
                mapBlock.show();
                break;
            case 1:
                // data belongs to the record that set status 1, since the loop breaks right after
                // setting it.
                System.TimeSpan formatedTime = new System.TimeSpan((endMakingTime - DatabaseManager.now) * System.TimeSpan.TicksPerMillisecond);
                timeLabel.setText(formatedTime.Hours.ToString("0") + ":" + formatedTime.Minutes.ToString("00") + ":" + formatedTime.Seconds.ToString("00"));
                timeHint.show();
                // Bar fills as 1 - remaining/productTime: 1800000 ms left of 7200000 gives 0.75.
                timeBar.setHPimmed(1f - (float)formatedTime.TotalMilliseconds / data.productTime);
                timeBar.show();
                exploreBtn.hide();
                // Which search transform shows depends on whether this slot is the dialog's
                // firstItem.
                if (watchtowerDialog.firstItem != id) {
                    hideTransform(mayaSearch);
                    showTransform(gadaSearch);
                } else {
                    showTransform(mayaSearch);
                    hideTransform(gadaSearch);
                }
                collectBtn.hide();
                unlockHint.hide();
                // Speed-up hint shows the remaining hours rounded up, in the soul gem currency
                // colour.
                speedupText.setText(string.Format("{0}", Mathf.CeilToInt((float)formatedTime.TotalHours)));
                speedupText.color = dbManager.getCurrencyColor(DatabaseManager.ItemType.soulGem, Color.white);
                speedupHint.show();
                mapBlock.show();
                break;
            case 2:
                timeHint.hide();
                timeBar.hide();
                exploreBtn.hide();
                hideTransform(mayaSearch);
                hideTransform(gadaSearch);
                collectBtn.show();
                unlockHint.hide();
                speedupHint.hide();
                mapBlock.show();
                break;
            case 3:
                timeHint.hide();
                timeBar.hide();
                exploreBtn.enabled = false;
                exploreBtn.show();
                hideTransform(mayaSearch);
                hideTransform(gadaSearch);
                collectBtn.hide();
                // Unlock text shows id + 1, the lowest level at which the check above stops
                // locking this slot.
                unlockText.setText(string.Format(dbManager.localeString("dialogs", "watchTower", "unlockHint"), (id + 1).ToString()));
                unlockHint.show();
                speedupHint.hide();
                mapBlock.hide();
                break;
        }
    }

    public void btnPressed(GameObject go) {
        watchtowerDialog.exploreBtnPressed(id, status);
    }

    /// <summary>
    /// Hides every widget that updateInfo can show, including the public mapBlock.
    /// </summary>
    public override void hide() {
        timeHint.hide();
        timeBar.hide();
        exploreBtn.hide();
        hideTransform(mayaSearch);
        hideTransform(gadaSearch);
        collectBtn.hide();
        unlockHint.hide();
        speedupHint.hide();
        mapBlock.hide();
        base.hide();
    }

    /// <summary>
    /// Pushes the transform to local z 50 instead of deactivating it; showTransform puts it back at
    /// z 0, keeping x and y.
    /// </summary>
    void hideTransform(Transform target) {
        Vector3 localPos = target.localPosition;
        localPos.z = 50f;
        target.localPosition = localPos;
    }

    void showTransform(Transform target) {
        Vector3 localPos = target.localPosition;
        localPos.z = 0f;
        target.localPosition = localPos;
    }
}
