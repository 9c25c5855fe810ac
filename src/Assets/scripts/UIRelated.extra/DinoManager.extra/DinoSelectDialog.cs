/*
 * A modal dialog for picking the dino that goes into a fight. open is a coroutine: it resets the
 * carousel, whose snap reports the centered dino through setCenteredDino, shows the dialog and
 * polls every frame until a handler sets result or the countdown runs out. It then passes the code
 * to the callback and hides. A non-negative result is the chosen dino id. The negative codes are
 * -2 for back, -3 for cancel, -4 for timeout and -5 for shop. While the dialog is visible, Update
 * switches between the exp panel and the feed panel depending on whether the centered dino has at
 * least 1 HP.
 */
using UnityEngine;
using System.Collections;

public class DinoSelectDialog : UIDialog{

    private DatabaseManager dbManager;

    private Vector3 originPos;

    private DinoSelectScrollAdder dinoSelectScrollAdder;
    private DinoCombatInfoPannel combatInfo;
    private UIIcon expPanel;
    private UILabel expLabel;
    private UILabel rankLabel;

    private DinoFeedPanel dinoFeedPanel;

    private TextMeshEx timeoutLabel;
    private UIButton okButton;

    /// <summary>
    /// -1 means no answer yet, and it is the value the loop in open keeps waiting on.
    /// </summary>
    public int result = -1;

    //0 for pve, 1 for pvp, 2 for both, 4 for PVP for activity
    public int isPvP = 0;

    private DinoDynamicInfoObject curDino;
    public int rank = 0;
    public int expWin = 0;
    public int expLose = 0;

    public override void initialize () {
        dbManager = DatabaseManager.getRuntime();

        dinoSelectScrollAdder = transform.Find("ScrollField").GetComponent<DinoSelectScrollAdder>();
        // The adder is initialized before its position is read, so originPos is the resting spot
        // that show restores and hide offsets.
        dinoSelectScrollAdder.initializingAdder(this);
        originPos = dinoSelectScrollAdder.transform.localPosition;

        combatInfo = transform.Find("DinoCombatInfoPannel").GetComponent<DinoCombatInfoPannel>();
        combatInfo.initialize();

        expPanel = transform.Find("ExpPanel").GetComponent<UIIcon>();
        expLabel = expPanel.transform.Find("Exp").GetComponent<UILabel>();
        rankLabel = expPanel.transform.Find("Rank").GetComponent<UILabel>();

        dinoFeedPanel = transform.Find("FeedPanel").GetComponent<DinoFeedPanel>();
        dinoFeedPanel.initialize(null, this);

        timeoutLabel = transform.Find("Countdown").GetComponent<TextMeshEx>();
        okButton = transform.Find("OKButton").GetComponent<UIButton>();

        transform.Find ("Title").GetComponent<TextMeshEx>().setText (dbManager.localeString("dialogs", "select", "title"));
        okButton.transform.Find ("Label").GetComponent<TextMeshEx>().setText (dbManager.localeString("dialogs", "select", "attack"));
        expPanel.transform.Find ("RewardLabel").GetComponent<TextMeshEx>().setText(dbManager.localeString("dialogs","PVP","expRewards"));

        UIEventListener backEvent = transform.Find("ButtonBack").GetComponent<UIEventListener>();
        backEvent.OnTapDelegateList += back;
        backEvent.OnPressEndDelegateList += back;

        UIEventListener cancelEvent = transform.Find("ButtonCancel").GetComponent<UIEventListener>();
        cancelEvent.OnTapDelegateList += exit;
        cancelEvent.OnPressEndDelegateList += exit;

        UIEventListener okEvent = okButton.GetComponent<UIEventListener>();
        okEvent.OnTapDelegateList += ok;
        okEvent.OnPressEndDelegateList += ok;

        hide();
    }

    public IEnumerator open(bool animated, long countDownStartTime, int isPvP, System.Action<int> res) {
        // The countdown lasts 121000 ms after the start time and is measured against
        // DatabaseManager.now in milliseconds.
        long endTime = countDownStartTime + 121000L;

        this.isPvP = isPvP;

        dinoSelectScrollAdder.resetScroll();

        result = -1;

        // curDino is read after resetScroll, because its snap is what sets centeredDino and fills
        // the combat info.
        curDino = dinoSelectScrollAdder.centeredDino;

        combatInfo.setDino (curDino);

        // OK starts enabled only when the dino has at least 1 HP, and Update keeps it in sync
        // afterwards.
        okButton.enabled = Dino.getHP (curDino) >= 1f;

        show();

        if (animated) {
            gameObject.AddComponent<BouncyEffect>().begin( 0.4f, 1.5f, 1.5f, 0.05f, -0.1f);
            SFXspeaker.play (gameObject, "SE_Fuse", .5f);
        }

        while (true) {
            // A start time of 0 or less means there is no countdown, and the label is cleared.
            if(countDownStartTime > 0) {
                // The remaining milliseconds are turned into ticks. For example, 65000 ms left is
                // shown as "1:05".
                System.TimeSpan time = new System.TimeSpan((endTime - DatabaseManager.now) * System.TimeSpan.TicksPerSecond / 1000);
                if (time.TotalSeconds <= 0)	{
                    // When time runs out, the confirm dialog is awaited first, so the callback
                    // fires only after the player dismisses it.
                    yield return StartCoroutine(SystemDialog.confirmDialog (dbManager.localeString("dialogs","pvp","abortOpponent"), ""));
                    result = -4;
                    break;
                }
                string timeStr = time.TotalSeconds <= 0 ? "-:--" : time.Minutes.ToString("0") + ":" + time.Seconds.ToString("00");

                timeoutLabel.setText (timeStr + dbManager.localeString("dialogs","select","giveup"));
            }else {
                timeoutLabel.setText (string.Empty);
            }

            // A code set by a button handler is picked up on the next frame of polling.
            if(result != -1) {
                break;
            }

            yield return null;
        }

        res(result);

        hide ();
    }

