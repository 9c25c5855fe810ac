/*
 * Runs the PvP dialogs as coroutine flows. open picks one flow by the entry passed as its first
 * parameter, and each flow then polls shared Trigger objects that the dialogs and the full-screen
 * collider switch on. Most flows start with startControlFlow and finish with endControlFlow. These
 * block input behind the collider and hide navigation, then let the window manager reopen, pop or
 * clear its dialog stack depending on whether next or back is on. The opponent flow builds a
 * scouting enemy tribe and moves the camera to it; backToVillage later restores the player's
 * camera position, boundary and wind. flowControlInAction stops open from starting a flow while
 * another one runs.
 */
using UnityEngine;
using System.Collections;

public class PvPDialogs : MonoBehaviour, IDialogEntries
{
	public enum PvPDialogEntry
	{
		selectMode,
		selectOpponent,
		selectDino,
		notification,
		record,
		selectFriend,
	}

	public const long candidatesTimeout = 121 * 1000;

	[SerializeField] public CombatModeSelectDialog combatModeSelectDialog;
	[SerializeField] public PvPOpponentSelectDialog pvpOpponentSelectDialog;
	[SerializeField] public PvPNotificationDialog pvpNotificationDialog;
	[SerializeField] public CombatRecordDialog combatRecordDialog;
	[SerializeField] public PvPSelectFriendDialog pvpSelectFriendDialog;
	[SerializeField] public DinoSelectDialog dinoSelectDialog;
	public Collider2D collider2D { get; private set; }
	/// <summary>
	/// Stays -1 until an opponent list is first read or a revenge or friend match succeeds; it is
	/// then stamped with DatabaseManager.now and passed on to the dino selection dialog.
	/// </summary>
	public long lastOpponentCandidatesTime = -1;
	/// <summary>
	/// These flags are polled every frame by the flow coroutines and turned on by UI handlers,
	/// including PvPNotificationDialog's OK button and startRevenge. Each flow resets the flags it
	/// reads before it starts, so an old press doesn't act at once.
	/// </summary>
	public CoroutineUtility.Trigger next = new CoroutineUtility.Trigger();
	public CoroutineUtility.Trigger back = new CoroutineUtility.Trigger();
	public CoroutineUtility.Trigger exit = new CoroutineUtility.Trigger();
	public CoroutineUtility.Trigger refresh = new CoroutineUtility.Trigger();
	public CoroutineUtility.Trigger abort = new CoroutineUtility.Trigger();
	public CoroutineUtility.Trigger attack = new CoroutineUtility.Trigger();
	public CoroutineUtility.Trigger revenge = new CoroutineUtility.Trigger();
	public CoroutineUtility.Trigger replay = new CoroutineUtility.Trigger();
	private DatabaseManager dbManager;
	private Mailbox mailbox;
	private WindowManager windowManager;
	private CameraControl cameraCtrl;
	/// <summary>
	/// True while a flow coroutine owns the screen; open returns straight away while it is set.
	/// </summary>
	private bool flowControlInAction;
	/// <summary>
	/// The player's camera boundary, X position and wind are saved on entering the scouting view
	/// and restored by backToVillage. scoutingTribe is the enemy tribe built for that view.
	/// </summary>
	private Rect playerTribeBoundary;
	private float originCameraX;
	private Wind playerTribeWind;
	private TribalManager scoutingTribe;

	/// <summary>
	/// Must run before open. It caches the singletons and makes the collider full-screen but
	/// disabled, so backdrop taps turn exit on only while a flow enables it. It then initializes
	/// each child dialog.
	/// </summary>
	public void initialize()
	{
		dbManager = DatabaseManager.getRuntime();
		mailbox = dbManager.GetComponent<Mailbox>();
		windowManager = WindowManager.getRuntime();
		cameraCtrl = CameraControl.getRuntime();
		UIEventListener.setToFullScreen(GetComponent<BoxCollider2D>());
		collider2D = GetComponent<Collider2D>();
		collider2D.enabled = false;
		var list = GetComponent<UIEventListener>();
		list.OnTapDelegateList += exit.turnOn;
		list.OnPressEndDelegateList += exit.turnOn;
		
		combatModeSelectDialog.initialize();
		pvpOpponentSelectDialog.initialize(windowManager);
		pvpNotificationDialog.initialize();
		combatRecordDialog.initialize();
		pvpSelectFriendDialog.initialize();
		dinoSelectDialog.initialize();
	}

