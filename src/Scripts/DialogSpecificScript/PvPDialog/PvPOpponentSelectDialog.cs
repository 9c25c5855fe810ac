/*
 * Opponent preview screen shown before a PvP attack. It reads the opponent from
 * `dbManager.pvpSetInfoObject` and `dbManager.enemyTribeInfo` and shows the name, country marks,
 * level and possible loot. It also counts down from the time the candidate list was fetched, and
 * triggers the abort step once that passes. The exit, attack and refresh buttons only trigger
 * steps on the parent `PvPDialogs`. The info bubble opens by itself the first time, controlled by
 * `summonStoneTutorialShow`, and can be reopened from the info button. Call `initialize` first; it
 * anchors the edge groups to the window corners, looks up the widgets and wires the buttons.
 */
using UnityEngine;

public class PvPOpponentSelectDialog : UIDialog {
	private DatabaseManager dbManager;
	private PvPDialogs pvpDialogs;

	private TextMeshEx nameLabel;
	private SpriteRenderer countryMark;
	private SpriteRenderer realCountryMark;
	private UIIcon levelIcon;
	private UILabel levelLabel;
	private UILabel summonPoint;
	private UILabel coin;
	private TextMeshEx timeoutLabel;
	private UIButton attackBtn;

	private UIButton refreshBtn;
	private UIIcon refreshBtnCoinIcon;

	private UIButton infoBtn;
	private UIIcon infoBubble;
	private UIButton infoCancelBtn;

	public void initialize(WindowManager windowManager)	{
		dbManager = DatabaseManager.getRuntime ();

		pvpDialogs = transform.parent.GetComponent<PvPDialogs> ();
		
		//Set variables
		transform.Find("Left").transform.position = windowManager.topLeft.position + Vector3.back * 0.1f;
		transform.Find("Right").transform.position = windowManager.topRight.position + Vector3.back * 0.1f;
		transform.Find("Top").transform.position = windowManager.top.position + new Vector3(0,-0.4f,0);
		transform.Find("BottomLeft").transform.position = windowManager.bottomLeft.position + Vector3.back * 0.1f;
		transform.Find("BottomRight").transform.position = windowManager.bottomRight.position + Vector3.back * 0.1f;

		nameLabel = transform.Find("Top/Name").GetComponent<TextMeshEx>();
		countryMark = transform.Find("Top/CountryMark").GetComponent<SpriteRenderer>();
		realCountryMark = transform.Find("Top/RealCountryMark").GetComponent<SpriteRenderer>();
		levelIcon = transform.Find("Top/Level_BG").GetComponent<UIIcon>();
		levelLabel = transform.Find("Top/Level_BG/Level").GetComponent<UILabel>();
		summonPoint = transform.Find("Right/InvestigateInfo_BG/SummonPoint").GetComponent<UILabel>();
		coin = transform.Find("Right/InvestigateInfo_BG/Coin").GetComponent<UILabel>();
		timeoutLabel = transform.Find("Top/Countdown").GetComponent<TextMeshEx>();
		attackBtn = transform.Find("BottomRight/Attack").GetComponent<UIButton>();


		refreshBtn = transform.Find("BottomRight/Refresh").GetComponent<UIButton>();
		refreshBtnCoinIcon = transform.Find("BottomRight/Refresh/Gold_Small").GetComponent<UIIcon>();

		infoBtn = transform.Find("BottomLeft/InfoBtn").GetComponent<UIButton>();
		infoBubble = transform.Find("InfoBubble").GetComponent<UIIcon>();
		infoCancelBtn = transform.Find ("InfoBubble/CancelBtn").GetComponent<UIButton> ();

		// localeStrings setting
		transform.Find ("Right/LootLabel").GetComponent<TextMeshEx>().setText (dbManager.localeString("dialogs", "pvp", "opponentSelect", "loot"));
		refreshBtn.transform.Find ("RefreshLabel").GetComponent<TextMeshEx>().setText (dbManager.localeString("dialogs", "pvp", "opponentSelect", "refreshOpponent"));
		attackBtn.transform.Find ("Label").GetComponent<TextMeshEx>().setText (dbManager.localeString("dialogs", "attack"));

		infoBubble.transform.Find ("Title").GetComponent<TextMeshEx> ().setText (dbManager.localeString ("dialogs", "pvp","opponentInfoName"));
		
		//Set button listeners
		UIEventListener eventListener;

		// The exit button triggers the parent's back step, not an exit.
		eventListener = transform.Find("Left/ExitBtn").GetComponent<UIEventListener>();
		eventListener.OnTapDelegateList += pvpDialogs.back.turnOn;
		eventListener.OnPressEndDelegateList += pvpDialogs.back.turnOn;
		
		eventListener = attackBtn.GetComponent<UIEventListener>();
		eventListener.OnTapDelegateList += pvpDialogs.attack.turnOn;
		eventListener.OnPressEndDelegateList += pvpDialogs.attack.turnOn;
		
		
		eventListener = refreshBtn.GetComponent<UIEventListener>();
		eventListener.OnTapDelegateList += pvpDialogs.refresh.turnOn;
		eventListener.OnPressEndDelegateList += pvpDialogs.refresh.turnOn;

		eventListener = infoBtn.GetComponent<UIEventListener>();
		eventListener.OnTapDelegateList += showInfoBubble;
		eventListener.OnPressEndDelegateList += showInfoBubble;

		eventListener = infoCancelBtn.GetComponent<UIEventListener>();
		eventListener.OnTapDelegateList += closeInfoBubble;
		eventListener.OnPressEndDelegateList += closeInfoBubble;

		// The bubble registers the block handlers for tap and press-end only, not drag.
		eventListener = infoBubble.GetComponent<UIEventListener>();
		eventListener.OnTapDelegateList += UIEventListener.blockTapEvent;
		eventListener.OnPressEndDelegateList += UIEventListener.blockPressEndEvent;
		
		// The dialog starts hidden until `open` is called.
		hide();
	}
	
