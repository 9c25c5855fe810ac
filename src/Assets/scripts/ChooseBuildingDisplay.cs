/*
 * Renders one house type in the build-choice dialog and reports taps to the parent
 * ChooseBuildingDialog. show computes an availability code from the tribe level, the houses
 * already built, the build limits and the coin and soulgem balances. That code then picks active
 * or dimmed styling, the build time and count text, a hint line and the cost display. The code is
 * cached in a field, so a tap passes on the same value the player saw.
 */
using UnityEngine;

public class ChooseBuildingDisplay : UIIcon {
	/// <summary>
	/// Status codes returned by getAvailableType. ok, notEnoughCoin and notEnoughCoinNorSoulgem
	/// still draw the entry as active and leave the button enabled.
	/// </summary>
	public const int ok = 0;
	public const int notEnoughCoin = 1;
	public const int notEnoughCoinNorSoulgem = 2;
	public const int levelLimitReached = 3;
	public const int buildLimitReached = 4;
	public const int locked = 5;

	public DatabaseManager.HouseType type;

	DatabaseManager dbManager;
	ChooseBuildingDialog chooseBuildingDlg;

	SpriteRenderer background;
	UIIcon infoBG;
	TextMeshEx nameLabel;
	TextMeshEx descLabel;
	UILabel timeLabel;
	UILabel builtLabel;
	TextMeshEx hintLabel;
	UIButton button;
	UILabel costLabel;
	UIIcon coinIcon;

	public Sprite backgroundA;
	public Sprite backgroundB;
	public Sprite infoBGa;
	public Sprite infoBGb;
	public Color nameColorA;
	public Color nameColorB;
	public Color descColorA;
	public Color descColorB;

	/// <summary>
	/// Availability computed by the latest show and read by tap.
	/// </summary>
	int available;

	public void initialize() {
		dbManager = DatabaseManager.getRuntime();
		chooseBuildingDlg = transform.parent.GetComponent<ChooseBuildingDialog>();

		transform.Find("NameLabel").GetComponent<TextMeshEx>().setText(dbManager.localeString("dialogs", "tribe", type.ToString()));
		transform.Find("Description").GetComponent<TextMeshEx>().setText(dbManager.localeString("dialogs", "tribe", type.ToString(), "explanation"));


		background = renderer as SpriteRenderer;
		infoBG = transform.Find("InfoBG").GetComponent<UIIcon>();
		nameLabel = transform.Find("NameLabel").GetComponent<TextMeshEx>();
		descLabel = transform.Find("Description").GetComponent<TextMeshEx>();
		timeLabel = transform.Find("TimeLabel").GetComponent<UILabel>();
		builtLabel = transform.Find("BuiltLabel").GetComponent<UILabel>();
		hintLabel = transform.Find("HintLabel").GetComponent<TextMeshEx>();
		button = transform.Find("Button").GetComponent<UIButton>();
		costLabel = transform.Find("Button/CostLabel").GetComponent<UILabel>();
		coinIcon = transform.Find("Button/Gold_Small").GetComponent<UIIcon>();

		button.GetComponent<UIEventListener>().OnTapDelegateList += this.tap;
		button.GetComponent<UIEventListener>().OnPressEndDelegateList += this.tap;

		hide();
	}

	/// <summary>
	/// Checks run in priority order. A zero limit means locked. Next comes a full limit with a
	/// later level that raises it, then a full limit with no such level, and then funds. For
	/// example, limit 2 with 2 built and a later level raising it gives buildLimitReached. Short on
	/// coin but with soulgems covering getSoulgemCost(cost) gives notEnoughCoin. If nothing
	/// matches, the result stays 0, which is ok.
	/// </summary>
	int getAvailableType() {
		int level = dbManager.tribeInfo.tribalLevel;
		int built = countCurrentBuilt();
		int limit = dbManager.buildLimit[level].getLimit(type);
		int nextLevel = getNextBuildLimitLevel();
		int cost = dbManager.houseRequirement[(int)type].resource;
		int scgCost = dbManager.getSoulgemCost(cost);
		int result = 0;
		if (limit == 0) {
			result = ChooseBuildingDisplay.locked;
		}else if (built >= limit && nextLevel >= 0) {
			result = ChooseBuildingDisplay.buildLimitReached;
		}else if(built >= limit && nextLevel < 0){
			result = ChooseBuildingDisplay.levelLimitReached;
		}else if (dbManager.tribeInfo.coin < cost && dbManager.tribeInfo.soulGem < scgCost) {
			result = ChooseBuildingDisplay.notEnoughCoinNorSoulgem;
		}else if (dbManager.tribeInfo.coin < cost) {
			result = ChooseBuildingDisplay.notEnoughCoin;
		}
		
		return result;
	}

	/// <summary>
	/// Walks levels upward until one raises this type's limit above the current one, and returns -1
	/// at the first level with no buildLimit entry. For example, at level 3 with limit 1, if level
	/// 4 keeps 1 and level 5 gives 2, the result is 5.
	/// </summary>
	int getNextBuildLimitLevel() {
		int level = dbManager.tribeInfo.tribalLevel;
		int currentLimit = dbManager.buildLimit[level].getLimit(type);
		
		int nextLevel = level + 1;
		while (true) {
			if (!dbManager.buildLimit.ContainsKey(nextLevel)) {
				nextLevel = -1;
				break;
			}else{
				if (dbManager.buildLimit[nextLevel].getLimit(type) > currentLimit) {
					break;
				}
			}
			nextLevel++;
		}

		return nextLevel;
	}

	int countCurrentBuilt() {
		int count = 0;
		foreach (HouseDynamicInfoObject house in dbManager.tribeInfo.houses) {
			if (house.type == (int)type) {count++;}
		}
		return count;
	}

