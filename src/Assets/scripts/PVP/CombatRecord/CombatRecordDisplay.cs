/*
 * Fills one row of the battle record list from a PvPlogSummaryInfoObject: the result, the dino
 * icon and power, the other player's name, level, flags and portrait, the lost summon points and
 * coins, and how long ago the battle started. initialize caches child components by name and hooks
 * the two buttons. setItem only stores the entry, and the widgets are filled when show runs. The
 * revenge and replay buttons pass the stored entry back to the owning CombatRecordDialog.
 */
using UnityEngine;

using System;


public class CombatRecordDisplay : UIIcon
{
	DatabaseManager dbManager;
	SocialHub socialHub;

	CombatRecordDialog combatRecordDialog;

	SpriteRenderer resultIcon;
	SpriteRenderer dinoIcon;
	UILabel dinoLv;
	TextMeshEx attackerNameLabel;
	SpriteRenderer countryMark;
	UILabel	levelLabel;
	UILabel	attackTimeLabel;
	UILabel	summonPointAmount;
	UILabel	coinAmount;
	UIButton revengeBtn;
	UIButton replayBtn;

	UIIcon attackerFBIcon;
	UIIcon attackerIcon;

	SpriteRenderer attackerFBIconSpriteRender;
	SpriteRenderer attackerIconSpriteRender;
	SpriteRenderer realCountryMark;

	public Sprite winSprite;
	public Sprite loseSprite;

	/// <summary>
	/// Each child is found by name. A missing child name makes Find return null, and the
	/// GetComponent call then throws. The row starts hidden.
	/// </summary>
	public void initialize(CombatRecordDialog combatRecordDialog)
	{
		dbManager = DatabaseManager.getRuntime();
		socialHub = dbManager.socialHub;
		
		this.combatRecordDialog = combatRecordDialog;

		resultIcon = transform.Find("ResultIcon").GetComponent<SpriteRenderer>();
		dinoIcon = transform.Find("DinoIcon").GetComponent<SpriteRenderer>();
		dinoLv = transform.Find("DinoLevel").GetComponent<UILabel>();
		attackerNameLabel = transform.Find("AttackerName").GetComponent<TextMeshEx>();
		countryMark = transform.Find("CountryMark").GetComponent<SpriteRenderer>();
		levelLabel = transform.Find("AttackerLevel").GetComponent<UILabel>();
		attackTimeLabel = transform.Find("Time").GetComponent<UILabel>();
		summonPointAmount = transform.Find("SPAmount").GetComponent<UILabel>();
		coinAmount = transform.Find("GoldAmount").GetComponent<UILabel>();
		revengeBtn = transform.Find("Revenge").GetComponent<UIButton>();
		replayBtn = transform.Find("Replay").GetComponent<UIButton>();

		attackerFBIcon = transform.Find("AttackerFBIcon").GetComponent<UIIcon>();
		attackerFBIconSpriteRender = attackerFBIcon.transform.GetComponent<SpriteRenderer>();
		attackerIcon = transform.Find("FriendIcon").GetComponent<UIIcon>();
		attackerIconSpriteRender = attackerIcon.transform.GetComponent<SpriteRenderer>();

		realCountryMark = transform.Find("RealCountryMark").GetComponent<SpriteRenderer>();

		transform.Find("LootLabel").GetComponent<TextMeshEx>().setText(dbManager.localeString("dialogs", "combatRecord", "loot"));

		revengeBtn.transform.Find("Label").GetComponent<TextMeshEx>().setText(dbManager.localeString("dialogs", "revenge"));
		replayBtn.transform.Find("Label").GetComponent<TextMeshEx>().setText(dbManager.localeString("dialogs", "replay"));

		UIEventListener listener;
		listener = revengeBtn.GetComponent<UIEventListener>();
		// Tap and press-end are both hooked, so either gesture calls the handler.
		listener.OnTapDelegateList += onRevenge;
		listener.OnPressEndDelegateList += onRevenge;
		
		listener = replayBtn.GetComponent<UIEventListener>();
		listener.OnTapDelegateList += onReplay;
		listener.OnPressEndDelegateList += onReplay;

		hide();
	}

	/// <summary>
	/// Only stores the entry; nothing on screen changes until show calls updateInfo.
	/// </summary>
	public void setItem(PvPlogSummaryInfoObject data)
	{
		this.data = data;
	}

	PvPlogSummaryInfoObject data = null;

