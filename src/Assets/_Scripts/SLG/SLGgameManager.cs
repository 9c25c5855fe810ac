/*
 * Runs the village scene. Start wires up the runtime managers, applies any pending defence-report
 * losses and combat results to the tribe data, builds the tribe, and then starts the update
 * coroutine. That coroutine plays the tutorial, daily-bonus, defence-report and announcement
 * dialogs in order, each one after the fade-in. It then polls every frame for Escape, level-ups
 * and idle time. The isLeveling and isLeaving flags stop the loop from starting the same level-up,
 * quit or restart coroutine again while one is still running. Focus changes send notifications
 * when the app goes to the background and log in again when it comes back.
 */
using UnityEngine;
using System.Collections;
using LitJson;

public class SLGgameManager : MonoBehaviour
{
	/// <summary>
	/// Compared with DatabaseManager.now minus DBCommandBase.lastTransmitTime in backToGame, so it
	/// is in the same units as DatabaseManager.now.
	/// </summary>
	private const long playerTimeout = 150000;
	/// <summary>
	/// Compared against cameraCtrl.idleTimer; once that timer passes this value, restart is
	/// started.
	/// </summary>
	private const float idle = 600f;
	
	private CameraControl cameraCtrl;
	private DatabaseManager dbManager;
	private TribalManager tribalManager;
	private WindowManager windowManager;
	private AnimationManager animManager;
	private TutorialTutor tutorialTutor;
	
	/// <summary>
	/// Set by levelup while it runs, so the update loop does not start a second level-up or an idle
	/// restart.
	/// </summary>
	public bool isLeveling;
	/// <summary>
	/// Set by quitGame and restart while they run, so that holding Escape or staying idle does not
	/// start them again every frame.
	/// </summary>
	public bool isLeaving;
	/// <summary>
	/// Holds the previous focus state so OnApplicationFocus can tell which way focus changed.
	/// </summary>
	public bool isFocus;

	long dailyBonusAvailableTime;

	void Start() { initialize(); }
	
	void initialize()
	{
		isLeveling = false;
		isLeaving = false;
		isFocus = true;
		
		cameraCtrl = CameraControl.getRuntime();
		dbManager = DatabaseManager.getRuntime();
		windowManager = WindowManager.getRuntime();
		animManager = GameObject.Find("AnimationLayer").GetComponent<AnimationManager>();
		
		cameraCtrl.initialize();
		cameraCtrl.resetFaderToBlack();
		
		// The notification dialog works out the coin and summon-point changes from the reports,
		// and they are added before the tribe is built from tribeInfo.
		if (dbManager.mailbox.defenceReports.Count > 0)
		{
			windowManager.pvpDialogs.pvpNotificationDialog.initialize();
			windowManager.pvpDialogs.pvpNotificationDialog.getData();
			dbManager.tribeInfo.coin += windowManager.pvpDialogs.pvpNotificationDialog.loseCoin;
			dbManager.tribeInfo.summonPoint += windowManager.pvpDialogs.pvpNotificationDialog.loseSP;
		}
		
		tribalManager = gameObject.AddComponent<TribeCreator>().create(
			dbManager.tribeInfo,
			TribeCreator.InstantiateOption.SLG,
			dbManager.tribeInfo.photoID_Background
			);
		cameraCtrl.mouseBoundary = tribalManager.tribalBoundary;
		
		windowManager.initialize();
		animManager.initialize();
		
		// Runs after the tribe and animation layer exist, because it updates the totem object.
		if (dbManager.combatResult != null) handleCombatResult();
		
		dbManager.inspectResetTime();
		
		BGMspeaker bgmSpeaker = cameraCtrl.GetComponent<BGMspeaker>();
		bgmSpeaker.initialize();
		bgmSpeaker.play(new string[]{"bg_village_v1.0", "bg_pvedrama_v1.0"}, BGMspeaker.BGMplayMode.shuffle);
		
		// Unload unused assets
		Resources.UnloadUnusedAssets();
		
		// Started by name, so StopAllCoroutines in softRestart also stops this loop.
		StartCoroutine("update");
	}
	