	public void open(params object[] param)
	{
		// A second flow can't start while one is already running.
		if (flowControlInAction) return;

		// A null or empty param starts nothing. Entries may carry extra values, such as true or a
		// timestamp, and these are not read here.
		if (param != null && param.Length > 0)
		{
			switch ((PvPDialogEntry)param[0])
			{
			case PvPDialogEntry.selectMode:
				StartCoroutine(selectModeDialogFlowControl());
				break;
			case PvPDialogEntry.selectOpponent:
				StartCoroutine(selectOppoentDialogFlowControl());
				break;
			case PvPDialogEntry.selectDino:
				StartCoroutine(selectDinoFlowControl());
				break;
			case PvPDialogEntry.notification:
				StartCoroutine(notificationFlowControl());
				break;
			case PvPDialogEntry.record:
				StartCoroutine(combatRecordFlowControl());
				break;
			case PvPDialogEntry.selectFriend:
				StartCoroutine(pvpSelectFriendFlowControl());
				break;
			}

			return;
		}
	}

	/// <summary>
	/// Resets only next, back and exit; flows that read other triggers reset those themselves
	/// before calling this.
	/// </summary>
	private void startControlFlow()
	{
		next.reset();
		back.reset();
		exit.reset();
		
		flowControlInAction = true;
		collider2D.enabled = true;
		windowManager.naviBars.hide();
		cameraCtrl.showFilter(-5);
	}

	/// <summary>
	/// Chooses where navigation goes next. If next is on, it reopens the top of the window stack,
	/// which the flow has just pushed with windowManager.Add. If back is on, it pops the current
	/// entry and reopens the one before. Otherwise it clears the stack.
	/// </summary>
	private void endControlFlow()
	{
		flowControlInAction = false;
		collider2D.enabled = false;
		cameraCtrl.hideFilter();
		windowManager.naviBars.show();
		
		if (next.isOn())
			windowManager.openLastDialog();
		else if (back.isOn())
		{
			windowManager.popLastDialog();
			windowManager.openLastDialog();
		}
		else
			windowManager.clearStack();
	}