	void updateInfo()
	{
		// A row without an entry keeps whatever its widgets last showed.
		if (data == null)
			return;

		// A result of 1 counts as a win; any other value shows the lose sprite.
		resultIcon.sprite = (data.result == 1) ? winSprite : loseSprite;
		// The id is zero-padded to three digits, so id 7 loads DinoPick_No007.
		dinoIcon.sprite = Resources.Load<Sprite>("Dino/Icons/DinoPick_No" + data.dinoStaticID.ToString("000"));
		dinoLv.text = ("Pwr:" + data.dinoFighting);

		attackerNameLabel.setText(data.attackerName);
		countryMark.sprite = Resources.Load<Sprite>("Totem/Textures/CountryMark_" + data.attackerCountry.ToString("0"));
		levelLabel.text = data.attackerLv.ToString();

		summonPointAmount.text = data.defLoseSP.ToString();
		coinAmount.text = data.defLoseCoin.ToString();

		// Once the entry is revenged, the button is disabled and its label greyed.
		if (data.revenged)
		{
			revengeBtn.enabled = false;
			revengeBtn.transform.Find("Label").GetComponent<TextMesh>().color = new Color(0.5f, 0.5f, 0.5f, 1.0f);
		}
		else
		{
			revengeBtn.enabled = true;
			revengeBtn.transform.Find("Label").GetComponent<TextMesh>().color = new Color(1, 1, 1, 1);
		}
		
		if (data.haveReplay)
		{
			replayBtn.enabled = true;
			replayBtn.transform.Find("Label").GetComponent<TextMesh>().color = new Color(1, 1, 1, 1);
		}
		else
		{
			replayBtn.enabled = false;
			// The disabled replay label is also half transparent, unlike the greyed revenge label.
			replayBtn.transform.Find("Label").GetComponent<TextMesh>().color = new Color(0.5f, 0.5f, 0.5f, 0.5f);
		}


		// An image string containing the https prefix is loaded remotely. The sprite is cleared
		// first so a reused row does not show the previous portrait while the coroutine runs, and
		// the callback fills it in later.
		if (data.attackerImage.Contains("https://"))
		{
			attackerFBIconSpriteRender.sprite = null;
			attackerIcon.hide();
			attackerFBIcon.show();
			attackerFBIcon.transform.localScale = new Vector3(0.36f, 0.36f, 1f);
			StartCoroutine(socialHub.getFBimage(data.attackerImage, delegate(Sprite obj) { attackerFBIconSpriteRender.sprite = obj; }));
		}
		else
		{
			// In this branch the image string is unused, and the portrait comes from the totem id
			// padded to three digits.
			attackerIconSpriteRender.sprite = null;
			attackerIcon.show();
			attackerFBIcon.hide();
			attackerIcon.transform.localScale = new Vector3(1.1f, 1.1f, 1.1f);
			attackerIconSpriteRender.sprite = Resources.Load<Sprite>("Totem/Textures/TotemTop_" + data.attackerTotemId.ToString("000"));
		}

		// A country name with no matching sprite falls back to the Secret image.
		Sprite sprite = Resources.Load<Sprite>("UI/MenuDialog/Textures/Country/" + data.attackerCountryName);
		if (sprite == null)
		{
			realCountryMark.sprite = Resources.Load<Sprite>("UI/MenuDialog/Textures/Country/Secret");
		}
		else
		{
			realCountryMark.sprite = sprite;
		}

		// The difference is multiplied by 10000 to get TimeSpan ticks, which are 100 ns each, so
		// now and startTime are in milliseconds.
		TimeSpan timeSpan = new TimeSpan((DatabaseManager.now - data.startTime) * 10000L);

		string timeString = string.Empty;
		// More than one day shows whole days only. Otherwise hours appear only past one hour,
		// followed by minutes: 90 minutes gives 1H30M AGO, and 2.5 days gives 2D AGO.
		if (timeSpan.TotalDays > 1)
		{
			timeString += Mathf.FloorToInt((float)timeSpan.TotalDays).ToString() + "<color=#808080ff>D</color>";
		}
		else 
		{
			if (timeSpan.TotalHours > 1)
			{
				timeString += timeSpan.Hours.ToString() + "<color=#808080ff>H</color>"; ;
			}
			timeString += timeSpan.Minutes.ToString() + "<color=#808080ff>M</color>";
		}
		attackTimeLabel.text = timeString + " AGO";
	}

	public override void show()
	{
		updateInfo();
		base.show();
	}

	public void onRevenge(GameObject go)
	{
		combatRecordDialog.startRevenge(data);
	}

	public void onReplay(GameObject go)
	{
		combatRecordDialog.startReplay(data);
	}

	public override void hide()
	{
		// The two portrait icons are separate UIIcon objects, so they are hidden explicitly along
		// with the row.
		attackerFBIcon.hide();
		attackerIcon.hide();

		base.hide();
	}

	public override void setCutoff(bool _cutoff, Vector4 _cutoffArea)
	{
		// Forwarded to both portraits so they are clipped by the same area as the row.
		attackerFBIcon.setCutoff(_cutoff, _cutoffArea);
		attackerIcon.setCutoff(_cutoff, _cutoffArea);

		base.setCutoff(_cutoff, _cutoffArea);
	}
}
