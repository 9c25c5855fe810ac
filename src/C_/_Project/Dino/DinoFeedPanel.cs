/*
 * Drives the feed controls for one dinosaur and switches among three layouts by its HP and healing
 * speed: full health; healing in progress, with soul gem and clover speed-ups; and needing food,
 * with a timer and a coin cost. updateInfo computes the stage, rebuilds the layout only when the
 * stage differs from prvStage, and refreshes costs on every call. The feed and speed-up handlers
 * run coroutines that ask for confirmation where needed, start the server request, adjust the
 * local target and tribe balances, then call updateInfo so the panel reaches its new stage.
 * initialize must run first, and setDino before show.
 */
using UnityEngine;
using System.Collections;

public class DinoFeedPanel : UIIcon {
	
	private DatabaseManager			dbManager;
	
	private ZooEditDialog			zooEditDialog;
	private DinoSelectDialog		dinoSelectDialog;
	
	private	Transform				timeAnchor;
	private	UIIcon					timeIcon;
	private	UILabel					timeLeft;
	
	private	UIButton				feedButton;
	private	UIIcon					costIcon;
	private	UILabel					costLabel;
	private	TextMeshEx				hintLabel;
	
	private	UIButton				soulgemButton;
	private	UIIcon					soulgemIcon;
	private	UILabel					soulgemLabel;
	private	UIButton				cloverButton;
	private	UIIcon					cloverIcon;
	private	UILabel					cloverLabel;
	private	UIIcon					cloverHint;
	private	UILabel					cloverAmount;
	
	private	DinoDynamicInfoObject	target;
	private DinoStaticInfoObject	staticData;
	
	/// <summary>
	/// True only when a zoo edit dialog was passed in; it gates the hint label and shows the clover
	/// balance outside the healing stage.
	/// </summary>
	private	bool					showHint;
	
	/// <summary>
	/// Layout stage last applied (1 full, 2 healing, 3 needs food); -1 forces the next updateInfo
	/// to rebuild the layout.
	/// </summary>
	private	int						prvStage;
	private	int						curStage;
	
	public DinoFeedPanel () { }
	
	public	void	initialize (ZooEditDialog zooEditDialog, DinoSelectDialog dinoSelectDialog) {
		
		dbManager = DatabaseManager.getRuntime();
		
		this.zooEditDialog = zooEditDialog;
		this.dinoSelectDialog = dinoSelectDialog;
		
		showHint = zooEditDialog != null;
		
		timeAnchor = transform.Find("TimeAnchor");
		timeIcon = transform.Find("TimeIcon").GetComponent<UIIcon>();
		timeLeft = transform.Find("TimeLeft").GetComponent<UILabel>();
		
		feedButton = transform.Find("FeedButton").GetComponent<UIButton>();
		costIcon = transform.Find("FeedButton/Icon").GetComponent<UIIcon>();
		costLabel = transform.Find("FeedButton/Label").GetComponent<UILabel>();
		hintLabel = transform.Find("Hint").GetComponent<TextMeshEx>();
		
		soulgemButton = transform.Find("SpeedupSoulgem").GetComponent<UIButton>();
		soulgemIcon = transform.Find("SpeedupSoulgem/Icon").GetComponent<UIIcon>();
		soulgemLabel = transform.Find("SpeedupSoulgem/Label").GetComponent<UILabel>();
		cloverButton = transform.Find("SpeedupClover").GetComponent<UIButton>();
		cloverIcon = transform.Find("SpeedupClover/Icon").GetComponent<UIIcon>();
		cloverLabel = transform.Find("SpeedupClover/Label").GetComponent<UILabel>();
		cloverHint = transform.Find("CloverHint").GetComponent<UIIcon>();
		cloverAmount = transform.Find("CloverHint/Amount").GetComponent<UILabel>();
		// Left-aligned amount text sits beside its icon in the hint layout; centered text is later
		// placed with centerWithIcon in showFeeding.
		cloverAmount.GetComponent<TextMesh>().anchor = showHint ? TextAnchor.MiddleLeft : TextAnchor.MiddleCenter;
		
		UIEventListener listener;
		
		listener = feedButton.GetComponent<UIEventListener>();
		listener.OnTapDelegateList += feed;
		listener.OnPressEndDelegateList += feed;
		listener = soulgemButton.GetComponent<UIEventListener>();
		listener.OnTapDelegateList += speedupSoulgem;
		listener.OnPressEndDelegateList += speedupSoulgem;
		listener = cloverButton.GetComponent<UIEventListener>();
		listener.OnTapDelegateList += speedupClover;
		listener.OnPressEndDelegateList += speedupClover;
	}
	
