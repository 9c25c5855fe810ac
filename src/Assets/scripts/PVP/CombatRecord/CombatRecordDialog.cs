/*
 * Shows past PvP battle records as a dialog under a PvPDialogs parent, and refills its rows
 * through a CombatRecordScrollAdder each time it is shown. Row buttons call startRevenge or
 * startReplay, which record the chosen log and then trigger the matching PvPDialogs switch. The
 * cancel and back buttons trigger its exit and back switches.
 */
using UnityEngine;


public class CombatRecordDialog : UIDialog
{
	DatabaseManager dbManager;
	PvPDialogs pvpDialogs;

	CombatRecordScrollAdder combatRecordScrollAdder;
	
	public PvPlogSummaryInfoObject activatedLog;

	/// <summary>
	/// Must run before show, because it fetches the adder and the parent's PvPDialogs that the
	/// later calls use; the dialog starts hidden.
	/// </summary>
	public override void initialize()
	{
		dbManager = DatabaseManager.getRuntime();
		pvpDialogs = transform.parent.GetComponent<PvPDialogs>();

		combatRecordScrollAdder = transform.Find("ScrollField").GetComponent<CombatRecordScrollAdder>();
		combatRecordScrollAdder.initializingAdder(this);
		


		transform.Find("Title").GetComponent<TextMeshEx>().setText(dbManager.localeString("dialogs", "combatRecord", "title"));

		UIEventListener listener;
		listener = transform.Find("ButtonCancel").GetComponent<UIEventListener>();
		// Both tap and press-end are hooked, so either gesture fires the switch.
		listener.OnTapDelegateList += pvpDialogs.exit.turnOn;
		listener.OnPressEndDelegateList += pvpDialogs.exit.turnOn;
		
		listener = transform.Find("ButtonBack").GetComponent<UIEventListener>();
		listener.OnTapDelegateList += pvpDialogs.back.turnOn;
		listener.OnPressEndDelegateList += pvpDialogs.back.turnOn;

		hide();
	}

	void updateInfo()
	{
		combatRecordScrollAdder.updateInfo();
	}

	public void open(bool animated)
	{
		show();

		if (animated)
		{
			gameObject.AddComponent<BouncyEffect>().begin(0.4f, 1.5f, 1.5f, 0.05f, -0.1f);
			SFXspeaker.play(gameObject, "SE_Fuse",0.5f);
		}
		
	}
	
	public void close()
	{
		hide();
	}
	
	public override void show()
	{
		// Rows are refreshed before base.show so they reflect the current logs when the dialog
		// appears.
		updateInfo();
		base.show();
	}

	public void startRevenge(PvPlogSummaryInfoObject activatedLog)
	{
		// Stored before turnOn so the public activatedLog already holds the chosen entry when the
		// revenge switch fires.
		this.activatedLog = activatedLog;
		pvpDialogs.revenge.turnOn();
	}

	public void startReplay(PvPlogSummaryInfoObject activatedLog)
	{
		this.activatedLog = activatedLog;
		pvpDialogs.replay.turnOn();
	}
}