	public override void show() {
		available = getAvailableType();
		if (available == ChooseBuildingDisplay.ok || available == ChooseBuildingDisplay.notEnoughCoin || available == ChooseBuildingDisplay.notEnoughCoinNorSoulgem) {
			background.sprite = backgroundA;
			(infoBG.renderer as SpriteRenderer).sprite = infoBGa;
			nameLabel.GetComponent<TextMesh>().color = nameColorA;
			descLabel.GetComponent<TextMesh>().color = descColorA;
			timeLabel.GetComponent<TextMesh>().color = new Color(1, 1, 1, 1);
			builtLabel.GetComponent<TextMesh>().color = new Color(1, 1, 1, 1);
			button.enabled = true;
		}else{
			background.sprite = backgroundB;
			(infoBG.renderer as SpriteRenderer).sprite = infoBGb;
			nameLabel.GetComponent<TextMesh>().color = nameColorB;
			descLabel.GetComponent<TextMesh>().color = descColorB;
			timeLabel.GetComponent<TextMesh>().color = new Color(1, 1, 1, 0.75f);
			builtLabel.GetComponent<TextMesh>().color = new Color(1, 1, 1, 0.75f);
			button.enabled = false;
		}

		if (available != ChooseBuildingDisplay.locked) {
			// timeCost is in milliseconds and is converted to ticks for the TimeSpan.
			var t = new System.TimeSpan(dbManager.houseRequirement[(int)type].timeCost * System.TimeSpan.TicksPerMillisecond);
			
			var s = "";
			// Under a minute shows as >1M. Otherwise hours appear only when nonzero and minutes
			// always appear, so 90 minutes gives 1H30M with grey unit letters.
			if (t.TotalMinutes < 1) {
				s = ">1<color=#808080ff>M</color>";
			}else{
				s = "";
				if(t.Hours > 0) {
					s += t.Hours + "<color=#808080ff>H</color>";
				}
				s += t.Minutes + "<color=#808080ff>M</color>";
			}
			timeLabel.text = s;

			int level = dbManager.tribeInfo.tribalLevel;
			// Shows the number built over the limit for the current level, such as 1/3.
			builtLabel.text = countCurrentBuilt().ToString() + "/" + dbManager.buildLimit[level].getLimit(type);

			infoBG.show();
			timeLabel.show();
			builtLabel.show();
		}else{
			infoBG.hide();
			timeLabel.hide();
			builtLabel.hide();
		}

		switch(available) {
		case ChooseBuildingDisplay.ok:
			hintLabel.renderer.enabled = false;
			break;
		case ChooseBuildingDisplay.notEnoughCoin:
			hintLabel.renderer.enabled = false;
			break;
		case ChooseBuildingDisplay.notEnoughCoinNorSoulgem:
			hintLabel.renderer.enabled = false;
			break;
		case ChooseBuildingDisplay.buildLimitReached:
			// These hints fill {0} with the next level that raises the limit. For a locked type,
			// whose current limit is 0, that is the first level with a nonzero limit.
			hintLabel.setText(string.Format(dbManager.localeString("dialogs", "tribe", "buildingUnlock"), getNextBuildLimitLevel()));
			hintLabel.renderer.enabled = true;
			break;
		case ChooseBuildingDisplay.levelLimitReached:
			hintLabel.setText(dbManager.localeString("dialogs", "tribe", "gotBuilingLimit"));
			hintLabel.renderer.enabled = true;
			break;
		case ChooseBuildingDisplay.locked:
			hintLabel.setText(string.Format(dbManager.localeString("dialogs", "tribe", "unlockTribeLevel"), getNextBuildLimitLevel()));
			hintLabel.renderer.enabled = true;
			break;
		}

		// Locked entries replace the coin and price with a grey localized word placed on the
		// button.
		if (available == ChooseBuildingDisplay.locked) {
			coinIcon.hide();
			costLabel.text = dbManager.localeString("dialogs", "tribel", "locked");
			costLabel.color = new Color(0.5f, 0.5f, 0.5f);
			costLabel.transform.localPosition = new Vector3(0, -0.02f, -0.1f);
		} else{
			coinIcon.show();
			costLabel.text = dbManager.houseRequirement[(int)type].resource.ToString();
			if (available == ChooseBuildingDisplay.ok || available == ChooseBuildingDisplay.notEnoughCoin || available == ChooseBuildingDisplay.notEnoughCoinNorSoulgem) {
				(coinIcon.renderer as SpriteRenderer).color = new Color(1, 1, 1, 1);
				costLabel.color = new Color(1, 0.78f, 0, 1);
			}else{
				(coinIcon.renderer as SpriteRenderer).color = new Color(1, 1, 1, 0.75f);
				costLabel.color = new Color(1, 0.78f, 0, 0.75f);
			}
			// Lays out the coin icon and price label together around a point just below and in
			// front of the button.
			UILabel.centerWithIcon(coinIcon, costLabel, button.transform.position + new Vector3(0, -0.02f, -0.1f), 0.08f);
		}
		base.show();
	}

	/// <summary>
	/// Also hides the hint, coin icon, info background and labels, which show toggles one by one.
	/// </summary>
	public override void hide() {
		base.hide();
		hintLabel.GetComponent<UILabel>().hide();
		coinIcon.hide();
		infoBG.hide();
		timeLabel.hide();
		builtLabel.hide();
	}

	/// <summary>
	/// Registered for both tap and press end. Passes the type and the availability cached by the
	/// last show to the dialog.
	/// </summary>
	public void tap(GameObject go) {
		chooseBuildingDlg.selectOne(type, available);
	}
}