	private IEnumerator selectModeDialogFlowControl()
	{
		startControlFlow();
		combatModeSelectDialog.open(windowManager.animationTrigger.isOn());
		// The loop polls combatModeSelectDialog.result each frame. When the player declines a
		// prompt, result is set back to -1 so the loop waits for a new choice instead of repeating
		// the prompt.
		int ok = -1;
		int soulgemCost = dbManager.getSoulgemCost(dbManager.pvpSearchOpponentCost);
		while (true)
		{
			if (combatModeSelectDialog.result == 0)
			{
				yield return StartCoroutine(cameraCtrl.fadeOut());
				LoadingScreen.loadName = "PVE";
				Application.LoadLevel("Loading");
				break;
			}
			else if (combatModeSelectDialog.result == 2)
			{
				break;
			}
			else if (combatModeSelectDialog.result == 3)
			{
                yield return StartCoroutine(SystemDialog.confirmDialog(dbManager.localeString("dialogs", "pvp", "noAvailableDino"), string.Empty));
				break;
			}
			else if (combatModeSelectDialog.result == 4)
			{
				yield return StartCoroutine(SystemDialog.confirmDialog(dbManager.localeString("dialogs", "pvp", "dinosAreLowHealth"), string.Empty));
				break;
			}
			else if (combatModeSelectDialog.result == 5)
			{
				ok = -1;
				// ok stays -1 unless the dialog's callback sets it, and only 1 goes ahead.
				yield return StartCoroutine(SystemDialog.confirmSpendSoulgemDialog(dbManager.localeString("dialogs", "pvp", "confirmSearchOpponentWithSoulgem"), soulgemCost, x => ok = x));
				if (ok == 1)
				{
					// resourceType 2 is the value the opponent flow also uses when paying with
					// soulgems. The soulgems are taken from the local tribe only after an opponent
					// was found.
					yield return StartCoroutine(refreshOpponent(2));
					// A null pvpSetInfoObject after the read means no opponent was found; the flow
					// then closes without charging anything.
					if (dbManager.pvpSetInfoObject == null)
					{
						yield return StartCoroutine(SystemDialog.confirmDialog(dbManager.localeString("dialogs", "pvp", "opponentNotFound"), string.Empty));
						combatModeSelectDialog.close();
						endControlFlow();
						yield break;
					}

					dbManager.tribeInfo.soulGem -= soulgemCost;
					yield return StartCoroutine(dbManager.shop.updateStoreEventWithUI(false, soulgemCost));
					// Pushes the opponent entry and turns next on, so endControlFlow opens it
					// after the break.
					windowManager.Add("pvpDialogs", PvPDialogEntry.selectOpponent, true);
					next.turnOn();
					break;
				}
				combatModeSelectDialog.result = -1;
			}
			else if (combatModeSelectDialog.result == 6)
			{
				ok = -1;
				// Formats the message with 1 as the soulgem figure; the refresh prompt in the
				// opponent flow passes soulgemCost instead.
				yield return StartCoroutine(SystemDialog.yesNoDialog(string.Format(dbManager.localeString("dialogs", "notEnoughCoinNorSoulgem"), 1, dbManager.tribeInfo.soulGem), x => ok = x));
				if (ok == 1)
				{
					windowManager.Add("storeDialogs", StoreDialogs.StoreDialogEntry.cashStore);
					next.turnOn();
					break;
				}
				combatModeSelectDialog.result = -1;
			}
			else if (combatModeSelectDialog.result == 7)
			{
				ok = -1;
                yield return StartCoroutine(SystemDialog.yesNoDialog(
					string.Format(dbManager.localeString("dialogs", "notEnoughPVPTimesNorSoulgem"), 1, dbManager.tribeInfo.soulGem),
					x => ok = x));
                if (ok == 1)
				{
					windowManager.Add("storeDialogs", StoreDialogs.StoreDialogEntry.cashStore);
					next.turnOn();
					break;
				}
				combatModeSelectDialog.result = -1;
			}
			else if (combatModeSelectDialog.result == 8)
			{
				ok = -1;
                yield return StartCoroutine(SystemDialog.yesNoDialog(
					string.Format(dbManager.localeString("dialogs", "confirmPurchasePVPTimes"), 1),
					x => ok = x));
				if (ok == 1)
				{
					// The purchase coroutine is started without waiting for it. Local soulgems and
					// pvpTimes each drop by one at once, and the mode dialog is shown again for a
					// new choice.
					StartCoroutine(dbManager.buyPVPNumber());
					dbManager.tribeInfo.soulGem--;
					dbManager.tribeInfo.pvpTimes--;
					combatModeSelectDialog.result = -1;
					combatModeSelectDialog.show();
					yield return StartCoroutine(dbManager.shop.updateStoreEventWithUI(false, 1));
				}
				else
				{
					combatModeSelectDialog.result = -1;
				}

			}
			else if (combatModeSelectDialog.result == 9)
			{
				yield return StartCoroutine(refreshOpponent(1));
				if (dbManager.pvpSetInfoObject == null)
				{
					yield return StartCoroutine(SystemDialog.confirmDialog(dbManager.localeString("dialogs", "pvp", "opponentNotFound"), string.Empty));
					combatModeSelectDialog.close();
					endControlFlow();
					yield break;
				}

				// Coin search: the coin cost is deducted locally only after an opponent was found.
				dbManager.tribeInfo.coin -= dbManager.pvpSearchOpponentCost;
				windowManager.Add("pvpDialogs", PvPDialogEntry.selectOpponent, true);
				next.turnOn();
				break;
			}
			else if (combatModeSelectDialog.result == 10)
			{
				// Friend match: spending FP is started without waiting, and the local count drops
				// by pvpVsFriendCost at once.
				StartCoroutine(dbManager.spendFPforVsFriend());
				dbManager.tribeInfo.friendlyPoint -= dbManager.pvpVsFriendCost;
				windowManager.Add("pvpDialogs", PvPDialogEntry.selectFriend);
				next.turnOn();
				break;
			}
			else if (combatModeSelectDialog.result == 11)
			{
				yield return StartCoroutine(SystemDialog.confirmDialog(dbManager.localeString("dialogs", "notEnoughFP"), string.Empty));
				combatModeSelectDialog.result = -1;
			}

			// Waits one frame between polls. Values not handled above, such as -1 or 1, just keep
			// the loop waiting.
			yield return null;
		}

		combatModeSelectDialog.close();
		endControlFlow();
	}
	