	private IEnumerator update()
	{
		if (!dbManager.missionCenter.isTutorialFinished())
		{
			tutorialTutor = (Instantiate(Resources.Load<Transform>("PvE/Tutorial/TutorialTutor"), Vector3.zero, Quaternion.identity) as Transform).GetComponent<TutorialTutor>();
			tutorialTutor.transform.parent = transform;
			tutorialTutor.initialize();
			StartCoroutine(cameraCtrl.fadeIn());
			yield return StartCoroutine(tutorialTutor.start());
		}
		
		dbManager.missionCenter.updateMissionProgress();
		if (dbManager.mailbox.defenceReports.Count > 0) windowManager.naviBars.hide();
		
		SLGtribalManager slgTribalManager = tribalManager.GetComponent<SLGtribalManager>();
		
		// Daily bonus
		if (dbManager.dailyResetTime - DatabaseManager.millisecondsPerDay > dbManager.tribeInfo.dailyBonusLastDate &&
			dbManager.tribeInfo.dailyBonusTimes < dbManager.dailyBonusList.Count)
		{
			// The harvest countdown is paused only while the daily-bonus dialog is open, and it
			// resumes once windowManager stops showing.
			slgTribalManager.pauseHarvestGhostfireCountdown();
			StartCoroutine(cameraCtrl.fadeIn());
			windowManager.open("menuDialogs", MenuDialogs.MenuDialogEntry.dailyBonus, true);
			while (windowManager.isShowing()) yield return null;
			slgTribalManager.resumeHarvestGhostfireCountdown();
		}
		else
		{
			yield return StartCoroutine(cameraCtrl.fadeIn());
		}
		
		if (dbManager.mailbox.defenceReports.Count > 0)
		{
			windowManager.open("pvpDialogs", PvPDialogs.PvPDialogEntry.notification);
			while (windowManager.isShowing()) yield return null;
		}
		
		// Zero means no announcement has been shown yet. It is set to now right away, so the
		// advertisement opens only once.
		if (dbManager.nextAnnouncementTime == 0)
		{
			windowManager.open("menuDialogs", MenuDialogs.MenuDialogEntry.advertisement);
			dbManager.nextAnnouncementTime = DatabaseManager.now;
			
			dbManager.updateMemberData();
		}
		
		while (true)
		{
			if (!isLeaving && Input.GetKey(KeyCode.Escape)) StartCoroutine(quitGame());
			
			if (!isLeveling)
			{
				// The limit for the next level is used. A limit of zero or less never starts a
				// level-up.
				int curExpLimit = DatabaseManager.getRuntime().expLimit[tribalManager.tribe.tribalLevel+1];
				if (tribalManager.tribe.tribalExp >= curExpLimit && curExpLimit > 0)
				{
					StartCoroutine(levelup());
				}
			}
			
			if (!isLeaving && !isLeveling && cameraCtrl.idleTimer > idle) StartCoroutine(restart());
			
			yield return null;
		}
	}

	private IEnumerator quitGame()
	{
		isLeaving = true;
		int result = -1;
		yield return StartCoroutine(SystemDialog.yesNoDialog((dbManager.localeString("dialogs", "logoutSreen", "confirm")), delegate(int r){
			result = r;			
			}, string.Empty, string.Empty));
		if(result == 1)
		{
			StartCoroutine(dbManager.logout());
			Application.Quit();
		}

		isLeaving = false;
	}
	
	private IEnumerator restart()
	{
		isLeaving = true;
		StartCoroutine(dbManager.logout());
		yield return StartCoroutine(cameraCtrl.fadeOut());
		
		LoadingScreen.loadName = "Logout";
		Application.LoadLevel("Loading");
		isLeaving = false;
	}
	
	public void softRestart()
	{
		// Stops the update loop and any quit, restart or level-up coroutine before the fade-out
		// and the scene change.
		StopAllCoroutines();
		StartCoroutine(softRestartAnim());
	}
	
	private IEnumerator softRestartAnim()
	{
		yield return StartCoroutine(cameraCtrl.fadeOut());
		
		LoginScreen.showLoading = false;
		Application.LoadLevel("Login");
	}
	
