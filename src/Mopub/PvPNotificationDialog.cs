/*
 * Shows the PvP defence reports waiting in the mailbox as a list of losses, with the total coins
 * and summon points lost. initialize caches references and wires the OK button to the parent's
 * exit trigger. open first calls getData to turn each report's message into a log entry and sum
 * the losses. It then either fills the labels at once or runs openingAnim, which counts the totals
 * up while animating is true. startRevenge stores the chosen log and raises the parent's revenge
 * trigger, but only when no animation is running.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public class PvPNotificationDialog : UIDialog
{
	private DatabaseManager dbManager;
	private Mailbox mailbox;
	private PvPDialogs pvpDialogs;
	private PvPNotificationScrollAdder pvpNotificationScrollAdder;
	private UILabel loseCoinAmount;
	private UILabel loseSpAmount;
	private UIButton okBtn;
	public bool animating;
	public List<PvPlogSummaryInfoObject> data = new List<PvPlogSummaryInfoObject>();
	public int loseCoin;
	public int loseSP;
	public PvPlogSummaryInfoObject activatedLog;

	public override void initialize()
	{
		// Returns early once dbManager is set, so a repeated call doesn't add the exit handlers to
		// the OK button a second time.
		if (dbManager != null) return;
		
		dbManager = DatabaseManager.getRuntime();
		mailbox = dbManager.mailbox;
		pvpDialogs = transform.parent.GetComponent<PvPDialogs>();
		pvpNotificationScrollAdder = transform.Find("ScrollField").GetComponent<PvPNotificationScrollAdder>();
		pvpNotificationScrollAdder.initializingAdder();
		loseCoinAmount = transform.Find("Coin").GetComponent<UILabel>();
		loseSpAmount = transform.Find("SummonPoint").GetComponent<UILabel>();
		okBtn = transform.Find("OKButton").GetComponent<UIButton>();

		transform.Find("Title").GetComponent<TextMeshEx>().setText(dbManager.localeString("dialogs", "pvp", "notification", "title"));
		transform.Find("Lose").GetComponent<TextMeshEx>().setText(dbManager.localeString("dialogs", "pvp", "notification", "lose"));
		transform.Find("OKButton/Label").GetComponent<TextMeshEx>().setText(dbManager.localeString("dialogs", "confirm"));

		var list = okBtn.GetComponent<UIEventListener>();
		list.OnTapDelegateList += pvpDialogs.exit.turnOn;
		list.OnPressEndDelegateList += pvpDialogs.exit.turnOn;
		
		hide();
	}

	public void open(bool animated)
	{
		getData();
		if (animated)
		{
			animating = true;
			StartCoroutine(openingAnim());
		}
		else
		{
			animating = false;
			updateInfo();
			show();
			okBtn.show();
		}
	}

	IEnumerator openingAnim()
	{
		// The list and both labels are cleared before showing, so the count-up starts from zero
		// rather than from the previous totals.
		pvpNotificationScrollAdder.clearAllElement();
		loseCoinAmount.text = "0";
		loseSpAmount.text = "0";
		show();
		SFXspeaker.play(gameObject, "SE_Fuse", 0.5f);
		gameObject.AddComponent<BouncyEffect>().begin(0.4f, 1.5f, 1.5f, 0.05f, -0.1f);
		
		yield return new WaitForSeconds(0.4f);
		
		StartCoroutine(pvpNotificationScrollAdder.updateAnim());
		
		// The count-up lasts 0.9 seconds per log, capped at four logs: 2 logs give 1.8 s and 7
		// logs give 3.6 s. For example, 900 coins over 1.8 s climb at 500 per second. With no logs
		// t is 0, the loop never runs and the exact totals are written directly.
		int dataCnt = data.Count <= 3 ? data.Count : 4;
		float t = 0.9f * dataCnt;
		float sp = 0, spRate = loseSP / t, coin = 0, coinRate = loseCoin / t;
		while (t > 0)
		{
			loseCoinAmount.text = Mathf.FloorToInt(coin).ToString();
			loseSpAmount.text = Mathf.FloorToInt(sp).ToString();
			sp += spRate * Time.deltaTime;
			coin += coinRate * Time.deltaTime;
			t -= Time.deltaTime;
			
			yield return null;
		}
		
		// Writes the exact totals, because the floored, frame-stepped values can stop a little
		// short of them.
		loseCoinAmount.text = loseCoin.ToString();
		loseSpAmount.text = loseSP.ToString();

		okBtn.show();
		animating = false;
	}

	public void close()
	{
		hide();
	}

	public override void hide()
	{
		okBtn.hide();
		base.hide();
	}

	public void getData()
	{
		int[] logIDs = new int[mailbox.defenceReports.Count];
		for (int i = 0; i < logIDs.Length; i++)
		{
			// Each defence report's message is parsed as an integer log ID; a non-numeric message
			// makes Convert.ToInt32 throw.
			logIDs[i] = System.Convert.ToInt32(mailbox.defenceReports[i].message);
		}

		data.Clear();
		for (int i = 0; i < logIDs.Length; i++)
		{
			// IDs with no matching entry in pvpLogs are skipped, so data can hold fewer entries
			// than there are reports.
			var logInfo = dbManager.pvpLogs.Find(x => x.pvpID == logIDs[i]);
			if (logInfo != null)
			{
				data.Add(logInfo);
			}
		}
		
		loseCoin = 0;
		loseSP = 0;
		
		foreach (var pvpLog in data)
		{
			loseCoin += pvpLog.defLoseCoin;
			loseSP += pvpLog.defLoseSP;
		}
	}

	public void updateInfo()
	{
		pvpNotificationScrollAdder.updateInfo();
		int coin = 0;
		int sp = 0;
		foreach (var item in data)
		{
			coin += item.defLoseCoin;
			sp += item.defLoseSP;
		}

		loseCoinAmount.text = coin.ToString();
		loseSpAmount.text = sp.ToString();
	}

	public void startRevenge(PvPlogSummaryInfoObject activatedLog)
	{
		// Ignored during the opening animation, which matches the notification flow only accepting
		// exit once animating is false.
		if (!animating)
		{
			this.activatedLog = activatedLog;
			pvpDialogs.revenge.turnOn();
		}
	}
}
