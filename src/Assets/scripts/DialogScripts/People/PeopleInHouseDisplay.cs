/*
 * One slot in a house's people list. It shows one of three states: a hint, an empty slot, or a
 * resident with name, ATK, HP, an ability icon and an animated figure. It works in two settings:
 * with a HouseEditPage, the move button goes to the edit page and the ability icon can be dragged;
 * without one, the move button goes to the people list dialog. Ability popups go to whichever of
 * the two is present. updateInfo keeps the last ID and ignores a repeat call, so show clears that
 * ID to force a refresh. Several methods return early until initialize has set dbManager.
 */
using UnityEngine;
using System.Collections.Generic;

public class PeopleInHouseDisplay : UIIcon {
	DatabaseManager dbManager;
	PeopleManager peopleManager;
	
	HouseEditPage houseEditPage;
	PeopleListDialog peopleListDialog;

	/// <summary>
	/// A negative value selects the hint state. A value that is not a key in peopleManager.people
	/// selects the empty state. Any other value is a resident's key.
	/// </summary>
	public int peopleInfoObjectID { get; private set; }
	
	public List<Sprite> backgrounds = new List<Sprite>();
	public Sprite empty, hint;
	SpriteRenderer bg;
	
	TextMeshEx nameLabel, abilityLabel, hintText; 
	UILabel atk, hp;
	
	UIButton movePeople;
	UIIcon abilityBtn;
	
	bool showPeople;
	Material atlasMaterial;
	People people;
	/// <summary>
	/// The slot position, used to pick a background.
	/// </summary>
	int bgID;
	
	public void initialize(HouseEditPage houseEditPage, PeopleListDialog peopleListDialog, int pos) {
		dbManager = GameObject.Find("Database").GetComponent<DatabaseManager>();
		peopleManager = GameObject.Find("Managers").GetComponent<PeopleManager>();
		
		this.houseEditPage = houseEditPage;
		this.peopleListDialog = peopleListDialog;
		
		bg = renderer as SpriteRenderer;
		bgID = pos;
		
		// -2 serves as the "nothing shown yet" marker. show also uses it.
		peopleInfoObjectID = -2;
		
		nameLabel = transform.Find("Name").GetComponent<TextMeshEx>();
		atk = transform.Find("ATK").GetComponent<UILabel>();
		hp = transform.Find("HP").GetComponent<UILabel>();
		abilityLabel = transform.Find("AbilityName").GetComponent<TextMeshEx>();
		hintText = transform.Find("Hint").GetComponent<TextMeshEx>();

		movePeople = transform.Find("MovePeople").GetComponent<UIButton>();
		people = transform.Find("People").GetComponent<People>();
		
		// This is the loaded material asset itself. setCutoff writes the clipping area onto it, so
		// the area applies to every renderer that shares this material.
		atlasMaterial = Resources.Load<Material>("People/Textures/Avatar_All (Cutoff)");
		
		abilityBtn = transform.Find("Ability").GetComponent<UIIcon>();
		
		UIEventListener listener;
		listener = movePeople.GetComponent<UIEventListener>();
		if(houseEditPage != null)
			listener.OnTapDelegateList += houseEditPage.onTapMovePeopleBtn;
		else
			listener.OnTapDelegateList += onGoToHouse;
		
		listener = abilityBtn.GetComponent<UIEventListener>();
		listener.OnPressStartDelegateList += showAbilityInfo;
		listener.OnPressEndDelegateList += hideAbilityInfo;
		
		// The ability icon can be dragged only when an edit page is present.
		if(houseEditPage != null)
			listener.OnDragStartDelegateList += startDraggingAbility;
		
		hide();
	}

	/// <summary>
	/// The skeleton animation is moved forward by hand, and only while a resident is shown and the
	/// slot is visible.
	/// </summary>
	void Update() {
		if(dbManager == null) // hasn't been initialized
			return;
		
		if(showPeople && !isHiding()) {
			people.sAnim.Update(Time.deltaTime);
		}
	}