	/// <summary>
	/// Stamps lastOpponentCandidatesTime before the list request and shows the connecting splash
	/// around it. Callers read dbManager.pvpSetInfoObject afterwards to see the result.
	/// </summary>
	IEnumerator refreshOpponent(int resourceType)
	{
		SystemDialog.showConnectingSplash();
		lastOpponentCandidatesTime = DatabaseManager.now;
		yield return StartCoroutine(dbManager.readPvpList(resourceType));
		SystemDialog.hideConnectingSplash();
	}

	IEnumerator selectOppoentDialogFlowControl()
	{
		// Doesn't call startControlFlow: it resets every trigger it reads and sets the flag and
		// collider itself. The navigation and status bars are hidden only when a new scouting view
		// is built.
		refresh.reset();
		abort.reset();
		attack.reset();
		next.reset();
		back.reset();
		exit.reset();

		flowControlInAction = true;
		collider2D.enabled = true;

		// isScouting is true when the camera is above y 50. In that case the tribe and the saved
		// player view from the earlier entry are kept as they are.
		if (!isScouting())
		{
			yield return StartCoroutine(cameraCtrl.fadeOut());
			windowManager.statusBar.hide();
			windowManager.naviBars.hide();
			// The saved values are what backToVillage puts back; the boundary is copied into a new
			// Rect.
			originCameraX = cameraCtrl.transform.position.x;
			cameraCtrl.moveTo(new Vector2(0, cameraCtrl.transform.position.y), true);
			playerTribeBoundary = new Rect(cameraCtrl.mouseBoundary);
			playerTribeWind = cameraCtrl.wind;
			scoutingTribe = gameObject.AddComponent<TribeCreator>()
				.create(dbManager.enemyTribeInfo, TribeCreator.InstantiateOption.Scouting, dbManager.tribeInfo.photoID_Background);
			cameraCtrl.mouseBoundary = scoutingTribe.tribalBoundary;
			// Waits one frame after creating the tribe, then places the camera 4.4 units (3.4 + 1)
			// beyond its last house.
			yield return null;
			cameraCtrl.moveTo(new Vector2(scoutingTribe.houseManager.getLastHousePosition().x + 3.4f + 1, cameraCtrl.transform.position.y), true);
		}

		pvpOpponentSelectDialog.open();
		yield return StartCoroutine(cameraCtrl.fadeIn());

		int ok;
		while (true)
		{
			if (refresh.isOn())
			{
				int resourceType = 1;
				int soulgemCost = dbManager.getSoulgemCost(dbManager.pvpSearchOpponentCost);
				ok = -1;

				// Three cases. If both coins and soulgems are short, the shop is offered. If only
				// coins are short, the player confirms paying soulgemCost and resourceType becomes
				// 2. Otherwise coins are paid with resourceType 1. For example, with a 100 coin
				// cost and 80 coins but enough soulgems, the soulgem branch is taken.
				if (dbManager.tribeInfo.coin < dbManager.pvpSearchOpponentCost &&
				    dbManager.tribeInfo.soulGem < soulgemCost)
				{
					yield return StartCoroutine(SystemDialog.yesNoDialog(string.Format(dbManager.localeString("dialogs", "notEnoughCoinNorSoulgem"), soulgemCost, dbManager.tribeInfo.soulGem), x => ok = x));
					if (ok == 1)
					{
						windowManager.Add("storeDialogs", StoreDialogs.StoreDialogEntry.shop);
						next.turnOn();
						yield return StartCoroutine(backToVillage(pvpOpponentSelectDialog.close));
						break;
					}
					continue;
				}
				else if (dbManager.tribeInfo.coin < dbManager.pvpSearchOpponentCost)
				{
					yield return StartCoroutine(SystemDialog.confirmSpendSoulgemDialog(dbManager.localeString("dialogs", "pvp", "confirmSearchOpponentWithSoulgem"), soulgemCost, x => ok = x));
					if (ok != 1) continue;
					resourceType = 2;
				}

				yield return StartCoroutine(refreshOpponent(resourceType));
				if (dbManager.pvpSetInfoObject == null)
				{
					yield return StartCoroutine(SystemDialog.confirmDialog(dbManager.localeString("dialogs", "pvp", "opponentNotFound"), string.Empty));
					yield return StartCoroutine(backToVillage(pvpOpponentSelectDialog.close));
					yield break;
				}

				// The charge is applied only after a successful read. The old tribe is then
				// replaced by one for the new opponent while the screen is faded out.
				if (resourceType == 1)
				{
					dbManager.tribeInfo.coin -= dbManager.pvpSearchOpponentCost;
				}
				else
				{
					dbManager.tribeInfo.soulGem -= soulgemCost;
					yield return StartCoroutine(dbManager.shop.updateStoreEventWithUI(false, soulgemCost));
				}
				yield return StartCoroutine(cameraCtrl.fadeOut());
				scoutingTribe.destroy();
				cameraCtrl.moveTo(new Vector2(0, cameraCtrl.transform.position.y), true);
				scoutingTribe = gameObject.AddComponent<TribeCreator>()
					.create(dbManager.enemyTribeInfo, TribeCreator.InstantiateOption.Scouting, dbManager.tribeInfo.photoID_Background);
				cameraCtrl.mouseBoundary = scoutingTribe.tribalBoundary;
				pvpOpponentSelectDialog.updateInfo();
				yield return null;
				cameraCtrl.moveTo(new Vector2(scoutingTribe.houseManager.getLastHousePosition().x + 3.4f + 1, cameraCtrl.transform.position.y), true);
				yield return StartCoroutine(cameraCtrl.fadeIn());
			}
			else if (abort.isOn())
			{
				yield return StartCoroutine(SystemDialog.confirmDialog(dbManager.localeString("dialogs", "pvp", "abortOpponent"), string.Empty));
				yield return StartCoroutine(backToVillage(pvpOpponentSelectDialog.close));

				break;
			}
			else if (attack.isOn())
			{
				// Attack hands off to dino selection. It pushes that entry, closes this dialog and
				// ends the flow with next and animationTrigger on. The camera stays at the
				// scouting view.
				windowManager.Add("pvpDialogs", PvPDialogEntry.selectDino);
				pvpOpponentSelectDialog.close();

				next.turnOn();
				windowManager.animationTrigger.turnOn();
				endControlFlow();
				break;
			}
			else if (back.isOn())
			{
				// Releases the held opponent according to its kind. back is already on; turning it
				// on again keeps it set for the endControlFlow reached through backToVillage.
				releasePvPopponent();
				back.turnOn();
				yield return StartCoroutine(backToVillage(pvpOpponentSelectDialog.close));
				break;
			}

			yield return null;
		}
	}

