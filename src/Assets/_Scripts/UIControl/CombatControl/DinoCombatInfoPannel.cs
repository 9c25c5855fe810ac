/*
 * Shows a dinosaur's combat details: its name, level, attack power, star and rune displays,
 * ability description, HP, and recovery countdown. initialize caches the children and starts the
 * panel hidden. setDino and show fill every field through updateInfo, and while the panel is
 * visible, Update refreshes only the HP text, the HP bar and the recovery time each frame.
 */
using UnityEngine;

public class DinoCombatInfoPannel : UIIcon
{
	private				DatabaseManager 		dbManager;

	private				DinoAbilityDesc			dinoAbilityDesc;
	private 			TextMeshEx 				nameLabel;
	private 			UILabel	 				lvLabel;
	private 			TextMeshEx 				attackPowerLabel;
	private				StarDisplay				starDisplay;
	private				RuneDisplay				runeDisplay;
	private				UILabel 				hpLabel;
	private				UILabel 				hpRecoverTime;
	private 			HealthBar 				hpbar;

	private 			DinoDynamicInfoObject 	dinoInfo;
    
    public void initialize()
	{
		dbManager = DatabaseManager.getRuntime();

		dinoAbilityDesc = transform.Find("DinoAbilityDesc").GetComponent<DinoAbilityDesc>();
		dinoAbilityDesc.initialize();
		nameLabel = transform.Find("Name").GetComponent<TextMeshEx>();
		lvLabel = transform.Find("Level").GetComponent<UILabel>();
		attackPowerLabel = transform.Find("AttackPowerLabel").GetComponent<TextMeshEx>();
		starDisplay = transform.Find("StarDisplay").GetComponent<StarDisplay>();
		runeDisplay = transform.Find("RuneDisplay").GetComponent<RuneDisplay>();
		runeDisplay.initialize();
		hpLabel = transform.Find("HP").GetComponent<UILabel>();
		hpRecoverTime = transform.Find("HPrecoverTime").GetComponent<UILabel>();
		hpbar = transform.Find("HPbar").GetComponent<HealthBar>();
		// The bar starts full; updateInfo later sets it from the dino.
		hpbar.initialize(1.0f);

        hide();
    }

	void Update()
	{
		// There is nothing to refresh while the panel is hidden or no dino is assigned.
		if(isHiding() || dinoInfo == null)
			return;
		
		DinoStaticInfoObject dinoStaticInfo = dbManager.dinoSettings[dinoInfo.staticDataID];
		
		float hp = Dino.getHP(dinoInfo);
		int maxHP = Dino.getMaxHP(dinoInfo, dinoStaticInfo, dbManager);
		// getHP returns a fraction of maxHP: 0.5 with a maxHP of 300 reads HP:150/300.
		hpLabel.text = "HP:" + Mathf.FloorToInt(hp * maxHP) + "/" + maxHP;
		hpbar.setHP(hp);
		
		float recoverTime = Dino.getRecoverTime(dinoInfo);
		// Whole seconds times 1000 give milliseconds, so 12.7 seconds passes 12000; anything up to
		// 0.001 counts as fully recovered and clears the text.
		hpRecoverTime.text = (recoverTime > 0.001f) ? 
			UILabel.getTimeLeftString(Mathf.FloorToInt(recoverTime) * 1000L) : 
				string.Empty;
	}

	public void setDino(DinoDynamicInfoObject dio)
	{
		// Passing the same object again does not refresh the panel; call show to redraw it.
		if(dinoInfo == dio)
			return; 
		
		dinoInfo = dio;
		updateInfo();
	}
	
	private void updateInfo()
	{
		// A null dino blanks and hides the panel.
		if(dinoInfo == null)
		{
			hide();
			return;
		}

		DinoStaticInfoObject dinoStaticInfo = dbManager.dinoSettings[dinoInfo.staticDataID];
		float hp = Dino.getHP(dinoInfo);
		int maxHP = Dino.getMaxHP(dinoInfo, dinoStaticInfo, dbManager);

		dinoAbilityDesc.setDino(dinoInfo);
		// A nickname of default means none was given, so only the species name is shown; otherwise
		// the text reads as the nickname followed by the species name in brackets.
		if(dinoInfo.nickname != "default")
		{
			nameLabel.setText(dinoInfo.nickname + " (" + dbManager.localeString(new object[] {"dinos", dinoInfo.staticDataID, "name"}) + ")");
		}
		else
		{
			nameLabel.setText(dbManager.localeString(new object[] {"dinos", dinoInfo.staticDataID, "name"}));
		}

		lvLabel.text = "LV:" + dinoInfo.level;
		attackPowerLabel.setText(dbManager.localeString(new object[] { "dialogs","powerAttack"}) + 
			Dino.getPower(dinoInfo, dinoStaticInfo, dbManager, dbManager.tribeInfo));
		// The second argument is the number of star levels still to gain: a starLevel of 2 with a
		// maximum of 5 gives show(2, 3).
		starDisplay.show(dinoStaticInfo.starLevel, Dino.getMaxStarLevel(dinoStaticInfo.id, dbManager) - dinoStaticInfo.starLevel);
		runeDisplay.show(dinoInfo.runeID);

		float recoverTime = Dino.getRecoverTime(dinoInfo);
		hpRecoverTime.text = (recoverTime > 0.001f) ? 
			UILabel.getTimeLeftString(Mathf.FloorToInt(recoverTime) * 1000L) : 
				string.Empty;
		hpLabel.text = "HP:" + Mathf.FloorToInt(hp * maxHP).ToString() + "/" + maxHP;
		hpLabel.show();
		hpbar.setHPimmed(hp);
		hpbar.show();
	}
	
	public override void show()
	{
		// With no dino, updateInfo hides the panel and base.show still runs afterwards, leaving
		// the panel visible with cleared labels.
		updateInfo();
		base.show();
	}
	
	public override void hide()
	{
		// Clears the text labels and hides the sub-displays before the base hide runs.
		nameLabel.setText(string.Empty); 
		attackPowerLabel.setText(string.Empty);
		starDisplay.hide();
		runeDisplay.hide();
		hpLabel.hide();
		hpbar.hide();
		base.hide();
	}
}
