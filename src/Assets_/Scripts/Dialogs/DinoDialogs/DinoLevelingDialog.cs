/*
 * Shows a before-and-after preview of leveling one dino by feeding it the tribute dinos picked by
 * the player. The "Before" column shows the target's current level, XP, HP, DPS, soul level and
 * power. The "After" column shows the same values on the dino projected by Dino.gainExp, with a
 * green "(+n)" suffix wherever a value rises. open stores the target and tribute IDs and then
 * calls show, which runs updateInfo, so both must be assigned before the dialog appears.
 * updateInfo also leaves expGain, soulLvGain and cost in public fields, and the buttons only fire
 * triggers on the parent DinoDialogs.
 */
using UnityEngine;
using System.Collections.Generic;

public class DinoLevelingDialog : UIDialog {
	public SpriteRenderer targetDinoIcon;
	public SpriteRenderer[] tributeDinoIcons;
	public UIComponent tributeDinoHint;

	private DatabaseManager dbManager;
	private DinoDialogs dinoDialogs;

	private TextMeshEx nameB, nameA;
	private UILabel lvB, lvA, xpB, xpA;
	private HealthBar xpbarB, xpbarA;
	private UILabel hpB, hpA, dpsB, dpsA;
	private TextMeshEx soulLvB, soulLvA;
	private TextMeshEx powerB, powerA;

	private UIButton confirmBtn;
	private UIIcon coinIcon;
	private UILabel costLabel;

	// Settings
	public DinoDynamicInfoObject targetDino;
	/// <summary>
	/// Instance ids, matched against dino.id in tribeInfo rather than static ids; entry i is drawn
	/// in tributeDinoIcons[i].
	/// </summary>
	public List<int> tributeDinoIDs = new List<int>();

	/// <summary>
	/// Recomputed by each updateInfo. soulLvGain ends as the gain left after the cap of 20. When no
	/// level-up happens, expGain ends as the exp actually added.
	/// </summary>
	public int expGain, soulLvGain;

	/// <summary>
	/// Set to twice the raw exp total before any clamping; for example, tributes worth 150 exp cost
	/// 300.
	/// </summary>
	public int cost;
	
	public override void initialize () {
		// Setup instance variables
		dbManager = DatabaseManager.getRuntime();
		// The dialog must sit under a DinoDialogs object, because every listener below fires one
		// of its triggers.
		dinoDialogs = transform.parent.GetComponent<DinoDialogs>();

		nameB = transform.Find("MergeDinoInfo(Before)/Name").GetComponent<TextMeshEx>();
		nameA = transform.Find("MergeDinoInfo(After)/Name").GetComponent<TextMeshEx>();
		lvB = transform.Find("MergeDinoInfo(Before)/Level").GetComponent<UILabel>();
		lvA = transform.Find("MergeDinoInfo(After)/Level").GetComponent<UILabel>();
		xpB = transform.Find("MergeDinoInfo(Before)/XP").GetComponent<UILabel>();
		xpA = transform.Find("MergeDinoInfo(After)/XP").GetComponent<UILabel>();
		hpB = transform.Find("MergeDinoInfo(Before)/HP").GetComponent<UILabel>();
		hpA = transform.Find("MergeDinoInfo(After)/HP").GetComponent<UILabel>();
		dpsB = transform.Find("MergeDinoInfo(Before)/DPS").GetComponent<UILabel>();
		dpsA = transform.Find("MergeDinoInfo(After)/DPS").GetComponent<UILabel>();
		soulLvB = transform.Find("MergeDinoInfo(Before)/SoulLevel").GetComponent<TextMeshEx>();
		soulLvA = transform.Find("MergeDinoInfo(After)/SoulLevel").GetComponent<TextMeshEx>();
		powerB = transform.Find("MergeDinoInfo(Before)/Power").GetComponent<TextMeshEx>();
		powerA = transform.Find("MergeDinoInfo(After)/Power").GetComponent<TextMeshEx>();

		confirmBtn = transform.Find("ConfirmButton").GetComponent<UIButton>();
		coinIcon = transform.Find("ConfirmButton/Coin").GetComponent<UIIcon>();
		costLabel = transform.Find("ConfirmButton/Label").GetComponent<UILabel>();

		xpbarB = transform.Find("MergeDinoInfo(Before)/XPBar").GetComponent<HealthBar>();
		// Both bars are initialized with 1f, and updateInfo later feeds each one a fraction from 0
		// to 1.
		xpbarB.initialize(1f);
		xpbarA = transform.Find("MergeDinoInfo(After)/XPBar").GetComponent<HealthBar>();
		xpbarA.initialize(1f);

		// Localize
		transform.Find("Title").GetComponent<TextMeshEx>().
			setText(dbManager.localeString("dialogs", "leveling", "title"));

		transform.Find("TributeDinoArea/ChooseDinoHint/Hint1").GetComponent<TextMeshEx>().
			setText(dbManager.localeString("dialogs", "leveling", "hint1"));
		transform.Find("TributeDinoArea/ChooseDinoHint/Hint2").GetComponent<TextMeshEx>().
			setText(dbManager.localeString("dialogs", "leveling", "hint2"));

		// Setup event listeners
		UIEventListener eventListener = transform.Find("ButtonCancel")
			.GetComponent<UIEventListener>();
		eventListener.OnTapDelegateList += dinoDialogs.exit.turnOn;
		eventListener.OnPressEndDelegateList += dinoDialogs.exit.turnOn;

		eventListener = transform.Find("ButtonBack").GetComponent<UIEventListener>();
		eventListener.OnTapDelegateList += dinoDialogs.back.turnOn;
		eventListener.OnPressEndDelegateList += dinoDialogs.back.turnOn;

		eventListener = transform.Find("TributeDinoArea").GetComponent<UIEventListener>();
		// Tapping the tribute area fires selectTributeDino instead of acting here.
		eventListener.OnTapDelegateList += dinoDialogs.selectTributeDino.turnOn;
		eventListener.OnPressEndDelegateList += dinoDialogs.selectTributeDino.turnOn;

		eventListener = confirmBtn.GetComponent<UIEventListener>();
		eventListener.OnTapDelegateList += dinoDialogs.confirmLeveling.turnOn;
		eventListener.OnPressEndDelegateList += dinoDialogs.confirmLeveling.turnOn;

		// Starts hidden; updateInfo needs targetDino, so it only runs once open supplies one.
		hide();
	}