	public	void	setDino (DinoDynamicInfoObject target) {
		
		// Passing the same target again does nothing, so the layout is kept. A new target resets
		// prvStage, so its stage is applied even if it equals the previous dino's stage.
		if(this.target == null || this.target != target) {
			this.target = target;
			staticData = dbManager.dinoSettings[target.staticDataID];
			prvStage = -1;
			updateInfo();
		}
	}
	
	public	void	updateInfo () {
		
		// Stage order matters: full HP wins even if healingSpeed is still positive, and only a
		// dino below full with no healing running counts as needing food.
		float currentHP = Dino.getHP(target);
		
		if(currentHP >= 1.0f)
			curStage = 1;
		else if(target.healingSpeed > 0.0f)
			curStage = 2;
		else
			curStage = 3;
			
		// Showing and hiding layout elements happens only on a stage change; the value refresh
		// below runs on every call.
		if(curStage != prvStage) {
			switch(curStage) {
			case 1:
				showFeeded();
				break;
			case 2:
				showFeeding();
				break;
			case 3:
				showNeedToFeed();
				break;
			}
			prvStage = curStage;
		}
		
		int cost;
		
		switch(curStage) {
		case 1:	// feed finished
			
			break;
		case 2:	// healing
			
			// The soul gem price is one per started hour of remaining recovery: 5400 s gives 1.5,
			// which rounds up to 2.
			cost = Mathf.CeilToInt(Dino.getRecoverTime(target) / 3600.0f);
			soulgemLabel.text = cost.ToString("0");
			UILabel.centerWithIcon(soulgemIcon, soulgemLabel, soulgemButton.transform.position + Vector3.back * 0.1f, 0.08f);
			// Unaffordable options are disabled and drawn at 0.75 alpha; this branch also
			// re-enables buttons that the speed-up handlers disabled.
			if(dbManager.tribeInfo.soulGem < cost) {
				soulgemButton.enabled = false;
				soulgemLabel.color = new Color(0.7f, 0.39f, 1.0f, 0.75f);
				(soulgemIcon.renderer as SpriteRenderer).color = new Color(1.0f, 1.0f, 1.0f, 0.75f);
			}
			else {
				soulgemButton.enabled = true;
				soulgemLabel.color = new Color(0.7f, 0.39f, 1.0f, 1.0f);
				(soulgemIcon.renderer as SpriteRenderer).color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
			}
			
			// The clover price divides the remaining seconds by cloverToTimeRate and rounds up, so
			// any remainder costs a whole clover.
			cost = Mathf.CeilToInt(Dino.getRecoverTime(target) / dbManager.cloverToTimeRate);
			cloverLabel.text = cost.ToString("0");
			UILabel.centerWithIcon(cloverIcon, cloverLabel, cloverButton.transform.position + Vector3.back * 0.1f, 0.08f);
			if(dbManager.tribeInfo.clover < cost) {
				cloverButton.enabled = false;
				cloverLabel.color = new Color(0.87f, 1.0f, 0.74f, 0.75f);
				(cloverIcon.renderer as SpriteRenderer).color = new Color(1.0f, 1.0f, 1.0f, 0.75f);
			}
			else {
				cloverButton.enabled = true;
				cloverLabel.color = new Color(0.87f, 1.0f, 0.74f, 1.0f);
				(cloverIcon.renderer as SpriteRenderer).color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
			}
			
			break;
		case 3:	// need to feed
			
			// The remaining feed time and the coin cost are recomputed on every call in this
			// stage, so the labels follow the current target values.
			timeLeft.text = getFeedTimeString();
			UILabel.centerWithIcon(timeIcon, timeLeft, timeAnchor.position, 0.08f);
			
			cost = Dino.getFeedCost(target, staticData);
			costLabel.text = cost.ToString();
			UILabel.centerWithIcon(costIcon, costLabel, feedButton.transform.position + Vector3.back * 0.1f, 0.08f);
			
			break;
		}
	}
	
