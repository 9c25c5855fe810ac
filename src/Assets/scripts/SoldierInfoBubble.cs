/*
 * Fills an info bubble with a soldier's localized name and description and its attack and HP
 * values, floored to whole numbers. initialize must run first: it finds the labels and hides the
 * bubble. One setData overload takes values that include a dino's bonuses, obtained from
 * PVPSoldierCreateManager. The other reads base values from soldierSettings by soldier ID.
 */
using UnityEngine;

public class SoldierInfoBubble : UIIcon {
	
	private DatabaseManager dbManager;
	
	private TextMeshEx nameLabel;
	private TextMeshEx desc;
	private UILabel dps;
	private UILabel hp;
	
	public void initialize() {
		dbManager = DatabaseManager.getRuntime();
		nameLabel = transform.Find("Name").GetComponent<TextMeshEx>();
		desc = transform.Find("Desc").GetComponent<TextMeshEx>();
		dps = transform.Find("DPS").GetComponent<UILabel>();
		hp = transform.Find("HP").GetComponent<UILabel>();
		
		hide();
	}
	
	public void setData(DinoDynamicInfoObject dinoInfo, int soldier) {
		SoldierInfoObject i = PVPSoldierCreateManager.getSoldierInfoWithBonus(dinoInfo, soldier);
		
		// When no soldier info comes back, the bubble keeps whatever it showed before.
		if (i != null) {
			nameLabel.setText(dbManager.localeString("soldiers", i.type.ToString(), "name"));
			desc.setText(dbManager.localeString("soldiers", i.type.ToString(), "desc"));
			dps.text = Mathf.FloorToInt(i.attackBuff).ToString();
			hp.text = Mathf.FloorToInt(i.hpBuff).ToString();
		}
	}
	
	public void setData(int soldierID) {
		// IDs of 0 or less leave the labels unchanged.
		if (soldierID > 0) {
			nameLabel.setText(dbManager.localeString("soldiers", soldierID.ToString(), "name"));
			desc.setText(dbManager.localeString("soldiers", soldierID.ToString(), "desc"));
			dps.text = Mathf.FloorToInt(dbManager.soldierSettings[soldierID].attackBuff).ToString();
			hp.text = Mathf.FloorToInt(dbManager.soldierSettings[soldierID].hpBuff).ToString();
		}
	}
	
}