	public void open(bool animated, DinoDynamicInfoObject targetDino, int[] tributeDinoIDs) {
		this.targetDino = targetDino;
		// Clear and AddRange fill the existing list rather than keeping the caller's array.
		this.tributeDinoIDs.Clear();
		this.tributeDinoIDs.AddRange(tributeDinoIDs);
		show();

		if (animated) {
			gameObject.AddComponent<BouncyEffect>().begin(0.4f, 1.5f, 1.5f, 0.05f, -0.1f);
			SFXspeaker.play(gameObject, "SE_Fuse", 0.5f);
		}
	}

	public void updateInfo() {
		// These static settings serve both columns, so HP, ATK and power after leveling use the
		// target's static record.
		DinoStaticInfoObject sourceDSIO = dbManager.dinoSettings[targetDino.staticDataID];

		int maxExp = Dino.getMaxExp(targetDino, sourceDSIO);
		int maxHP = Dino.getMaxHP(targetDino, sourceDSIO, dbManager);
		int atk = Dino.getAtk(targetDino, sourceDSIO, dbManager, dbManager.tribeInfo);
		int powerLv = Dino.getPower(targetDino, sourceDSIO, dbManager, dbManager.tribeInfo);
		// At max level the XP text reads MAX and the bar is drawn full.
		bool isMaxLevel = targetDino.level >= sourceDSIO.maxLevel;

		nameB.setText(dbManager.localeString("dinos", sourceDSIO.id, "name"));
		lvB.text = "LV:" + targetDino.level;
		xpB.text = "XP:" + (isMaxLevel ? "MAX" : (targetDino.exp + "/" + maxExp));
		// Example: exp 30 of maxExp 120 gives a bar fraction of 0.25.
		xpbarB.setHPimmed(isMaxLevel ? 1f : (float)targetDino.exp / (float)maxExp);
		hpB.text = "HP:" + maxHP;
		dpsB.text = "DPS:" + atk;
		soulLvB.setText(dbManager.localeString("dialogs", "soulLevel") + targetDino.soulLevel);
		powerB.setText(dbManager.localeString("dialogs", "powerAttack") + powerLv);

		expGain = 0;
		soulLvGain = 0;
		// Tributes missing from tribeInfo add nothing. Each found one adds its provided exp, and
		// adds one soul level if it shares the target's evolution group or has static id 999.
		for (int i = 0; i < tributeDinoIDs.Count; i++) {
			DinoDynamicInfoObject tDino = dbManager.tribeInfo.dinos.Find(x => x.id == tributeDinoIDs[i]);
			if (tDino != null) {
				expGain += Dino.getProvidedExp(tDino, dbManager);
				if (Dino.isSameEvoGroup(sourceDSIO.id, tDino.staticDataID, dbManager) ||
					tDino.staticDataID == 999) {
					soulLvGain++;
				}
			}
		}

		cost = expGain * 2;

		// The projected dino; the comparisons below use the before values already computed from
		// targetDino.
		DinoDynamicInfoObject expectedDino = Dino.gainExp(targetDino, sourceDSIO, dbManager, expGain);
		expectedDino.soulLevel += soulLvGain;
		// Caps soul level at 20 and shrinks the shown gain to match. Example: 18 plus 4 gives 22,
		// so the gain becomes 2 and the level 20.
		if (expectedDino.soulLevel > 20) {
			soulLvGain -= expectedDino.soulLevel - 20;
			expectedDino.soulLevel = 20;
		}
		// Without a level change, expGain becomes the exp actually added. Example: 30 before and
		// 80 after gives 50.
		if (expectedDino.level == targetDino.level) {
			expGain = expectedDino.exp - targetDino.exp;
		}
		
		int maxExp2 = Dino.getMaxExp(expectedDino, dbManager.dinoSettings[expectedDino.staticDataID]);
		int maxHP2 = Dino.getMaxHP(expectedDino, sourceDSIO, dbManager);
		int atk2 = Dino.getAtk(expectedDino, sourceDSIO, dbManager, dbManager.tribeInfo);
		int powerLv2 = Dino.getPower(expectedDino, sourceDSIO, dbManager, dbManager.tribeInfo);
		isMaxLevel = expectedDino.level >= sourceDSIO.maxLevel;

		nameA.setText(dbManager.localeString("dinos", sourceDSIO.id, "name"));
		// Rich-text color tags add a suffix only when the value rises; level 5 to 7 reads
		// "LV:7(+2)".
		lvA.text = "LV:" + expectedDino.level + (
			expectedDino.level > targetDino.level ? "<color=#30a930ff>(+" + (expectedDino.level - targetDino.level) + ")</color>" : string.Empty);
		xpA.text = "XP:" + (isMaxLevel ? "MAX" : (expectedDino.exp + "/" + maxExp2));
		xpbarA.setHPimmed(isMaxLevel ? 1f : (float)expectedDino.exp / (float)maxExp2);
		hpA.text = "HP:" + maxHP2 + (maxHP2 > maxHP ? "<color=#30a930ff>(+" + (maxHP2 - maxHP) + ")</color>" : string.Empty);
		dpsA.text = "DPS:" + atk2 + (atk2 > atk ? "<color=#30a930ff>(+" + (atk2 - atk) + ")</color>" : string.Empty);
		soulLvA.setText(dbManager.localeString("dialogs", "soulLevel") + expectedDino.soulLevel + (
			soulLvGain > 0 ? "<color=#30a930ff>(+" + soulLvGain + ")</color>" : string.Empty));
		powerA.setText(dbManager.localeString("dialogs", "powerAttack") + powerLv2 + (
			powerLv2 > powerLv ? "<color=#30a930ff>(+" + (powerLv2 - powerLv) + ")</color>" : string.Empty));

		// Static id padded to three digits, so id 7 loads "DinoPick_No007".
		targetDinoIcon.sprite = Resources.Load<Sprite>("Dino/Icons/DinoPick_No" + sourceDSIO.id.ToString("000"));

		for (int i = 0; i < tributeDinoIDs.Count; i++) {
			int dinoID = dbManager.tribeInfo.dinos.Find(x => x.id == tributeDinoIDs[i]).staticDataID;
			tributeDinoIcons[i].sprite = Resources.Load<Sprite>("Dino/Icons/DinoPick_No" + dinoID.ToString("000"));
		}
		// With fewer than five tributes the empty slots are cleared and the hint moves to the
		// first empty slot. Example: with 2 tributes, slots 2 to 4 are cleared and the hint sits
		// on slot 2.
		if (tributeDinoIDs.Count < 5) {
			for (int i = tributeDinoIDs.Count; i < 5; i++) {
				tributeDinoIcons[i].sprite = null;
			}
			tributeDinoHint.transform.localPosition = tributeDinoIcons[tributeDinoIDs.Count].transform.localPosition;
			tributeDinoHint.show();
		}
		else {
			tributeDinoHint.hide();
		}

		costLabel.text = cost.ToString();
		// Placed after the text is set, so the coin lands 0.16 units left of the label's new left
		// edge.
		coinIcon.transform.position = new Vector3(
			costLabel.renderer.bounds.min.x - 0.16f,
			costLabel.transform.position.y,
			costLabel.transform.position.z);

		// With no tributes, confirm is disabled and the cost and coin fade to 75% alpha.
		if (tributeDinoIDs.Count == 0) {
			confirmBtn.enabled = false;
			// Colorings
			costLabel.color = new Color(1f, 0.78f, 0f, 0.75f);
			(coinIcon.renderer as SpriteRenderer).color = new Color(1f, 1f, 1f, 0.75f);
		}
		else {
			confirmBtn.enabled = true;
			// Colorings
			costLabel.color = new Color(1f, 0.78f, 0f, 1f);
			(coinIcon.renderer as SpriteRenderer).color = new Color(1f, 1f, 1f, 1f);
		}
	}

	public void close() {
		hide();
	}

	/// <summary>
	/// Refreshes before base.show, so the dialog never appears with stale values.
	/// </summary>
	public override void show() {
		updateInfo();
		xpbarB.show();
		xpbarA.show();
		base.show();
	}

	/// <summary>
	/// The bars and hint are hidden explicitly before the base dialog hides.
	/// </summary>
	public override void hide() {
		xpbarB.hide();
		xpbarA.hide();
		tributeDinoHint.hide();
		base.hide();
	}
}