	private void	showFeeded () {
		timeLeft.hide();
		timeIcon.hide();
		
		if(showHint) {
			hintLabel.setText(dbManager.localeString("dialogs", "dinoInfo", "readyForBattle"));
			hintLabel.transform.localPosition = feedButton.transform.localPosition + Vector3.up * 0.38f;
			hintLabel.GetComponent<UIComponent>().show();
		}
		
		// The feed button stays visible but disabled, showing a zero cost with its icon placed
		// 0.14 left of the label's left edge.
		costLabel.text = "0";
		costLabel.color = new Color(1.0f, 0.78f, 0.0f, 0.75f);
		costIcon.transform.position =
			new Vector3(costLabel.renderer.bounds.min.x - 0.14f, costIcon.transform.position.y, costIcon.transform.position.z);
		(costIcon.renderer as SpriteRenderer).color = new Color(1.0f, 1.0f, 1.0f, 0.75f);
		feedButton.enabled = false;
		feedButton.show();
		
		soulgemButton.hide();
		cloverButton.hide();
		
		if(showHint) {
			cloverAmount.text = dbManager.tribeInfo.clover.ToString("0");
			cloverHint.show();
		}
		else {
			cloverHint.hide();
		}
	}
	
	private void	showFeeding () {
		timeLeft.hide();
		timeIcon.hide();
		
		if(showHint) {
			hintLabel.setText(dbManager.localeString("dialogs", "dinoInfo", "speedUpWithCloverOrSoulGem"));
			hintLabel.transform.localPosition = soulgemButton.transform.localPosition + Vector3.up * 0.38f;
			hintLabel.GetComponent<UIComponent>().show();
		}
		
		feedButton.hide();
		
		// Resets the soul gem button to its enabled look; the stage 2 branch of updateInfo then
		// applies the real affordability state in the same call.
		soulgemButton.enabled = true;
		soulgemLabel.color = new Color(0.7f, 0.39f, 1.0f, 1.0f);
		(soulgemIcon.renderer as SpriteRenderer).color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
		soulgemButton.show();
		cloverButton.show();
		
		cloverAmount.text = dbManager.tribeInfo.clover.ToString("0");
		cloverHint.show();
		// Without hints, the clover balance is centered with its icon, and the group is moved left
		// of the clover button by the text width plus 0.8 and down by 0.02.
		if(!showHint) {
			UILabel.centerWithIcon(cloverHint.transform.Find("Icon").GetComponent<UIIcon>(), cloverAmount, cloverHint.transform.position, 0.08f);
			cloverHint.transform.position =
				cloverButton.transform.position - new Vector3(cloverAmount.GetComponent<Renderer>().bounds.size.x + 0.8f, 0.02f, 0.0f); 
		}
	}
	
	private void	showNeedToFeed () {
		timeLeft.show();
		timeIcon.show();
		
		// The hint label is hidden in this stage whether or not showHint is set.
		hintLabel.GetComponent<UIComponent>().hide();
		
		feedButton.enabled = true;
		costLabel.color = new Color(1.0f, 0.78f, 0.0f, 1.0f);
		(costIcon.renderer as SpriteRenderer).color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
		feedButton.show();
		
		soulgemButton.hide();
		cloverButton.hide();
		
		if(showHint) {
			cloverAmount.text = dbManager.tribeInfo.clover.ToString("0");
			cloverHint.show();
		}
		else {
			cloverHint.hide();
		}
	}
	
	private	string	getFeedTimeString () {
		
		float	seconds = Dino.getFeedTime(target, staticData);
		
		// Under one second, a fixed one-second label is shown instead of formatting zero.
		if(seconds < 1.0f)
			return "1<color=#808080ff>S</color>";
		
		// Whole seconds become milliseconds as a long, so 90.7 s gives 90000; the long multiply
		// keeps large values from overflowing int.
		return UILabel.getTimeCostString(Mathf.FloorToInt(seconds) * 1000L, "HMS");
	}
	
	public override void show () {
		prvStage = -1;
		updateInfo();
		base.show();
	}
	
	/// <summary>
	/// Hides each child element on its own before hiding the panel itself.
	/// </summary>
	public override void hide () {
		timeIcon.hide();
		timeLeft.hide();
		feedButton.hide();
		hintLabel.GetComponent<UIComponent>().hide();
		soulgemButton.hide();
		cloverButton.hide();
		cloverHint.hide();
		
		base.hide();
	}
	
	/// <summary>
	/// Both tap and press-end call this, and each call starts its own coroutine.
	/// </summary>
	public	void	feed (GameObject go) {
		StartCoroutine(feedAnim());
	}
	