	/// <summary>
	/// Refreshes the countdown every frame while visible.
	/// </summary>
	void Update()
	{
		if(isHiding())
			return;
		
		// A time of zero or less means no candidate list yet, so a placeholder is shown.
		if(pvpDialogs.lastOpponentCandidatesTime > 0)
		{
			// The deadline is 121000 ms (120000 + 1000) after the fetch. Fetched at T, at T +
			// 61000 the span is 60 s and the label reads "1:00".
			long opponentCandidatesTimeout = pvpDialogs.lastOpponentCandidatesTime + 120000 + 1000;
			
			System.TimeSpan span = new System.TimeSpan((opponentCandidatesTimeout - DatabaseManager.now) * 10000);

			if(span.TotalSeconds <= 0)
			{
				// This check runs again on every frame the dialog stays visible past the deadline.
				pvpDialogs.abort.turnOn();
			}

			// Minutes use format "0" and seconds "00", so 75 s reads "1:15".
			string timeString = (span.TotalSeconds <= 0) ? "-:--" : (span.Minutes.ToString("0") + ":" + span.Seconds.ToString("00"));

			timeoutLabel.setText(timeString + dbManager.localeString("dialogs", "select", "giveup"));
		}
		else
		{
			timeoutLabel.setText("-:--" + dbManager.localeString("dialogs", "select", "giveup"));
		}
	}

	
	/// <summary>
	/// Fills the header and loot from the current opponent data, then lays out the header in a row.
	/// </summary>
	public void updateInfo()
	{
		nameLabel.setText(dbManager.pvpSetInfoObject.memberName);
		countryMark.sprite			= Resources.Load<Sprite>("Totem/Textures/CountryMark_" + dbManager.enemyTribeInfo.country);
		realCountryMark.sprite 		= Resources.Load<Sprite>("UI/MenuDialog/Textures/Country/" + dbManager.pvpSetInfoObject.memberCountryName);
		levelLabel.text				= dbManager.enemyTribeInfo.tribalLevel.ToString();
		
		// Lays out the row from the name's rendered width plus 1.0. A name 3.0 wide gives 4.0, so
		// startedX is -2.0. The level icon then sits at -1.8, the country mark at -1.5 and the
		// name at -1.32. The second mark goes after the name at -2.0 + 3.0 + 0.9 = 1.9.
		float nameWidth = nameLabel.GetComponent<Renderer>().bounds.size.x + 1.0f; //1.0f is width correction
		float startedX = nameWidth * -0.5f;
		
		levelIcon.transform.localPosition = new Vector3(startedX + 0.2f, 0f, -0.1f);
		countryMark.transform.localPosition = new Vector3(startedX + 0.5f, 0f, -0.1f);
		nameLabel.transform.localPosition = new Vector3(startedX + 0.68f, -0.03f, -0.1f);
		realCountryMark.transform.localPosition = new Vector3(startedX + nameLabel.GetComponent<Renderer>().bounds.size.x + 0.9f, -0.015f, -0.1f);

		// When isPvP is 3 the loot shows zero. Otherwise summon points are the defender's plus the
		// system's, and coins are maxCoin.
		if(dbManager.pvpSetInfoObject.isPvP == 3)	{
			summonPoint.text			= "0";
			coin.text					= "0";
		}else	{
			summonPoint.text			= (dbManager.pvpSetInfoObject.deffSummonPoint + dbManager.pvpSetInfoObject.systemSummonPoint).ToString();
			coin.text					= dbManager.pvpSetInfoObject.maxCoin.ToString();
		}
		
		// Refresh is usable only when isPvP is 1, showing its coin cost in gold next to the coin
		// icon. Any other value disables it, writes "LOCKED", moves that label onto the button and
		// dims both.
		if(dbManager.pvpSetInfoObject.isPvP == 1)	{
			refreshBtn.enabled = true;
			
			refreshBtn.transform.Find("Coin").GetComponent<TextMesh>().color					= new Color(1f, 0.77f, 0f, 1f);
			refreshBtn.transform.Find("Gold_Small").GetComponent<SpriteRenderer>().color		= new Color(1f, 1f, 1f, 1f);
			refreshBtn.transform.Find("Coin").GetComponent<TextMesh>().text						= dbManager.pvpSearchOpponentCost.ToString();
			
			refreshBtnCoinIcon.show();
			
			// Centres the coin icon and cost label as a pair around a point slightly below and in
			// front of the button.
			UILabel.centerWithIcon(refreshBtnCoinIcon, refreshBtn.transform.Find ("Coin").GetComponent<UILabel>(), refreshBtn.transform.position + new Vector3(0f, -0.02f, -0.1f), 0.08f);
		}
		else
		{
			refreshBtn.enabled = false;                                          
			
			refreshBtn.transform.Find("Coin").GetComponent<TextMesh>().text						= "LOCKED";
			refreshBtn.transform.Find("Coin").transform.position								= refreshBtn.transform.position + new Vector3(0f, -0.02f, -0.1f);
			refreshBtn.transform.Find("Coin").GetComponent<TextMesh>().color					= new Color(1f, 1f, 1f, 0.5f);
			refreshBtn.transform.Find("Gold_Small").GetComponent<SpriteRenderer>().color		= new Color(0f, 0f, 0f, 0.5f);
			
			refreshBtnCoinIcon.hide();
		}
	}

