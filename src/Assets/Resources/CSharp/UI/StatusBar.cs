/*
 * Keeps a status bar in step with the tribe data held by DatabaseManager: `initialize` seeds the
 * number animators and experience bar and hooks the two add buttons, then every `Update` pushes
 * the current values into them. Until `initialize` runs, `Update` does nothing, because
 * `dbManager` is still null. On a level change, the experience animator gets one combined gain
 * that spans every level crossed. The add buttons open the store dialog on its token or cash page.
 * A shield with a countdown stays visible while PvP protection or a protection blessing is still
 * running.
 */
using UnityEngine;

public class StatusBar : MonoBehaviour {
	DatabaseManager dbManager;
	WindowManager windowManager;
	public TextMesh level;
	public TextMesh soulGem;
	public TextMesh coin;
	public TextMesh friendPoint;
	public TextMesh summonPoint;
	
	public TextMeshEx username;
	public HealthBar expBar;	// (0~1)

	public UIButton addCoinBtn;
	public UIButton addSoulgemBtn;

	public NumberAddAnimation coinNumberAdder;
	public NumberAddAnimation soulGemNumberAdder;
	public NumberAddAnimation friendPointNumberAdder;
	public NumberAddAnimation summonPointNumberAdder;
	public NumberAddAnimation expPointNumberAdder;

	public Transform tribalShield;
	public TextMeshEx tribalShieldCountdown;
	int tribalLevel;
	
	public void initialize (){
		windowManager = WindowManager.getRuntime ();
		dbManager = DatabaseManager.getRuntime ();
		username.text = dbManager.username;
		
		// The limit is read for the next level, so `expLimit` needs an entry at `tribalLevel + 1`.
		// The fill is `exp / limit`, capped at 1; for example, 150 of 300 gives 0.5. A limit of
		// zero or less shows a full bar.
		int expLimit = dbManager.expLimit [dbManager.tribeInfo.tribalLevel + 1];
		if (expLimit > 0) {
			float targetHp = (float)dbManager.tribeInfo.tribalExp / (float)expLimit;
			expBar.initialize (targetHp > 1f ? 1f : targetHp);
		} else {
			expBar.initialize (1f);		// full health
		}

		coinNumberAdder.init( dbManager.tribeInfo.coin );
		soulGemNumberAdder.init( dbManager.tribeInfo.soulGem );
		friendPointNumberAdder.init( dbManager.tribeInfo.friendlyPoint );
		summonPointNumberAdder.init( dbManager.tribeInfo.summonPoint );
		expPointNumberAdder.init (dbManager.tribeInfo.tribalExp);
		// Holds the level last shown, so `Update` can tell that the level changed since the
		// previous frame.
		tribalLevel = dbManager.tribeInfo.tribalLevel;
		UIEventListener listner = addCoinBtn.GetComponent<UIEventListener>();
		// Tap and press-end both lead to the same handler.
		listner.OnTapDelegateList += onAddCoinBtnPressed;
		listner.OnPressEndDelegateList += onAddCoinBtnPressed;
		
		listner = addSoulgemBtn.GetComponent<UIEventListener> ();
		listner.OnTapDelegateList += onAddSoulgemBtnPressed;
		listner.OnPressEndDelegateList += onAddSoulgemBtnPressed;
	}
	