	/// <summary>
	/// Between a fade out and a fade in, this restores the player's saved view, destroys the
	/// scouting tribe and ends the flow. The delegate lets callers close their dialog while the
	/// screen is faded out.
	/// </summary>
	IEnumerator backToVillage(System.Action dialogClosingDelegate)
	{
		yield return StartCoroutine(cameraCtrl.fadeOut());
		windowManager.statusBar.show();
		dialogClosingDelegate();
		cameraCtrl.moveTo(new Vector2(originCameraX, cameraCtrl.transform.position.y), true);
		cameraCtrl.mouseBoundary = playerTribeBoundary;
		cameraCtrl.wind = playerTribeWind;
		scoutingTribe.destroy();
		endControlFlow();
		yield return StartCoroutine(cameraCtrl.fadeIn());
	}

	bool isScouting()
	{
		return cameraCtrl.transform.position.y > 50;
	}

	/// <summary>
	/// Picks the release call by isPvP: 1 and 4 quit the PvP list, 2 backs out of revenge and 3
	/// quits the friend list. Other values do nothing. pvpSetInfoObject must be set before this is
	/// called.
	/// </summary>
	void releasePvPopponent()
	{
		switch (dbManager.pvpSetInfoObject.isPvP)
		{
		case 1:
			StartCoroutine(dbManager.quitPvpList());
			break;
		case 2:
			StartCoroutine(dbManager.backRevenge());
			break;
		case 3:
			StartCoroutine(dbManager.quitFriendList());
			break;
		case 4:
			StartCoroutine(dbManager.quitPvpList());
			break;
		}
	}