	private IEnumerator levelup()
	{
		isLeveling = true;
		yield return StartCoroutine(DatabaseManager.getRuntime().upTribalLv());
		
		// The exp is taken off before the level goes up, so it uses the limit of the level being
		// reached. For example, level 3 with 120 exp and expLimit[4] = 100 ends at level 4 with 20
		// exp. The loop then checks expLimit[5] again after isLeveling clears.
		tribalManager.tribe.tribalExp -= DatabaseManager.getRuntime().expLimit[tribalManager.tribe.tribalLevel+1];
		tribalManager.tribe.tribalLevel++;
		
		// Now guardian heal immediately
		foreach (var dino in dbManager.tribeInfo.dinos) if (dino.dinoZooID > 0) { dino.hp = 1; dino.healingSpeed = 0f; }
		
		DatabaseManager.getRuntime().missionCenter.updateMissionProgress();
		GameObject.Find("StatusBar").GetComponent<StatusBar>().expBar.setHPimmed(0f);
		tribalManager.houseManager.totem.transform.Find("SLGTotem(Clone)").GetComponent<SLGTotem>().changeProfitSpeed();

		//!Mark: 精華補充
		DatabaseManager.getRuntime().tribeInfo.summonGem = 3;
		tribalManager.houseManager.totem.updateAvatar();
		yield return new WaitForSeconds(0.3f);
		
		yield return StartCoroutine(SystemDialog.tribalLevelUpDialog());

		isLeveling = false;
	}

	private void OnApplicationFocus(bool focusStatus)
	{
		// isFocus still holds the old state here. If the app was unfocused it is coming back;
		// otherwise it is leaving.
		if (!isFocus)
			StartCoroutine(backToGame());
		else
			switchToBack();

		isFocus = focusStatus;
	}

	private IEnumerator backToGame()
	{
		yield return null;

		DatabaseManager.getRuntime().notifier.clearAllNotifications();

		// A lastTransmitTime of zero skips the timeout check. After more than playerTimeout since
		// the last transmit, hardRestart is called before logging in again.
		if(DBCommandBase.lastTransmitTime > 0 && DatabaseManager.now - DBCommandBase.lastTransmitTime > playerTimeout)
		{
			DatabaseManager.hardRestart();
		}
		yield return StartCoroutine(DatabaseManager.getRuntime().login());
	}

	private void switchToBack()
	{
		dbManager.notifier.generateNotifications();
	}

	private void handleCombatResult()
	{
		int type = dbManager.pvpSetInfoObject.isPvP;
		// Type 3 only grants the passGifts and skips every attack reward below.
		if (type == 3)
		{
			foreach (var item in dbManager.pvpSetInfoObject.passGifts) item.addToTribe(dbManager.tribeInfo);
			dbManager.combatResult = null;
			return;
		}
		
		dbManager.tribeInfo.tribalExp += dbManager.combatResult.attExp;
		dbManager.tribeInfo.rank += dbManager.combatResult.attRank;
		// update profit speed immediatedly
		tribalManager.houseManager.totem.transform.Find("SLGTotem(Clone)").GetComponent<SLGTotem>().changeProfitSpeed();
		dbManager.missionCenter.updateMissionProgress(MissionCenter.MissionGroup.dailyOrderExecutedPVP, 1);
		dbManager.tribeInfo.coin += dbManager.combatResult.attAddCoin;
		dbManager.tribeInfo.summonPoint += dbManager.combatResult.attAddSummonPoint;
		//!Mark: 精華補充
		if(dbManager.combatResult.attAddSummonGem > 0)
		{
			dbManager.tribeInfo.summonGem += dbManager.combatResult.attAddSummonGem;
			GameObject.Find("Totem(Clone)").GetComponent<Totem>().updateAvatar();
		}

		DinoDynamicInfoObject dino = dbManager.tribeInfo.dinos.Find(x => x.id == dbManager.combatResult.dinoID);
		dino.hp = dbManager.combatResult.attDinoFinishHp;
		dino.startHealingTime = DatabaseManager.now;
		dino.healingSpeed = 0f;
		
		// Cleared so that a later initialize does not apply the same result twice.
		dbManager.combatResult = null;
	}
}
