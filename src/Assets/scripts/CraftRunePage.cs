/*
 * Runs the rune upgrade page. A rune dragged from the recipe list can be dropped on the merge area
 * to become the current recipe, and the confirm button turns on the upgradeRune trigger of the
 * house dialogs. Update tints the slot backgrounds while a drag hovers over the area. It changes
 * the confirm button's state only when the recipe or the animation state changes. startDragging
 * and releaseRecipe work as a pair, because releasing does nothing without a drag in progress.
 * upgradeRuneAnim plays the result and ends in reset.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CraftRunePage : UIIcon {

	DatabaseManager dbManager;

	BoxCollider2D acceptRecipeArea;

	SpriteRenderer requiredRune1;
	SpriteRenderer requiredRune2;
	SpriteRenderer resultRune;
	SpriteRenderer runeBG1;
	SpriteRenderer runeBG2;

	UIButton confirmBtn;
	UIIcon coinIcon;
	TextMeshEx coinLabel;

	UpgradeRuneAnim anim;

	Sprite runeBGempty;
	Sprite runeBGred;
	Sprite runeBGgreen;
	Sprite runeBGyellow;

	ItemStaticInfoObject draggingItem = null;
	public ItemStaticInfoObject currentRecipe = null;
	/// <summary>
	/// Starts as a new object rather than null, so the first Update sees a difference from the null
	/// currentRecipe and disables confirm.
	/// </summary>
	ItemStaticInfoObject prvRecipe = new ItemStaticInfoObject();

	public bool isDraging {
		get {return draggingItem != null;}
	}

	public bool isAnimating = false;
	bool prvAnimating = false;

	/// <summary>
	/// Matches the condition Update uses to enable confirm.
	/// </summary>
	public bool isReady {
		get { return currentRecipe != null && !isAnimating; }
	}

	public void initialize() {
		dbManager = DatabaseManager.getRuntime();
		HouseDialogs houseDlgs = transform.parent.GetComponent<EvoWorkshopDialog>().houseDialogs;

		acceptRecipeArea = transform.Find("RuneMergeArea").GetComponent<BoxCollider2D>();

		requiredRune1 = transform.Find("RuneMergeArea/Rune_Required1").GetComponent<SpriteRenderer>();
		requiredRune2 = transform.Find("RuneMergeArea/Rune_Required2").GetComponent<SpriteRenderer>();
		resultRune = transform.Find("RuneMergeArea/Rune_Result").GetComponent<SpriteRenderer>();
		runeBG1 = transform.Find("RuneMergeArea/RuneBG_Required1").GetComponent<SpriteRenderer>();
		runeBG2 = transform.Find("RuneMergeArea/RuneBG_Required2").GetComponent<SpriteRenderer>();

		confirmBtn = transform.Find("RuneMergeArea/Confirm").GetComponent<UIButton>();
		coinIcon = confirmBtn.transform.Find("Gold_Small").GetComponent<UIIcon>();
		coinLabel = confirmBtn.transform.Find("Label").GetComponent<TextMeshEx>();

		anim = transform.Find("RuneMergeArea/RuneUpgradeAnim").GetComponent<UpgradeRuneAnim>();
		
		transform.Find("RuneBG/ScrollField").GetComponent<RuneRecipeScrollAdder>().initializingAdder(this);
		
		runeBGempty = Resources.Load<Sprite>("UI/HouseDialog/Textures/RuneBG_2");
		runeBGred = Resources.Load<Sprite>("UI/HouseDialog/Textures/RuneBG_4");
		runeBGgreen = Resources.Load<Sprite>("UI/HouseDialog/Textures/RuneBG_5");
		runeBGyellow = Resources.Load<Sprite>("UI/HouseDialog/Textures/RuneBG_6");

		transform.Find("Label").GetComponent<TextMeshEx>().setText(dbManager.localeString("dialogs", "craftRune", "upgradeFormula"));
		confirmBtn.transform.Find("Label").GetComponent<TextMeshEx>().setText(dbManager.localeString("dialogs", "craftRune", "upgrade"));
		var listener = confirmBtn.GetComponent<UIEventListener>();
		listener.OnTapDelegateList += houseDlgs.upgradeRune.turnOn;
		listener.OnPressEndDelegateList += houseDlgs.upgradeRune.turnOn;
		hide();
	}

	void Update () {
		// Skips frames before initialize has run.
		if (dbManager == null) {return;}

		if (draggingItem != null && acceptRecipeArea.OverlapPoint(CameraControl.convertMousePositionToWorld(Input.mousePosition))) {
			// Hover tint follows the dragged type: below 120 is red, 120 to 139 is green, and
			// anything else is yellow. Without a hovering drag, both slots show the empty
			// background.
			if (draggingItem.type < 120) {
				runeBG1.sprite = runeBGred;
				runeBG2.sprite = runeBGred;
			}else if (draggingItem.type < 140) {
				runeBG1.sprite = runeBGgreen;
				runeBG2.sprite = runeBGgreen;
			}else {
				runeBG1.sprite = runeBGyellow;
				runeBG2.sprite = runeBGyellow;
			}
		}else{
			runeBG1.sprite = runeBGempty;
			runeBG2.sprite = runeBGempty;
		}

		// Compares against the last applied state, so the button and its colors are rewritten only
		// when something changed.
		if (currentRecipe != prvRecipe || isAnimating != prvAnimating) {
			prvRecipe = currentRecipe;
			prvAnimating = isAnimating;
			if (currentRecipe == null || isAnimating) {
				disableLabeledButton(confirmBtn);
			}else{
				enableLabeledButton(confirmBtn);
			}
		}
	}

	void disableLabeledButton(UIButton btn) {
		btn.enabled = false;
		btn.transform.Find("Label").GetComponent<TextMesh>().color = new Color(1, 1, 1, 0.5f);
		// Both helpers also dim or restore this page's coin icon, whichever button is passed.
		coinIcon.GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 0.5f);
	}
	
	void enableLabeledButton(UIButton btn) {
		btn.enabled = true;
		btn.transform.Find("Label").GetComponent<TextMesh>().color = new Color(1, 1, 1, 1);
		coinIcon.GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 1);
	}

	public void startDragging(ItemStaticInfoObject target) {
		// Drags are ignored while an animation plays, so the recipe cannot change mid-upgrade.
		if (isAnimating) {
			return;
		}
		draggingItem = target;
		currentRecipe = null;
		requiredRune1.sprite = null;
		requiredRune2.sprite = null;
		runeBG1.sprite = runeBGempty;
		runeBG2.sprite = runeBGempty;
		coinLabel.setText(dbManager.localeString("dialogs", "craftRune", "upgrade"));
		coinLabel.transform.localPosition = Vector3.back * 0.1f;
		coinIcon.hide();
		disableLabeledButton(confirmBtn);
	}

	public void releaseRecipe() {
		if (draggingItem == null) {return;}

		if (acceptRecipeArea.OverlapPoint(CameraControl.convertMousePositionToWorld(Input.mousePosition))) {
			// Both required slots show the icon for the recipe's id minus one; recipe id 112 shows
			// the icon for 111 twice.
			requiredRune1.sprite = dbManager.getItemIcon(draggingItem.id - 1);
			requiredRune2.sprite = requiredRune1.sprite;
			currentRecipe = draggingItem;

			SFXspeaker.play(gameObject, "runes_mosaic", 1);
			// The cost is looked up in runeCraftingCosts by the recipe's level and shown in gold
			// beside the coin icon.
			coinLabel.setText("<color=#ffc600ff>" + dbManager.runeCraftingCosts[draggingItem.level] + "</color>");
			coinIcon.show();
			UILabel.centerWithIcon(coinIcon, coinLabel.GetComponent<UILabel>(), confirmBtn.transform.position + Vector3.back * 0.1f, 0.08f);
			enableLabeledButton(confirmBtn);
		}else{
			// Dropping outside the area clears any recipe already placed.
			reset();
		}
		// Cleared in both branches, so Update stops tinting and a second release does nothing.
		draggingItem = null;
	}

	void reset() {
		// Stops any coroutine running on this component, so no pending animation step changes the
		// sprites after the reset.
		StopAllCoroutines();
		isAnimating = false;
		currentRecipe = null;
		requiredRune1.sprite = null;
		requiredRune2.sprite = null;
		resultRune.sprite = null;
		runeBG1.sprite = runeBGempty;
		runeBG2.sprite = runeBGempty;
		coinLabel.setText(dbManager.localeString("dialogs", "craftRune", "upgrade"));
		coinLabel.transform.localPosition = Vector3.back * 0.1f;
		coinIcon.hide();
		disableLabeledButton(confirmBtn);
	}

	/// <summary>
	/// Success waits 2.6 s, swaps the slots for the result icon, then holds 1.2 s. Failure waits
	/// 3.2 s, clears every slot, then holds 0.1 s. Both paths end in reset.
	/// </summary>
	public IEnumerator upgradeRuneAnim(bool isSuccess) {
		isAnimating = true;
		anim.start(isSuccess);
		if (isSuccess) {
			yield return new WaitForSeconds(2.6f);

			requiredRune1.sprite = null;
			requiredRune2.sprite = null;
			// The result icon is type + level - 1, so type 110 at level 2 shows 111. currentRecipe
			// must be set here.
			resultRune.sprite = dbManager.getItemIcon(currentRecipe.type + currentRecipe.level - 1);

			yield return new WaitForSeconds (1.2f);

		}else{
			yield return new WaitForSeconds(3.2f);

			requiredRune1.sprite = null;
			requiredRune2.sprite = null;
			resultRune.sprite = null;

			yield return new WaitForSeconds(0.1f);
		}
		reset();
	}

	/// <summary>
	/// Opening the page always starts from an empty recipe and no running animation.
	/// </summary>
	public override void show() {
		reset();
		base.show();
	}

	public override void hide() {
		reset();
		// Closing also stops the upgrade animation object in addition to the reset.
		anim.stop();
		coinIcon.hide();
		base.hide();
	}
}