	IEnumerator	feedAnim () {
		
		// Coins are the default payment; soulgemCost is the soul gem equivalent of the coin cost,
		// from getSoulgemCost.
		int cost = Dino.getFeedCost(target, staticData);
		int soulgemCost = dbManager.getSoulgemCost(cost);
		int resourceType = 1;
		int ok = -1;
		
		// When neither coins nor gems are enough, the yes/no dialog shows the gem price and the
		// current balance. Confirming opens the shop of whichever parent dialog was given, and the
		// feed is abandoned either way.
		if(dbManager.tribeInfo.coin < cost && dbManager.tribeInfo.soulGem < soulgemCost) {
			
			yield return StartCoroutine(SystemDialog.yesNoDialog(
				string.Format(dbManager.localeString("dialogs", "notEnoughCoinNorSoulgem"), soulgemCost, dbManager.tribeInfo.soulGem),
				(int result) => {ok = result;}, string.Empty, string.Empty));
			
			if(ok == 1) {
				if(zooEditDialog != null)
					zooEditDialog.openShop();
				else
					dinoSelectDialog.openShop();
			}
			
			yield break;
		}
		else if(dbManager.tribeInfo.coin < cost) {
			
			// Coins short but gems enough: paying with gems needs confirmation, and declining ends
			// the coroutine with nothing changed.
			yield return StartCoroutine(SystemDialog.confirmSpendSoulgemDialog(dbManager.localeString("dialogs", "confirmFeedDinoWithSoulgem"),
																				soulgemCost,
																				(int result) => {ok = result;}));
			
			if(ok == 1) {
				resourceType = 2;
				cost = soulgemCost;
			}
			else {
				yield break;
			}
		}
		
		// The target is marked as healing locally before the server request, so the final
		// updateInfo can move to the healing stage without waiting for a reply.
		target.startHealingTime = DatabaseManager.now;
		target.healingSpeed = Dino.getHealingSpeed(target, staticData);
		
		// Not yielded: the server request runs alongside the rest of this coroutine, while the
		// balance is reduced locally.
		StartCoroutine(dbManager.dinoFeeding(target.id, resourceType, cost));
		
		if(resourceType == 1) {
			dbManager.tribeInfo.coin -= cost;
		}
		else {
			dbManager.tribeInfo.soulGem -= cost;
			// Only gem spending reports to the shop event update, and it is awaited before the
			// refresh.
			yield return StartCoroutine(dbManager.shop.updateStoreEventWithUI(false, cost));
		}
		
		updateInfo();
	}
	
	public	void	speedupSoulgem (GameObject go) {
		// Both speed-up buttons stay disabled until the coroutine's final updateInfo evaluates
		// them again, which blocks repeated requests.
		soulgemButton.enabled = false;
		cloverButton.enabled = false;
		StartCoroutine(speedupSoulgemAnim());
	}
	
	IEnumerator	speedupSoulgemAnim () {
		
		// The price is taken before the dialog opens, using the same hourly rounding as the
		// displayed label.
		int cost = Mathf.CeilToInt(Dino.getRecoverTime(target) / 3600.0f);
		int result = -1;
		
		yield return StartCoroutine(SystemDialog.confirmSpendSoulgemDialog(dbManager.localeString("dialogs", "confirmSpeedupHealing"),
																			cost,
																			(int r) => {result = r;}));
		
		// Only a confirmed result contacts the server. The splash covers the awaited request;
		// afterwards the target is set to full HP with no healing, which updateInfo shows as stage
		// 1.
		if(result == 1) {
			SystemDialog.showConnectingSplash(0.1f);
			yield return StartCoroutine(dbManager.speedDinoHealing(target.id, false));
			
			SystemDialog.hideConnectingSplash();
			target.hp = 1.0f;
			target.startHealingTime = DatabaseManager.now;
			target.healingSpeed = 0.0f;
			
			dbManager.tribeInfo.soulGem -= cost;
			yield return StartCoroutine(dbManager.shop.updateStoreEventWithUI(false, cost));
		}
		
		updateInfo();
	}
	
	public	void	speedupClover (GameObject go) {
		soulgemButton.enabled = false;
		cloverButton.enabled = false;
		StartCoroutine(speedupCloverAnim());
	}
	
	IEnumerator	speedupCloverAnim () {
		
		// The clover speed-up has no confirmation dialog and goes straight to the server with the
		// clover flag set.
		int cost = Mathf.CeilToInt(Dino.getRecoverTime(target) / dbManager.cloverToTimeRate);
		
		SystemDialog.showConnectingSplash(0.1f);
		yield return StartCoroutine(dbManager.speedDinoHealing(target.id, true));

		SystemDialog.hideConnectingSplash();
		target.hp = 1.0f;
		target.startHealingTime = DatabaseManager.now;
		target.healingSpeed = 0.0f;
		
		dbManager.tribeInfo.clover -= cost;
		
		updateInfo();
	}
}