	IEnumerator selectDinoFlowControl()
	{
		back.reset();
		// next is turned on before the dialog opens and stays on, so endControlFlow takes its next
		// branch when backToVillage reaches it.
		next.turnOn();

		flowControlInAction = true;
		collider2D.enabled = true;
		windowManager.naviBars.hide();
		cameraCtrl.showFilter(-5);

		int result = -1;
		// A positive result is the chosen dino's id. -2 goes back to the opponent view, and -4 or
		// any other value releases the opponent and returns to the village.
		yield return
			StartCoroutine(dinoSelectDialog.open(windowManager.animationTrigger.isOn(), lastOpponentCandidatesTime, dbManager.pvpSetInfoObject.isPvP, x => result = x));
		// The dino entry is popped whatever the result, so openLastDialog in the -2 branch reopens
		// the entry below it.
		windowManager.popLastDialog();

		if (result > 0)
		{
			// Moves the chosen dino to the first slot of the tribe's dino list before the battle
			// starts.
			swapDinoWithFirstDino(result);
			dbManager.tribeInfo.lastDefenceTime = 0;
			SystemDialog.showConnectingSplash();
			// Kind 4 is treated as a normal PvP (1) from here on, so it also increments pvpTimes.
			if (dbManager.pvpSetInfoObject.isPvP == 4)
			{
				dbManager.pvpSetInfoObject.isPvP = 1;
			}
			if (dbManager.pvpSetInfoObject.isPvP == 1)
			{
				dbManager.tribeInfo.pvpTimes++;
				yield return StartCoroutine(dbManager.startPvP(result));
			}
			else if (dbManager.pvpSetInfoObject.isPvP == 2)
			{
				// A revenge marks its log as revenged locally and clears the defence reports
				// before the battle starts.
				dbManager.pvpLogs.Find(x => x.pvpID == dbManager.pvpSetInfoObject.id).revenged = true;
				mailbox.clearDefenceReport();
				yield return StartCoroutine(dbManager.startPvP(result));
			}
			else if (dbManager.pvpSetInfoObject.isPvP == 3)
			{
				dbManager.missionCenter.updateMissionProgress(MissionCenter.MissionGroup.practiceWithFriend, 1);
				yield return StartCoroutine(dbManager.startFriendPvP(result));
			}
			
			// For kinds 1 and 2, the experience and standings figures from the dino dialog are
			// copied into pvpSetInfoObject; friend matches (3) skip this step.
			if(dbManager.pvpSetInfoObject.isPvP < 3)
			{
				dbManager.pvpSetInfoObject.winExp = dinoSelectDialog.expWin;
				dbManager.pvpSetInfoObject.loseExp = dinoSelectDialog.expLose;
				dbManager.pvpSetInfoObject.winStandingsPoint = dinoSelectDialog.rank;
				dbManager.pvpSetInfoObject.loseStandingsPoint = -1;
			}
			
			SystemDialog.hideConnectingSplash();
			
			if (dbManager.gameSettings.bgm)
			{
				cameraCtrl.GetComponent<BGMspeaker>().stop();
			}
			
			yield return StartCoroutine(cameraCtrl.fadeOut());
			LoadingScreen.loadName = "PVPTest";
			Application.LoadLevel("Loading");

		}
		else if (result == -2)
		{
			// Ends the flow by hand instead of calling endControlFlow, so the navigation bars stay
			// hidden while the opponent entry below is reopened.
			back.turnOn();
			flowControlInAction = false;
			collider2D.enabled = false;
			cameraCtrl.hideFilter();
			windowManager.openLastDialog();
		}
		else if (result == -4)
		{
			// This and the final branch do the same work: release the opponent, empty the window
			// stack and leave the scouting view with no dialog to close.
			releasePvPopponent();
			windowManager.clearStack();
			yield return StartCoroutine(backToVillage(()=>{}));
		}
		else
		{
			releasePvPopponent();
			windowManager.clearStack();
			yield return StartCoroutine(backToVillage(()=>{}));
		}
	}

