/*
 * Lists the month's daily bonuses and plays the claim sequence for the current one. show refreshes
 * the scroll list and the reset countdown before the base show, and Update keeps the countdown
 * ticking while the dialog is visible. open(true) runs getDailyBonus, which animates the slot at
 * index dailyBonusTimes, starts receiveDailyBonus, adds the bonus to the tribe locally and then
 * advances dailyBonusTimes, so the next claim targets the following day.
 */
using UnityEngine;
using System.Collections;
 using System.Collections.Generic;

public class DailyBonusDialog : UIDialog {
    /// <summary>
    /// DBManager
    /// </summary>
    private DatabaseManager dbManager;

    /// <summary>
    /// Menu dialogs
    /// </summary>
    private MenuDialogs menuDialogs;

    /// <summary>
    /// The reset time label.
    /// </summary>
    private TextMeshEx resetTimeLabel;

    /// <summary>
    /// The dailyBonus scroll adder.
    /// </summary>
    private DailyBonusScrollAdder dailyBonusScrollAdder;

    public override void initialize () {
        dbManager = DatabaseManager.getRuntime ();
        menuDialogs = transform.parent.GetComponent<MenuDialogs> ();

        // initialize reset time info label
        resetTimeLabel = transform.Find ("ResetTime").GetComponent<TextMeshEx> ();

        // initialize dailyBonus scroll adder
        dailyBonusScrollAdder = transform.Find ("ScrollField").GetComponent<DailyBonusScrollAdder> ();
        dailyBonusScrollAdder.initializingAdder ();

        // DatabaseManager.now is treated as milliseconds since 1970; multiplying by 10000 turns it
        // into 100-nanosecond TimeSpan ticks, and the resulting month selects the localized month
        // name for the title.
        System.DateTime dt = DatabaseManager.Jan1st1970 + new System.TimeSpan(DatabaseManager.now * 10000L);
        transform.Find("Title").GetComponent<TextMeshEx>().setText(string.Format(dbManager.localeString("dialogs","dailyBonus","title"), dbManager.localeString("timeFormat","month",dt.Month.ToString())));

        // initialize cancel button 
        UIEventListener eventListener1 = transform.Find ("ButtonCancel").GetComponent<UIEventListener>(); 
        eventListener1.OnTapDelegateList += menuDialogs.exit.turnOn;
        eventListener1.OnPressEndDelegateList += menuDialogs.exit.turnOn;

        hide ();
    }

    private void Update () {
        // dbManager stays null until initialize runs, so this guard keeps Update from using it
        // before then.
        if (dbManager == null || isHiding ()) {
            return;
        }

        updateResetTime ();
    }

    /// <summary>
    /// Updates the info.
    /// </summary>
    public void updateInfo () {
        dailyBonusScrollAdder.updateInfo ();
        updateResetTime ();
    }

    /// <summary>
    /// Open 
    /// </summary>
    public void open (bool getBonus) {
        show ();

        if (!getBonus) {
            gameObject.AddComponent<BouncyEffect>().begin(0.4f,1.5f,1.5f,0.05f,-0.1f);
            SFXspeaker.play(gameObject, "SE_Fuse", 0.5f);
        }
        else {
            StartCoroutine(getDailyBonus());
        }
    }

    /// <summary>
    /// does get dailyBonus animaion
    /// </summary>
    /// <returns>get dailyBonus anim.</returns>
    IEnumerator getDailyBonus() {
        yield return new WaitForSeconds(0.4f);

        // dailyBonusTimes counts the bonuses already received, so it is also the zero-based index
        // of the bonus being claimed: after 3 claims it selects the fourth slot, labelled Day04.
        yield return StartCoroutine(dailyBonusScrollAdder.items[dbManager.tribeInfo.dailyBonusTimes].GetComponent<DailyBonusDisplay>().getDailyBonus());

        gameObject.AddComponent<ShakeEffect> ().begin (0.16f, null, 0.029f, 0.023f, 0.03f, 0.11f);

        DailyBonusStaticInfo dailyBonus = dbManager.dailyBonusList [dbManager.tribeInfo.dailyBonusTimes];
        // Started without being awaited, so the local tribe data below changes without waiting for
        // receiveDailyBonus to finish.
        StartCoroutine (DBCreceiveDailyBonusExt.receiveDailyBonus (dbManager));

        dailyBonus.bonus.addToTribe(dbManager.tribeInfo);

        dbManager.tribeInfo.dailyBonusLastDate = DatabaseManager.now;
        // This increment has to come after the list lookups above, because they use the old count
        // as their index.
        dbManager.tribeInfo.dailyBonusTimes ++;
    }

    public override void show()
    {
        updateInfo();
        base.show();
    }

    /// <summary>
    /// Close
    /// </summary>
    public void close () {
        hide ();
    }

    /// <summary>
    /// Updates the reset time.
    /// </summary>
    void updateResetTime() {
        // Runs every frame from Update while the dialog is shown, so the countdown stays current.
        resetTimeLabel.setText(dbManager.localeString("dialogs","dailyBonus","resetTime") + " " + UILabel.getTimeLeftString(dbManager.dailyResetTime - DatabaseManager.now));
    }
}