	public void open()	{
		show ();
	}

	public void close()	{
		hide ();
	}

	public override void show(){
		// While the tutorial flag is false, the bubble opens and the flag is set and saved through
		// `updateMemberData`. Every later show hides the bubble.
		if (!dbManager.summonStoneTutorialShow) {
			showInfoBubble(this.gameObject);
			dbManager.summonStoneTutorialShow = true;
			dbManager.updateMemberData();
		} else {
			this.infoBubble.hide();
		}

		updateInfo();

		base.show ();
	}

	/// <summary>
	/// Hides the bubble and the refresh coin icon with the dialog. `updateInfo` shows the icon
	/// again only when refresh is allowed.
	/// </summary>
	public override void hide()	{
		infoBubble.hide ();
		refreshBtnCoinIcon.hide ();

		base.hide ();
	}

	/// <summary>
	/// Shows the bubble with sound and a bounce, and has the camera show its filter at the bubble's
	/// depth plus 0.1.
	/// </summary>
	public void showInfoBubble(GameObject go)	{
		infoBubble.show ();
		
		SFXspeaker.play(this.gameObject, "SE_Fuse", 0.5f);
		
		infoBubble.gameObject.AddComponent<BouncyEffect> ().begin (0.4f, 1.5f, 1.5f, 0.05f, -0.1f);
		
		GameObject.Find ("CameraPivot").GetComponent<CameraControl> ().showFilter (infoBubble.transform.position.z + 0.1f);
	}

	/// <summary>
	/// Closing hides both the bubble and the camera filter that `showInfoBubble` turned on.
	/// </summary>
	public void closeInfoBubble(GameObject go)	{
		infoBubble.hide ();
		GameObject.Find ("CameraPivot").GetComponent<CameraControl> ().hideFilter ();
	}
}