	void swapDinoWithFirstDino(int targetID)
	{
		int targetIndex = dbManager.tribeInfo.dinos.FindIndex(x => x.id == targetID);
		// Returns early when the target is already first. Otherwise it swaps the target with the
		// dino in the first slot.
		if (targetIndex == 0) return;

		DinoDynamicInfoObject t = dbManager.tribeInfo.dinos[0];
		dbManager.tribeInfo.dinos[0] = dbManager.tribeInfo.dinos[targetIndex];
		dbManager.tribeInfo.dinos[targetIndex] = t;
	}

	IEnumerator notificationFlowControl()
	{
		// With no defence reports, it waits one frame and ends without setting flowControlInAction
		// or touching the stack.
		if (mailbox.defenceReports.Count <= 0)
		{
			yield return null;
			yield break;
		}

		revenge.reset();
		startControlFlow();
		pvpNotificationDialog.open(windowManager.animationTrigger.isOn());

		while (true)
		{
			if (revenge.isOn())
			{
				// getDinoStatus codes 3 and 4 stop a revenge with a message, like results 3 and 4
				// of the mode dialog. Any other code asks the server to revenge the chosen log.
				int res = CombatModeSelectDialog.getDinoStatus(dbManager);
				if (res == 3)
				{
					yield return StartCoroutine(SystemDialog.confirmDialog(dbManager.localeString("dialogs", "pvp", "noAvailableDino"), string.Empty));
				}
				else if (res == 4)
				{
					yield return StartCoroutine(SystemDialog.confirmDialog(dbManager.localeString("dialogs", "pvp", "dinosAreLowHealth"), string.Empty));
				}
				else
				{
					SystemDialog.showConnectingSplash();

					long pvpID = pvpNotificationDialog.activatedLog.pvpID;

					bool ok = false;
					yield return StartCoroutine(dbManager.revenge(pvpID, x => ok = x));

					SystemDialog.hideConnectingSplash();

					// On success the opponent entry is pushed with a fresh timestamp and next
					// opens it.
					if (ok)
					{
						lastOpponentCandidatesTime = DatabaseManager.now;
						windowManager.Add("pvpDialogs", PvPDialogEntry.selectOpponent, lastOpponentCandidatesTime);
						next.turnOn();
						break;
					}
				}
			}
			else if (exit.isOn() && !pvpNotificationDialog.animating)
			{
				mailbox.clearDefenceReport();
				break;
			}

			yield return null;
		}

		pvpNotificationDialog.close();
		endControlFlow();
	}

