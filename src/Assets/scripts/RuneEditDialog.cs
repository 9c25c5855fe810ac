/*
 * Runs a dialog for equipping and removing the five rune slots of one dino, and shows the HP and
 * ATK bonuses the runes give the dino and its soldiers. open copies the dino's rune IDs into
 * runes, padding with -1 up to five entries, and show redraws the labels through updateInfo. Drags
 * come from a slot (dragFrom 0–4) or from the backpack (dragFrom 5, started and ended by
 * RuneDrager). stopDrag reads the slot under the pointer and starts a confirmation coroutine. That
 * coroutine updates runes, the tribe backpack and dino.runeID together and sends the slot array to
 * the server.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class RuneEditDialog : UIDialog {
	
	private DatabaseManager		dbManager;
	
	private DinoDialogs			dinoDialogs;
	
	private SpriteRenderer		dinoIcon;
	private TextMeshEx			dinoNameLabel;
	private UILabel				dinoHPlabel;
	private UILabel				dinoATKlabel;
	
	private SpriteRenderer		soldier1Icon;
	private SpriteRenderer		soldier2Icon;
	private UILabel				soldierHPlabel;
	private UILabel				soldierATKlabel;
	
	/// <summary>
	/// The slot arrays are matched by index 0–4. Displays, glows and bubbles are assigned in the
	/// inspector; colliders and description texts are looked up in initialize.
	/// </summary>
	public  SpriteRenderer[]	runeSlotDisplays = new SpriteRenderer[5];
	private BoxCollider2D[]		runeSlotColliders = new BoxCollider2D[5];
	public  SpriteRenderer[]	runeSlotGlows = new SpriteRenderer[5];
	public	UIIcon[]			runeInfoBubbles = new UIIcon[5];
	private TextMeshEx[]		runeInfos = new TextMeshEx[5];
	
	private BackpackRuneScrollAdder	runeScrollAdder;
	
	public bool isDragging = false;
	/// <summary>
	/// Holds -1 when no drag is active. stopDrag resets it to -1 after reading it.
	/// </summary>
	private int dragFrom = -1;
	private ItemInfoObject dragItem;
	private Transform runeDrager;
	
	private Dino dino;
	
	/// <summary>
	/// Working copy of the dino's slots, with -1 meaning empty. setRune copies it back to
	/// dino.runeID.
	/// </summary>
	public List<int> runes;
	
	public override void initialize() {
		dbManager = DatabaseManager.getRuntime();
		dinoDialogs = transform.parent.GetComponent<DinoDialogs>();
		
		transform.Find("Title").GetComponent<TextMeshEx>().setText(dbManager.localeString("dialogs", "runeEdit", "title"));
		
		dinoIcon = transform.Find("DinoRuneBG/RuneDinoInfo/DinoIcon").GetComponent<SpriteRenderer>();
		dinoNameLabel = transform.Find("DinoRuneBG/RuneDinoInfo/Name").GetComponent<TextMeshEx>();
		dinoHPlabel = transform.Find("DinoRuneBG/RuneDinoInfo/DinoHP").GetComponent<UILabel>();
		dinoATKlabel = transform.Find("DinoRuneBG/RuneDinoInfo/DinoATK").GetComponent<UILabel>();
		
		soldierATKlabel = transform.Find("DinoRuneBG/RuneSoldierInfo/SoldierATK").GetComponent<UILabel>();
		soldierHPlabel = transform.Find("DinoRuneBG/RuneSoldierInfo/SoldierHP").GetComponent<UILabel>();
		
		transform.Find("DinoRuneBG/Rune").GetComponent<TextMeshEx>().setText(dbManager.localeString("dialogs", "backPack", "rune"));
		transform.Find("DinoRuneBG/Equip").GetComponent<TextMeshEx>().setText(dbManager.localeString("dialogs", "dinoInfo", "equip"));
		
		runeScrollAdder = transform.Find("RuneBG/ScrollField").GetComponent<BackpackRuneScrollAdder>();
		runeScrollAdder.initializingAdder(this);
		
		runeDrager			= transform.Find("RuneDragger");
		
		// All five entries of runeSlotDisplays and runeInfoBubbles must be assigned before
		// initialize runs.
		for (int r = 0; r < 5; r++) {
			runeSlotColliders[r] = runeSlotDisplays[r].GetComponent<BoxCollider2D>();
			runeInfos[r] = runeInfoBubbles[r].transform.Find("Desc").GetComponent<TextMeshEx>();
		}
		
		// Both a tap and a press-end trigger the exit and back actions.
		UIEventListener l = transform.Find("ButtonCancel").GetComponent<UIEventListener>();
		l.OnTapDelegateList += dinoDialogs.exit.turnOn;
		l.OnPressEndDelegateList += dinoDialogs.exit.turnOn;
		
		l = transform.Find("ButtonBack").GetComponent<UIEventListener>();
		l.OnTapDelegateList += dinoDialogs.back.turnOn;
		l.OnPressEndDelegateList += dinoDialogs.back.turnOn;
		
		// Pressing a slot shows its description. Releasing the press, or starting a drag, hides
		// every bubble; drag-start has two handlers, so a drag also closes the bubble its press
		// opened.
		l = runeSlotDisplays[0].GetComponent<UIEventListener>();
		l.OnPressStartDelegateList += showRuneInfo0;
		l.OnPressEndDelegateList += hideAllInfoBubble;
		l.OnDragStartDelegateList += startDragFromSlot0;
		l.OnDragStartDelegateList += hideAllInfoBubble;
		
		l = runeSlotDisplays[1].GetComponent<UIEventListener>();
		l.OnPressStartDelegateList += showRuneInfo1;
		l.OnPressEndDelegateList += hideAllInfoBubble;
		l.OnDragStartDelegateList += startDragFromSlot1;
		l.OnDragStartDelegateList += hideAllInfoBubble;
		
		l = runeSlotDisplays[2].GetComponent<UIEventListener>();
		l.OnPressStartDelegateList += showRuneInfo2;
		l.OnPressEndDelegateList += hideAllInfoBubble;
		l.OnDragStartDelegateList += startDragFromSlot2;
		l.OnDragStartDelegateList += hideAllInfoBubble;
		
		l = runeSlotDisplays[3].GetComponent<UIEventListener>();
		l.OnPressStartDelegateList += showRuneInfo3;
		l.OnPressEndDelegateList += hideAllInfoBubble;
		l.OnDragStartDelegateList += startDragFromSlot3;
		l.OnDragStartDelegateList += hideAllInfoBubble;
		
		l = runeSlotDisplays[4].GetComponent<UIEventListener>();
		l.OnPressStartDelegateList += showRuneInfo4;
		l.OnPressEndDelegateList += hideAllInfoBubble;
		l.OnDragStartDelegateList += startDragFromSlot4;
		l.OnDragStartDelegateList += hideAllInfoBubble;
		
		hide();
	}
	
	void Update() {
		if (dino==null) return;
		
		// Glows are cleared every frame and re-lit only for the slot under the pointer, so the
		// highlight follows the pointer without extra state.
		hideAllGlow();
		
		// runeDrager is parked at local z 30 every frame and moved to the pointer only during a
		// slot drag.
		runeDrager.localPosition = new Vector3(0, 0, 30);
		
		if (isDragging) {
			// A backpack drag only highlights the target slot here. Its icon and its release are
			// handled by RuneDrager, which calls stopDrag.
			if (dragFrom == 5) {
				int mouseSlot = getMouseSlotPos();
				// getMouseSlotPos returns 5 when no slot is under the pointer, and the range check
				// skips that value.
				if (mouseSlot >= 0 && mouseSlot < 5) runeSlotGlows[mouseSlot].enabled = true;
			}
			else {
				runeDrager.position = CameraControl.convertMousePositionToWorld(Input.mousePosition, transform.position.z) + new Vector3(0, 0.6f, -0.4f);
				if (Input.GetMouseButtonUp(0)) {
					stopDrag();
				}
			}
		}
	}

	public void updateInfo() {
		
		if (dino == null) return;
		
		for (int i = 0; i < 5; i++) {
			// Empty slots (-1) also go through getItemIcon. Their description text is left
			// unchanged.
			runeSlotDisplays[i].sprite = dbManager.getItemIcon(runes[i]);
			if (runes[i]>0) runeInfos[i].setText(dbManager.getItemDesc(runes[i]));
		}
		
		// This dinoAtk blessing multiplier scales both attack totals below; the HP totals are not
		// scaled.
		float blessingPower = TribalInfoObject.getBlessingParameter(dbManager.tribeInfo, dbManager, DatabaseManager.BlessingEffect.dinoAtk, 1);
		
		float dinoHPRune = 0;
		float dinoATKRune = 0;
		float soldierHPRune = 0;
		float soldierATKRune = 0;
		
		// The totals are summed from dino.runeID, not from runes, so a change only shows once
		// setRune has copied it over. Negative entries are empty slots, and item types other than
		// the four listed add nothing. Example: two runeOfClaw with parameter 5 and a multiplier
		// of 1.3 give floor(10 × 1.3) = 13 dino ATK.
		for (int r = 0; r < dino.runeID.Count; r++) {
			if (dino.runeID[r] < 0) continue;
			switch ((DatabaseManager.ItemType)dbManager.itemSettings[dino.runeID[r]].type) {
				case DatabaseManager.ItemType.runeOfClaw: 	dinoATKRune += dbManager.itemSettings[dino.runeID[r]].parameter; break;
				case DatabaseManager.ItemType.runeOfScale: 	dinoHPRune += dbManager.itemSettings[dino.runeID[r]].parameter; break;
				case DatabaseManager.ItemType.runeOfShield: soldierHPRune += dbManager.itemSettings[dino.runeID[r]].parameter; break;
				case DatabaseManager.ItemType.runeOfAttack: soldierATKRune += dbManager.itemSettings[dino.runeID[r]].parameter; break;
			}
		}
		dinoATKRune = Mathf.FloorToInt(dinoATKRune * blessingPower);
		soldierATKRune = Mathf.FloorToInt(soldierATKRune * blessingPower);
		
		// The static ID is padded to three digits, so ID 7 loads DinoPick_No007.
		dinoIcon.sprite = Resources.Load<Sprite>("Dino/Icons/DinoPick_No" + dino.staticDataID.ToString("000"));
		dinoNameLabel.setText(dbManager.localeString("dinos", dino.staticDataID.ToString(), "name"));
		
		dinoHPlabel.text = "+" + dinoHPRune.ToString();
		dinoATKlabel.text = "+" + dinoATKRune.ToString();
		
		soldierHPlabel.text = "+" + soldierHPRune.ToString();
		soldierATKlabel.text = "+" + soldierATKRune.ToString();
	}
	
	public void open(bool animated, Dino targetDino) {
		dino = targetDino;
		
		// runes is refilled here, so the dino's own list is changed only through setRune. A dino
		// with two runes gives, for example, {12, 30, -1, -1, -1}. A longer list is kept whole,
		// but only the first five entries are shown.
		runes.Clear();
		runes.AddRange(dino.runeID);
		if (runes.Count < 5) {
			for (int i = runes.Count; i < 5; i++) runes.Add(-1);
		}
		show();
		
		if (animated) gameObject.AddComponent<BouncyEffect>().begin(.4f, 1.5f, 1.5f, .05f, -.1f);
	}
	
	public void close() {
		hide();
	}
	
	public override void show () {
		updateInfo();
		base.show();
	}
	
	public override void hide() {
		hideAllGlow();
		// The dialog's own GameObject is passed only to satisfy the handler's signature.
		hideAllInfoBubble(gameObject);
		base.hide();
	}
	
	public void startDragFromBackpack(ItemInfoObject item) {
		// 5 marks a drag that comes from the backpack rather than from a slot.
		dragFrom = 5;
		dragItem = item;
		isDragging = true;
	}
	
	public void stopDrag() {
		
		int mouseSlot = getMouseSlotPos();
		
		// A backpack rune dropped on slots 0–4 asks to install. Dropped outside every slot (5), it
		// does nothing.
		if (dragFrom == 5) {
			if (mouseSlot < 5) StartCoroutine(confirmInstallRune(mouseSlot, dragItem.type));
		}
		else {
			// A slot rune dropped anywhere except its own slot, including on another slot or
			// outside all slots, asks to remove it. Runes are never moved between slots.
			if (mouseSlot != dragFrom) StartCoroutine(confirmRemoveRune(dragFrom));
		}
		
		// Drag state is cleared at once; the coroutine already started keeps its own copies of the
		// slot and item type.
		isDragging = false;
		dragItem = null;
		dragFrom = -1;
	}
	
	
	
	/// <summary>
	/// Takes one item of this type out of the tribe backpack, and removes the entry when its amount
	/// reaches zero.
	/// </summary>
	private void reduceArune(int type) {
		
		List<ItemInfoObject> backpack = dbManager.tribeInfo.backpack;
		
		ItemInfoObject targetItem = backpack.Find(x=>x.type == type);
		targetItem.amount--;
		if (targetItem.amount == 0) backpack.Remove(targetItem);
	}
	
	/// <summary>
	/// Returns one item of this type to the backpack, creating a new entry with amount 1 when none
	/// exists.
	/// </summary>
	private void addArune(int type) {
		
		List<ItemInfoObject> backpack = dbManager.tribeInfo.backpack;
		
		ItemInfoObject targetItem = backpack.Find(x=>x.type == type);
		if (targetItem != null) targetItem.amount++;
		else							backpack.Add(new ItemInfoObject(type, 1));
	}
	
	private IEnumerator confirmRemoveRune(int removeSlot) {
		
		// Removing a rune costs one soul gem. Without one, the player is offered the shop instead;
		// an answer of 1 opens it.
		if (dbManager.tribeInfo.soulGem < 1) {
			int res = -1;
			yield return StartCoroutine(SystemDialog.yesNoDialog(
				string.Format(dbManager.localeString("dialogs", "notEnoughSoulGem"), 1, dbManager.tribeInfo.soulGem),
				x=>res=x,
				string.Empty,
				string.Empty));
			if (res==1) dinoDialogs.gotoShop.turnOn();
		}
		else {
			int result = -1;
			yield return StartCoroutine(SystemDialog.yesNoDialog(
						dbManager.localeString("dialogs", "confirmRemoveRune"),
						x=>result=x, string.Empty, string.Empty));
			
			if (result == 1) {
				// The order of steps: clear the slot locally, send the full slot array to the
				// server and wait behind the connecting splash, then return the rune to the
				// backpack, charge the gem, sync dino.runeID, refresh the store event and redraw
				// the labels.
				int removeRuneType = runes[removeSlot];
				runes[removeSlot] = -1;
				SystemDialog.showConnectingSplash(.1f);
				yield return StartCoroutine(dbManager.regainRune(dino.id, runes.ToArray()));
				SystemDialog.hideConnectingSplash();
				runeSlotDisplays[removeSlot].sprite = null;
				addArune(removeRuneType);
				
				dbManager.tribeInfo.soulGem--;
				setRune();
				yield return StartCoroutine(dbManager.shop.updateStoreEventWithUI (false,1));				
								
				updateInfo();
			}
		}
	}
	
	private IEnumerator confirmInstallRune(int targetSlot, int runeID) {
		
		int ok = -1;
		// Replacing a filled slot asks for confirmation and names the new rune and the old one. An
		// empty slot installs at once.
		if (runes[targetSlot] > 0)	yield return StartCoroutine(SystemDialog.yesNoDialog(
									string.Format(dbManager.localeString("dialogs", "confirmReplaceRune"),
									getRuneName(runeID), getRuneName(runes[targetSlot]))
									, x=>ok=x, string.Empty, string.Empty));
		else ok = 1;
		
		if (ok == 1) {
			runes[targetSlot] = runeID;
			runeSlotDisplays[targetSlot].sprite = dbManager.getItemIcon(runeID);
			reduceArune(runeID);
			setRune();
			// Unlike removal, the server call is started without waiting, so the slot, backpack
			// and labels update immediately.
			StartCoroutine(dbManager.changeRune(dino.id, runes.ToArray()));
			updateInfo();
			SFXspeaker.play(gameObject, "runes_mosaic");
		}
	}
	
	private string getRuneName(int runeID) {
		ItemStaticInfoObject itemInfo = dbManager.itemSettings[runeID];
		
		string runeName = dbManager.localeString("items", ((DatabaseManager.ItemType)itemInfo.type).ToString(), "name");
		// Types 100–139 get "LV" and their level appended to the localized name.
		if (itemInfo.type >= 100 && itemInfo.type < 140) runeName += "LV" + itemInfo.level.ToString();
		
		return runeName;
	}
	
	private void hideAllGlow() {
		for (int i = 0; i < 5; i++) runeSlotGlows[i].enabled = false;
	}
	
	/// <summary>
	/// Returns the first slot whose collider contains the pointer, or 5 when none does.
	/// </summary>
	private int getMouseSlotPos() {
		int res = 5;
		for (int i = 0; i < 5; i++) {
			if (runeSlotColliders[i].OverlapPoint(CameraControl.convertMousePositionToWorld(Input.mousePosition))) {
				res = i;
				break;
			}
		}
		return res;
	}
	
	private void setRune() {
		dino.runeID.Clear();
		dino.runeID.AddRange(runes);
	}
	
	public void startDragFromSlot0(GameObject go, Vector2 delta) {	startDragOut(0);	}
	
	public void startDragFromSlot1(GameObject go, Vector2 delta) {	startDragOut(1);	}
	
	public void startDragFromSlot2(GameObject go, Vector2 delta) {	startDragOut(2);	}
	
	public void startDragFromSlot3(GameObject go, Vector2 delta) {	startDragOut(3);	}
	
	public void startDragFromSlot4(GameObject go, Vector2 delta) {	startDragOut(4);	}
	
	private void startDragOut(int slot) {
		
		// Empty slots cannot be dragged. dragItem wraps the rune ID as an item with amount 1 for
		// stopDrag.
		if (runes[slot] == -1) return;
		
		dragFrom = slot;
		dragItem = new ItemInfoObject(runes[slot], 1);
		runeDrager.GetComponent<SpriteRenderer>().sprite = dbManager.getItemIcon(runes[slot]);
		isDragging = true;
	}
	
	/// <summary>
	/// The unused delta parameter lets these methods match the press-start delegate. A slot's
	/// bubble opens only while the slot shows an icon.
	/// </summary>
	public void showRuneInfo0(GameObject go, float delta=0) {
		if (runeSlotDisplays[0].sprite != null) runeInfoBubbles[0].show();
	}
	
	public void showRuneInfo1(GameObject go, float delta=0) {
		if (runeSlotDisplays[1].sprite != null) runeInfoBubbles[1].show();
	}
	
	public void showRuneInfo2(GameObject go, float delta=0) {
		if (runeSlotDisplays[2].sprite != null) runeInfoBubbles[2].show();
	}
	
	public void showRuneInfo3(GameObject go, float delta=0) {
		if (runeSlotDisplays[3].sprite != null) runeInfoBubbles[3].show();
	}
	
	public void showRuneInfo4(GameObject go, float delta=0) {
		if (runeSlotDisplays[4].sprite != null) runeInfoBubbles[4].show();
	}
	
	public void hideAllInfoBubble(GameObject go) {
		for (int i = 0; i < 5; i++) {
			runeInfoBubbles[i].hide();
		}
	}
	
	/// <summary>
	/// This overload has the drag signature, so hideAllInfoBubble can be added to
	/// OnDragStartDelegateList.
	/// </summary>
	public void hideAllInfoBubble(GameObject go, Vector2 delta) {
		hideAllInfoBubble(go);
	}
	
}
