/*
 * Shows how many dinos the tribe owns against its limit, and lets the player lock, release or buy
 * space for the first selected dino in the list dialog. initialize must run before anything else:
 * it caches the database runtime and the owning dialog, finds the child buttons and labels, and
 * registers every button handler for both tap and press-end events. show refreshes the panel
 * through updateInfo before it becomes visible. The lock handler flips the flag locally, sends it
 * with a coroutine, then asks the dialog to refresh. Release and buy only open sub-dialogs that
 * the list dialog holds.
 */
using UnityEngine;

public class DinoListOptPanel : UIIcon{
    private DatabaseManager dbManager;

    private DinoListDialog dinoListDialog;

    private UIButton lockBtn;
    private TextMeshEx lockLabel;

    private UIButton leaveBtn;

    private TextMeshEx dinoAmountLable;

    private UIButton buyDinoSpaceBtn;

    public void initialize(DinoListDialog dinoListDialog) {
        dbManager = DatabaseManager.getRuntime();

        this.dinoListDialog = dinoListDialog;

        lockBtn = transform.Find ("LockBtn").GetComponent<UIButton>();
        lockLabel = lockBtn.transform.Find ("Label").GetComponent<TextMeshEx>();

        leaveBtn = transform.Find ("LeaveBtn").GetComponent<UIButton>();

        dinoAmountLable = transform.Find ("DinoAmount").GetComponent<TextMeshEx>();

        buyDinoSpaceBtn = transform.Find ("BuyDinoPackage").GetComponent<UIButton>();

        leaveBtn.transform.Find ("Label").GetComponent<TextMeshEx>().setText(dbManager.localeString("dialogs", "dinoInfo", "release"));

        UIEventListener lockEvent = lockBtn.GetComponent<UIEventListener>();
        lockEvent.OnTapDelegateList += onLockBtn;
        lockEvent.OnPressEndDelegateList += onLockBtn;

        UIEventListener levelEvent = leaveBtn.GetComponent<UIEventListener>();
        levelEvent.OnTapDelegateList += onLeaveBtn;
        levelEvent.OnPressEndDelegateList += onLeaveBtn;

        UIEventListener buyDinoSpaceEvent = buyDinoSpaceBtn.GetComponent<UIEventListener>();
        buyDinoSpaceEvent.OnTapDelegateList += onBuyDinoSpaceBtn;
        buyDinoSpaceEvent.OnPressEndDelegateList += onBuyDinoSpaceBtn;

        // The panel starts hidden, so the button states and the count are first filled in by
        // updateInfo when show is called.
        hide();
    }

    public void updateInfo() {
        // A count above the limit is wrapped in a color tag, so 31 dinos with a limit of 30 shows
        // a colored "31" followed by "/30".
        if(dbManager.tribeInfo.dinos.Count > dbManager.tribeInfo.dinoLimit) {
            dinoAmountLable.setText("<color=#bb0016ff>" + dbManager.tribeInfo.dinos.Count.ToString("0") + "</color>/" + dbManager.tribeInfo.dinoLimit.ToString());
        }else {
            dinoAmountLable.setText(dbManager.tribeInfo.dinos.Count.ToString("0") + "/" + dbManager.tribeInfo.dinoLimit.ToString());
        }

        // Only the first selected id is used. Its lock state picks the lock button text, and a
        // locked dino cannot be released, so the release button is disabled for it.
        if(dinoListDialog.selectedDino.Count > 0) {
            DinoDynamicInfoObject dino = dbManager.tribeInfo.dinos.Find(x => x.id == dinoListDialog.selectedDino[0]);
            lockLabel.setText(dbManager.localeString("dialogs",dino.isLocked ? "unlockDino" : "lockDino"));
            enableLabeledButton(lockBtn);

            if(dino.isLocked) {
                disableLabeledButton(leaveBtn);
            }else {
                enableLabeledButton(leaveBtn);
            }
        }else {
            // With nothing selected, both buttons are greyed out, and the lock handler is not
            // reached through an enabled button.
            disableLabeledButton(lockBtn);
            disableLabeledButton(leaveBtn);
        }
    }

    private void disableLabeledButton(UIButton btn) {
        btn.enabled = false;
        // Along with the button component being turned off, the label is tinted half grey as the
        // visual cue.
        btn.transform.Find ("Label").GetComponent<TextMesh>().color = new Color(0.5f,0.5f,0.5f);
    }

    private void enableLabeledButton(UIButton btn) {
        // A hidden button is left untouched, so enabling it does not turn on a button that is not
        // shown.
        if(btn.isHiding() == false) {
            btn.enabled = true;
            btn.transform.Find ("Label").GetComponent<TextMesh>().color = new Color(1f,1f,1f);
        }
    }

    public override void show() {
        updateInfo();
        base.show();
    }

    public void onLockBtn(GameObject go) {
        DinoDynamicInfoObject dino = dbManager.tribeInfo.dinos.Find(x => x.id == dinoListDialog.selectedDino[0]);
        // The flag is flipped locally before the request coroutine starts, so the dialog refresh
        // right after it already shows the new state.
        dino.isLocked = !dino.isLocked;
        StartCoroutine (DBClockExt.lockDino(dbManager,dino.id, dino.isLocked));
        dinoListDialog.updateInfo();
    }

    public void onLeaveBtn(GameObject go) {
        dinoListDialog.dinoDialogs.sellDino.turnOn();
    }

    public void onBuyDinoSpaceBtn(GameObject go) {
        dinoListDialog.dinoDialogs.buyDinoPackage.turnOn();
    }

}