	IEnumerator combatRecordFlowControl()
	{
		// Handles revenge the same way as the notification flow, but reads
		// combatRecordDialog.activatedLog. This flow also handles replay and back.
		revenge.reset();
		replay.reset();

		startControlFlow();
		
		combatRecordDialog.open(windowManager.animationTrigger.isOn());

		while (true)
		{
			if (revenge.isOn())
			{
				int res = CombatModeSelectDialog.getDinoStatus(dbManager);
				if (res == 3)
				{
					yield return StartCoroutine(SystemDialog.confirmDialog(dbManager.localeString("dialogs", "pvp", "noAvailableDino"), string.Empty));
				}
				else if (res == 4)
				{
					yield return StartCoroutine(SystemDialog.confirmDialog(dbManager.localeString("dialogs", "pvp", "dinosAreLowHealth"), string.Empty));
				}
				else
				{
					SystemDialog.showConnectingSplash();
					
					long pvpID = combatRecordDialog.activatedLog.pvpID;
					
					bool ok = false;
					yield return StartCoroutine(dbManager.revenge(pvpID, x => ok = x));
					
					SystemDialog.hideConnectingSplash();
					
					if (ok)
					{
						lastOpponentCandidatesTime = DatabaseManager.now;
						windowManager.Add("pvpDialogs", PvPDialogEntry.selectOpponent, lastOpponentCandidatesTime);
						next.turnOn();
						break;
					}
				}

			}
			else if (replay.isOn())
			{
				PvPlogSummaryInfoObject activatedLog = combatRecordDialog.activatedLog;

				SystemDialog.showConnectingSplash();
				yield return StartCoroutine(dbManager.readReplay(activatedLog));
				SystemDialog.hideConnectingSplash();

				// Keeps the player's tribe in tribeInfoBackup and swaps in the replay's attacking
				// and defending tribes before loading the PVPTest scene.
				dbManager.tribeInfoBackup = dbManager.tribeInfo;
				dbManager.enemyTribeInfo = dbManager.replayInfo.defenseInfo;
				dbManager.tribeInfo = dbManager.replayInfo.offensiveInfo;

				yield return StartCoroutine(cameraCtrl.fadeOut());
				LoadingScreen.loadName = "PVPTest";
				Application.LoadLevel("Loading");
				break;
			}
			else if (back.isOn())
			{
				// back is already on, so endControlFlow pops this entry and reopens the previous
				// dialog.
				back.turnOn();
				break;
			}
			else if (exit.isOn())
				break;

			yield return null;
		}

		combatRecordDialog.close();
		endControlFlow();
	}

	IEnumerator pvpSelectFriendFlowControl()
	{
		// The revenge trigger also confirms a friend choice here. assignPvpList runs with the
		// selected friend's id, and the opponent entry is pushed on success.
		revenge.reset();
		startControlFlow();
		
		pvpSelectFriendDialog.open(windowManager.animationTrigger.isOn());
		while (true)
		{
			if (revenge.isOn())
			{
				SystemDialog.showConnectingSplash();
				
				long friendID = pvpSelectFriendDialog.resultFriendID;
				
				bool ok = false;
				yield return StartCoroutine(dbManager.assignPvpList(friendID, x => ok = x));
				
				SystemDialog.hideConnectingSplash();
				
				if (ok)
				{
					lastOpponentCandidatesTime = DatabaseManager.now;
					windowManager.Add("pvpDialogs", PvPDialogEntry.selectOpponent, lastOpponentCandidatesTime);
					next.turnOn();
					break;
				}
			}
			else if (back.isOn())
			{
				back.turnOn();
				break;
			}
			else if (exit.isOn())
			{
				break;
			}

			yield return null;
		}

		pvpSelectFriendDialog.close();
		endControlFlow();
	}
}