	void Update () {
		// Skip frames until `initialize` has run.
		if( dbManager == null )
			return;
		
		username.text = dbManager.username;
		level.text = dbManager.tribeInfo.tribalLevel.ToString();

		coinNumberAdder.changeTargetNumber( dbManager.tribeInfo.coin );
		soulGemNumberAdder.changeTargetNumber( dbManager.tribeInfo.soulGem );
		friendPointNumberAdder.changeTargetNumber( dbManager.tribeInfo.friendlyPoint );
		summonPointNumberAdder.changeTargetNumber( dbManager.tribeInfo.summonPoint );
		int expLimit = dbManager.expLimit [dbManager.tribeInfo.tribalLevel + 1];
		if (expLimit > 0) {
			float targetHp = (float)dbManager.tribeInfo.tribalExp / (float)expLimit;
			expBar.HP = targetHp > 1f ? 1f : targetHp;
		} else {
			expBar.HP = 1f;		// full health
		}

		// The experience animator reacts only when the stored experience differs from its current
		// target.
		if (expPointNumberAdder.getTargetNumber () != dbManager.tribeInfo.tribalExp) {
			if(tribalLevel != dbManager.tribeInfo.tribalLevel){
				// Sums the experience gained across levels. Suppose the old level is 2 with the
				// old target at 80, `expLimit[3]` is 100, and the new level is 4 with 30
				// experience. Then customDiff is 2 and diff starts at 100 - 80 = 20. The loop runs
				// once and adds `expLimit[4]`, say 200, giving 220. The new level's 30 brings it
				// to 250.
				int customDiff = dbManager.tribeInfo.tribalLevel - tribalLevel;
				// convert diff to include new level diff
				int diff = dbManager.expLimit[tribalLevel+1] - expPointNumberAdder.getTargetNumber();
				for (int i=0; i<customDiff - 1; i++) {
					diff += dbManager.expLimit[tribalLevel+1+(i+1)];
				}
				diff += dbManager.tribeInfo.tribalExp;

				tribalLevel = dbManager.tribeInfo.tribalLevel;
				// The combined gain goes to `showFloatTextAnimation`, and `showFloatText` is
				// turned off before the retarget. On a same-level change it is turned on instead.
				expPointNumberAdder.showFloatTextAnimation( diff );
				expPointNumberAdder.showFloatText = false;
				expPointNumberAdder.changeTargetNumber( dbManager.tribeInfo.tribalExp );
				expPointNumberAdder.soonToTargetNumber();
			}
			else{
				expPointNumberAdder.showFloatText = true;
				expPointNumberAdder.changeTargetNumber( dbManager.tribeInfo.tribalExp );
				expPointNumberAdder.soonToTargetNumber();
			}
		}

		// While any window is showing, the add buttons are disabled, so they cannot stack store
		// dialogs.
		if (windowManager.isShowing ()) {
			addCoinBtn.enabled = false;
			addSoulgemBtn.enabled = false;
		} else {
			addCoinBtn.enabled = true;
			addSoulgemBtn.enabled = true;
		}

		// This is an absolute end time, not a duration. It is compared with `DatabaseManager.now`,
		// and the countdown shows the difference.
		long timeLeft = getProtectionTimeLeft();
		if( timeLeft > DatabaseManager.now) {
			// The `activeSelf` checks mean `SetActive` is only called when the state actually
			// changes.
			if( !tribalShield.gameObject.activeSelf )
				tribalShield.gameObject.SetActive( true );

			tribalShieldCountdown.setText(
				dbManager.localeString( new object[]{ "dialogs","tribalInProtection" } )+ " " +UILabel.getTimeLeftString( timeLeft - DatabaseManager.now )
				);
		}
		else {
			if( tribalShield.gameObject.activeSelf )
				tribalShield.gameObject.SetActive( false );

			tribalShieldCountdown.setText( string.Empty );
		}
	}
	
	public void show () {
		// Showing and hiding work by moving the bar, not by deactivating it, so `Update` keeps
		// running while it is hidden.
		transform.localPosition = Vector3.back * 0.1f;
	}
	public void hide () {
		transform.localPosition = Vector3.up * 2.5f;
	}
	public void onAddCoinBtnPressed(GameObject go) {
		windowManager.open( "storeDialogs", new object[]{ StoreDialogs.StoreDialogEntry.tokenStore } );
	}
	public void onAddSoulgemBtnPressed(GameObject go) {
		windowManager.open( "storeDialogs", new object[]{ StoreDialogs.StoreDialogEntry.cashStore } );
	}
	
	long getProtectionTimeLeft() {
		// Protection ends at the later of two times: the last defence plus the PvP protection
		// duration, or the latest `endTime` of any protection-type blessing. Each blessing id must
		// exist in `blessingSettings`.
		long protectionTimeLeft = dbManager.tribeInfo.lastDefenceTime + dbManager.pvpProtectionDuration;
		
		foreach(BlessingDynamicInfoObject blessingDynamicInfo in dbManager.tribeInfo.blessings) {
			
			BlessingStaticInfoObject blessingStaticInfo = dbManager.blessingSettings[blessingDynamicInfo.id];
			
			if(blessingStaticInfo.type == DatabaseManager.BlessingEffect.protection &&
			   blessingDynamicInfo.endTime > protectionTimeLeft)
				protectionTimeLeft = blessingDynamicInfo.endTime;
		}
		
		return protectionTimeLeft;
	}
}