	/// <summary>
	/// Returns early for the same ID, so a repeated call does not set the figure up again.
	/// </summary>
	public void updateInfo(int peopleInfoObjectID) {
		if(this.peopleInfoObjectID == peopleInfoObjectID){
			return;
		}
		
		this.peopleInfoObjectID = peopleInfoObjectID;
		
		if(peopleInfoObjectID < 0) {
			bg.sprite = hint;
			bg.enabled = true;
			movePeople.hide();
			nameLabel.GetComponent<UILabel>().hide();
			atk.hide();
			hp.hide();
			// The hint text is formatted with the ID negated. For example, ID -3 puts 3 into the
			// text.
			hintText.setText(string.Format(dbManager.localeString("dialogs", "peopleInHouseDisplayHint"), -1*peopleInfoObjectID));
			hintText.GetComponent<UILabel>().show();
			
			abilityBtn.hide();
			abilityLabel.GetComponent<UILabel>().hide();

			people.GetComponent<Renderer>().enabled = false;
			showPeople = false;
		} else if ( ! peopleManager.people.ContainsKey(peopleInfoObjectID)){
			bg.sprite = empty;
			bg.enabled = true;
			movePeople.hide();
			nameLabel.setText("EMPTY");
			nameLabel.GetComponent<TextMesh>().color = new Color(0.5f, 0.5f, 0.5f, 1);
			nameLabel.GetComponent<UILabel>().show();
			atk.hide();
			hp.hide();
			hintText.GetComponent<UILabel>().hide();
			
			abilityBtn.hide();
			abilityLabel.GetComponent<UILabel>().hide();

			people.GetComponent<Renderer>().enabled = false;
			showPeople = false;
			
		}
		else {
			// The backgrounds repeat in a cycle. For example, bgID 5 with 3 backgrounds gives
			// index 2. The list must hold at least one sprite, because taking a modulo by zero
			// throws.
			bg.sprite = backgrounds[bgID%backgrounds.Count];
			bg.enabled = true;
			movePeople.show();
			this.peopleInfoObjectID = peopleInfoObjectID;
			PeopleInfoObject p = peopleManager.people[peopleInfoObjectID];
			nameLabel.setText(dbManager.getName(p));
			nameLabel.GetComponent<TextMesh>().color = new Color(1f, 1f, 1f, 1);
			nameLabel.GetComponent<UILabel>().show();
			atk.text = "ATK:"+p.atk;
			atk.show();
			hp.text = "HP:"+p.maxHP;
			hp.show();
			hintText.GetComponent<UILabel>().hide();
			
			AbilityInfoObject abilityInfo = dbManager.abilitySettings[p.attackSkill_ID];
			abilityBtn.GetComponent<SpriteRenderer>().sprite = abilityInfo.icon;
			abilityBtn.show();
			abilityLabel.setText(dbManager.localeString("abilities", abilityInfo.id, "name"));
			abilityLabel.GetComponent<UILabel>().show();

			// The figure is set up with the tribe's country, then given the cutoff skin.
			people.initialize(p, dbManager.tribeInfo.country);
			people.applyCutoffSkin();
			people.GetComponent<Renderer>().enabled = true;
			showPeople = true;
		}
	}
	
	/// <summary>
	/// Swaps in -2 so that updateInfo passes its same-ID check and redraws. If the stored ID is
	/// already -2, the check still matches and nothing is redrawn.
	/// </summary>
	public override void show() {
		int peopleInfoObjectIDOld = peopleInfoObjectID;
		peopleInfoObjectID = -2;
		updateInfo(peopleInfoObjectIDOld);
		base.show();
	}
	
	public override void hide() {
		if(dbManager == null) // hasn't been initialized
			return;
		
		movePeople.hide();
		nameLabel.GetComponent<UILabel>().hide();
		atk.hide();
		hp.hide();
		hintText.GetComponent<UILabel>().hide();
		
		abilityBtn.hide();
		abilityLabel.GetComponent<UILabel>().hide();

		showPeople = false;
		people.GetComponent<Renderer>().enabled = false;
		
		base.hide();
	}
	
	/// <summary>
	/// Sends the cutoff to each child widget, then writes the area onto the shared atlas material.
	/// </summary>
	public override void setCutoff(bool _cutoff, Vector4 _cutoffArea) {
		if(dbManager == null) // hasn't been initialized
			return;
		
		base.setCutoff(_cutoff, _cutoffArea);
		movePeople.setCutoff(_cutoff, _cutoffArea);
		
		nameLabel.GetComponent<UILabel>().setCutoff(_cutoff, _cutoffArea);
		atk.setCutoff(_cutoff, _cutoffArea);
		hp.setCutoff(_cutoff, _cutoffArea);
		hintText.GetComponent<UILabel>().setCutoff(_cutoff, _cutoffArea);
		
		abilityBtn.setCutoff(_cutoff, _cutoffArea);
		abilityLabel.GetComponent<UILabel>().setCutoff(_cutoff, _cutoffArea);
		
		atlasMaterial.SetVector("_ClippingArea", _cutoffArea);
	}

	/// <summary>
	/// Looks up the resident from the current ID, so it works only in the resident state, which is
	/// the only state where the ability button is shown. The popup is placed at the ability
	/// button's position.
	/// </summary>
	public void showAbilityInfo(GameObject go, float delta) {
		PeopleInfoObject p = peopleManager.people[peopleInfoObjectID];
		AbilityInfoObject abilityInfo = dbManager.abilitySettings[p.attackSkill_ID];
		
		if(houseEditPage != null)
			houseEditPage.showAbilityInfo(abilityInfo, abilityBtn.transform.position);
		else
			peopleListDialog.showAbilityInfo(abilityInfo, abilityBtn.transform.position);
	}
	
	public void hideAbilityInfo(GameObject go) {
		if(houseEditPage != null)
			houseEditPage.hideAbilityInfo();
		else
			peopleListDialog.hideAbilityInfo();
	}
	
	/// <summary>
	/// Closes the popup before starting a drag of the ability as an ability item.
	/// </summary>
	public void startDraggingAbility(GameObject go, Vector2 delta) {
		if(houseEditPage != null) {
			houseEditPage.hideAbilityInfo();
			
			PeopleInfoObject p = peopleManager.people[peopleInfoObjectID];
			AbilityInfoObject abilityInfo = dbManager.abilitySettings[p.attackSkill_ID];
			
			houseEditPage.startDragging(abilityInfo, HouseItemIcon.abilityItem);
		}
		else
			peopleListDialog.hideAbilityInfo();
	}
	
	/// <summary>
	/// Passes the ID from the People component's data, not peopleInfoObjectID.
	/// </summary>
	public void onGoToHouse(GameObject go) {
		peopleListDialog.onToHouseBtnPressed(people.data.id);
	}
}