    void Update() {
        if(isHiding() == false && curDino != null) {
            if (Dino.getHP(curDino) >= 1f)
            {
                okButton.enabled = true;
                dinoFeedPanel.hide();
                // The exp panel is shown only once the feed panel reports hidden, and only for the
                // PvP modes 1, 2 and 4.
                if(dinoFeedPanel.isHiding() == true) {
                    if(isPvP == 1 || isPvP == 2 || isPvP == 4) {
                        expPanel.show();
                    }
                }
            } 
            else
            {
                okButton.enabled = false;
                expPanel.hide();
                // Below 1 HP, OK is blocked and the feed panel is given the current dino.
                dinoFeedPanel.setDino(curDino);
                if(dinoFeedPanel.isHiding() == true) {
                    dinoFeedPanel.show();
                }
            }


        }
    }

    public override void show() {
        dinoSelectScrollAdder.transform.localPosition = originPos;
        base.show();
    }

    public override void hide() {
        // While hidden, the carousel is offset 50 units along z, and show puts it back at
        // originPos.
        dinoSelectScrollAdder.transform.localPosition = originPos + Vector3.forward * 50;
        expPanel.hide();
        dinoFeedPanel.hide();
        base.hide();
    }

    public void setCenteredDino(DinoDynamicInfoObject target) {
        curDino = target;
        combatInfo.setDino (curDino);

        int enemyPower = TribalInfoObject.getPower (dbManager.enemyTribeInfo, dbManager);
        int dinoPower = Dino.getPower (curDino, dbManager.dinoSettings [curDino.staticDataID], dbManager, dbManager.tribeInfo);
        // Both chances grow with enemy power minus dino power plus 500. A gap of 0 gives 500 ×
        // 0.000002 + 0.03 = 0.031 to win and 0.011 to lose. The win chance is clamped to 0.02–0.04
        // and the lose chance to 0–0.02.
        float chanceWin = (float) (((float) (enemyPower - dinoPower + 500)) * 0.000002f + 0.03f);

        if (chanceWin < 0.02f)
            chanceWin = 0.02f;
        else if (chanceWin > 0.04f)
            chanceWin = 0.04f;

        float chanceLose = (float) (((float) (enemyPower - dinoPower + 500)) * 0.000002f + 0.01f);
        if (chanceLose < 0f)
            chanceLose = 0f;
        else if (chanceLose > 0.02f)
            chanceLose = 0.02f;

        // Exp is a fraction of the exp limit for the next tribal level, plus 1. A limit of 1000 at
        // a 0.031 chance gives 1 + 31 = 32.
        int expLimit = dbManager.expLimit [dbManager.tribeInfo.tribalLevel + 1];
        expWin = 1 + Mathf.FloorToInt (expLimit * chanceWin);
        expLose = 1 + Mathf.FloorToInt (expLimit * chanceLose);

        // Rank is 3 plus one step per 1000 of the offset gap, clamped to 1..5. A gap of 0 gives 3
        // + Floor(0.5) = 3, and a gap of 600 gives 3 + Floor(1.1) = 4.
        rank = 3 + Mathf.FloorToInt((enemyPower - dinoPower + 500) * 0.001f);
        if(rank < 1) {
            rank = 1;
        }else if(rank > 5) {
            rank = 5;
        }

        if(isPvP == 4) {//Activity pvp, no rank
            rank = 0;
        }

        expLabel.text = expWin.ToString();
        rankLabel.text = rank.ToString();

    }

    public void ok(GameObject go) {
        // Runs as a coroutine so that the protection confirmation can be awaited before a result
        // is set.
        StartCoroutine (doubleConfirm ());
    }

    private IEnumerator doubleConfirm() {
        int ok = 1;

        // The extra question appears only when the protection blessing parameter equals 1, the
        // mode is PvP, and the last defence is still inside the protection window. Any answer
        // other than 1 leaves result at -1, so open keeps waiting.
        if(TribalInfoObject.getBlessingParameter(dbManager.tribeInfo, dbManager, DatabaseManager.BlessingEffect.protection, 1.0f) == 1) {
            if(isPvP == 1 || isPvP == 2 || isPvP == 4) {
                if(dbManager.tribeInfo.lastDefenceTime + dbManager.pvpProtectionDuration > DatabaseManager.now) {
                    yield return StartCoroutine(SystemDialog.yesNoDialog(dbManager.localeString("dialogs", "confirmBreakingProtection"), x=>ok=x, string.Empty, string.Empty));
                }
            }
        }

        if(ok == 1) {
            result =  curDino.id;
        }

    }

    /// <summary>
    /// These handlers only set a code, and the loop in open acts on it.
    /// </summary>
    public void back(GameObject go) {
        result = -2;
    }

    public void exit(GameObject go) {
        result = -3;
    }

    public void openShop() {
        result = -5;
    }
}
