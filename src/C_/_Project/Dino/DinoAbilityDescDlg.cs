/*
 * Shows a dinosaur's passive ability, active ability and two soldier icons, each of which opens an
 * info bubble when touched. initialize caches the child components, hooks touch-start handlers and
 * hides the panel. setDino or show then loads icons and localized texts for the current static
 * record through updateInfo. hideAllInfoBubble closes the bubbles together; it runs on hide, and
 * from Update when the primary button is released while the panel is visible and a bubble has been
 * opened.
 */
using UnityEngine;

public class DinoAbilityDesc : UIIcon
{
	
	private DatabaseManager			dbManager;
	private SpriteRenderer			passiveIcon;
	private SpriteRenderer			abilityIcon;
	private SpriteRenderer			soldier1Icon;
	private SpriteRenderer			soldier2Icon;
	private	UIIcon					passiveInfo;
	private	UIIcon					abilityInfo;
	private	TextMeshEx				passiveName;
	private	TextMeshEx				passiveDesc;
	private	TextMeshEx				abilityName;
	private	TextMeshEx				abilityDesc;
	private	SoldierInfoBubble		soldierInfo1;
	private	SoldierInfoBubble		soldierInfo2;
	
	/// <summary>
	/// Set by any show handler that opens a bubble; Update reads it to decide whether a button
	/// release should close the bubbles.
	/// </summary>
	private	bool					isShowingBubble;
	
	/// <summary>
	/// Stays null unless the dynamic overload of setDino was used; updateInfo then passes it to the
	/// soldier bubbles instead of plain soldier IDs.
	/// </summary>
	private DinoDynamicInfoObject	dinoDynamicInfo;
	private	DinoStaticInfoObject	dino;
	
	public	DinoAbilityDesc () {}
	
	/// <summary>
	/// Must run before setDino or show, because it assigns dbManager and every cached child; each
	/// Find path must exist in the hierarchy, or GetComponent is called on null.
	/// </summary>
	public void initialize () {
		
		dbManager = DatabaseManager.getRuntime();
		
		passiveIcon = transform.Find("PassiveIcon").GetComponent<SpriteRenderer>();
		abilityIcon = transform.Find("AbilityIcon").GetComponent<SpriteRenderer>();
		soldier1Icon = transform.Find("SoldierIcon1").GetComponent<SpriteRenderer>();
		soldier2Icon = transform.Find("SoldierIcon2").GetComponent<SpriteRenderer>();
		
		passiveInfo = transform.Find("PassiveInfo").GetComponent<UIIcon>();
		passiveName = transform.Find("PassiveInfo/Name").GetComponent<TextMeshEx>();
		passiveDesc = transform.Find("PassiveInfo/Desc").GetComponent<TextMeshEx>();
		abilityInfo = transform.Find("AbilityInfo").GetComponent<UIIcon>();
		abilityName = transform.Find("AbilityInfo/Name").GetComponent<TextMeshEx>();
		abilityDesc = transform.Find("AbilityInfo/Desc").GetComponent<TextMeshEx>();
		
		soldierInfo1 = transform.Find("SoldierInfo1").GetComponent<SoldierInfoBubble>();
		soldierInfo1.initialize();
		soldierInfo2 = transform.Find("SoldierInfo2").GetComponent<SoldierInfoBubble>();
		soldierInfo2.initialize();
		
		UIEventListener listener;
		
		listener = passiveIcon.GetComponent<UIEventListener>();
		listener.OnTouchStartDelegateList += showPassiveInfo;
		listener = abilityIcon.GetComponent<UIEventListener>();
		listener.OnTouchStartDelegateList += showAbilityInfo;
		listener = soldier1Icon.GetComponent<UIEventListener>();
		listener.OnTouchStartDelegateList += showSoldier1Info;
		listener = soldier2Icon.GetComponent<UIEventListener>();
		listener.OnTouchStartDelegateList += showSoldier2Info;
		
		// Ends hidden, which also closes all four bubbles through the hide override.
		hide();
	}
	
	void Update () {
		
		if(!isHiding() && isShowingBubble && Input.GetMouseButtonUp(0))
			hideAllInfoBubble();
	}
	
	void updateInfo () {
		
		// The ability and soldier paths pad IDs to three digits, so abilityID 7 loads
		// Ability/Icons/Ability_007, while the passive path uses the plain number.
		passiveIcon.sprite = Resources.Load<Sprite>("Ability/Icons/Passive" + dino.passiveAbilityID);
		abilityIcon.sprite = Resources.Load<Sprite>("Ability/Icons/Ability_" + dino.abilityID.ToString("000"));
		soldier1Icon.sprite = Resources.Load<Sprite>("Soldier/Icons/Soldier_" + dino.soldier1ID.ToString("000"));
		soldier2Icon.sprite = Resources.Load<Sprite>("Soldier/Icons/Soldier_" + dino.soldier2ID.ToString("000"));
		
		passiveName.setText(dbManager.localeString("passiveAbilities", dino.passiveAbilityID.ToString(), "name"));
		passiveDesc.setText(dbManager.localeString("passiveAbilities", dino.passiveAbilityID.ToString(), "desc"));
		// The active ability text is keyed by the dino ID, not by abilityID.
		abilityName.setText(dbManager.localeString("dinos", dino.id.ToString(), "ability", "name"));
		abilityDesc.setText(dbManager.localeString("dinos", dino.id.ToString(), "ability", "desc"));
		
		// With a dynamic record, each bubble reads its soldier slot (1 or 2) from that record;
		// without one, the bubbles get only the static soldier IDs.
		if(dinoDynamicInfo != null) {
			soldierInfo1.setData(dinoDynamicInfo, 1);
			soldierInfo2.setData(dinoDynamicInfo, 2);
		}
		else {
			soldierInfo1.setData(dino.soldier1ID);
			soldierInfo2.setData(dino.soldier2ID);
		}
	}
	
	public	void	setDino (DinoDynamicInfoObject dino) {
		dinoDynamicInfo = dino;
		// Resolves the static record from the dinoSettings table by staticDataID, so the static
		// data matches the dynamic record.
		this.dino = dbManager.dinoSettings[dino.staticDataID];
		updateInfo();
	}
	
	public	void	setDino (DinoStaticInfoObject dino) {
		this.dino = dino;
		updateInfo();
	}
	
	public	void	showPassiveInfo (GameObject go) {
		// An ID of 0 or less opens no bubble and leaves isShowingBubble unchanged; the other three
		// handlers follow the same rule.
		if(dino.passiveAbilityID > 0) {
			passiveInfo.show();
			isShowingBubble = true;
		}
	}
	
	public	void	showAbilityInfo (GameObject go) {
		if(dino.abilityID > 0) {
			abilityInfo.show();
			isShowingBubble = true;
		}
	}
	
	public	void	showSoldier1Info (GameObject go) {
		if(dino.soldier1ID > 0) {
			soldierInfo1.show();
			isShowingBubble = true;
		}
	}
	
	public	void	showSoldier2Info (GameObject go) {
		if(dino.soldier2ID > 0) {
			soldierInfo2.show();
			isShowingBubble = true;
		}
	}
	
	private void	hideAllInfoBubble () {
		passiveInfo.hide();
		abilityInfo.hide();
		soldierInfo1.hide();
		soldierInfo2.hide();
	}
	
	/// <summary>
	/// updateInfo reads fields of dino, so a dino must be set before the first show.
	/// </summary>
	public override void show () {
		updateInfo();
		base.show();
	}
	
	public override void hide () {
		hideAllInfoBubble();
		base.hide();
	}
}
