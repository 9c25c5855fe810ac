
/*
 * Shows one dino from the backpack on the exchange page: its icon, name, star level and ability
 * text, plus either a piece-count progress bar or an exchange button. setData accepts only dino
 * item types and then refreshes, and show refreshes again from the stored item. Pressing exchange
 * passes the stored item back to the owning page, which decides whether it goes on to the dialog.
 */
using UnityEngine;

public class MarketDinoExchangeDisplay : UIIcon {
	// database manager
	private DatabaseManager dbManager;

	// page
	private MarketDinoExchangePage dinoExchangePage;

	// child components
	private ItemDisplay icon;		// dino icon
	private TextMeshEx dinoNameLabel;
	private StarDisplay starDisplay;	// dino star level display

	private DinoAbilityDesc dinoAbilityDesc;

	private HealthBar progressBar;		// how many dino pieces the user has collected
	private UILabel progressLabel;
	private UIButton exchangeBtn;

	// underline info
	private ItemInfoObject data;

	public void initialize(MarketDinoExchangePage dinoExchangePage) {
		dbManager = DatabaseManager.getRuntime();

		this.dinoExchangePage = dinoExchangePage;

		icon = transform.Find("ItemDisplay").GetComponent<ItemDisplay>();
		icon.initialize(false);

		dinoNameLabel = transform.Find("DinoName").GetComponent<TextMeshEx>();

		starDisplay = transform.Find("StarDisplay").GetComponent<StarDisplay>();

		dinoAbilityDesc = transform.Find("DinoAbilityDesc").GetComponent<DinoAbilityDesc>();
		dinoAbilityDesc.initialize();
		
		progressBar = transform.Find("ProgressBar").GetComponent<HealthBar>();
		progressBar.initialize(1f);
		progressLabel = transform.Find("ProgressLabel").GetComponent<UILabel>();
		exchangeBtn = transform.Find("ExchangeBtn").GetComponent<UIButton>();

		exchangeBtn.transform.Find("Label").GetComponent<TextMeshEx>()
			.setText(dbManager.localeString("dialogs", "shop", "exchange"));

		UIEventListener listener = exchangeBtn.GetComponent<UIEventListener>();
		listener.OnTapDelegateList += onExchangeBtnPressed;
		listener.OnPressEndDelegateList += onExchangeBtnPressed;
	}

	/// <summary>
	/// Only item types from 1000 up to 1999 are accepted; any other type is ignored, and the
	/// previously stored item and its display stay as they were.
	/// </summary>
	public void setData(ItemInfoObject data) {
		// check if dino
		if (1000 <= data.type && data.type < 2000) {
			this.data = data;
			updateInfo();
		}
	}

	private void updateInfo() {
		if (data == null) {
			return;
		}

		// Dino settings are indexed by type minus 1000, so type 1003 reads dinoSettings[3].
		var dino = dbManager.dinoSettings[data.type - 1000];

		// get icon
		icon.setItem(new ItemInfoObject(data.type, 1));
		
		// set dino name
		dinoNameLabel.setText(dbManager.localeString("dinos", dino.id, "name"));

		// set star level
		starDisplay.show(dino.starLevel,
						Dino.getMaxStarLevel(dino.id, dbManager) - dino.starLevel);
		
		dinoAbilityDesc.setDino(dino);

		// set progress bar/ or exchange button
		if (data.amount < dbManager.dinoPiecesToDinoRate) {
			// Below the exchange rate a fraction is shown: with a rate of 50 and 20 pieces, the
			// bar is set to 0.4 and the label reads 20/50. At 50 or more pieces, the bar and label
			// give way to the exchange button.
			progressBar.setHPimmed((float)data.amount / (float)dbManager.dinoPiecesToDinoRate);
			progressLabel.text = data.amount + "/" + dbManager.dinoPiecesToDinoRate;
			progressBar.show();
			progressLabel.show();
			exchangeBtn.hide();
		} else {
			progressBar.hide();
			progressLabel.hide();
			exchangeBtn.show();
		}

	}
	
	public override void show() {
		updateInfo();
		base.show();
	}

	public override void hide() {
		starDisplay.hide();
		progressBar.hide();
		progressLabel.hide();
		exchangeBtn.hide();

		base.hide();
	}
	
	/// <summary>
	/// The cutoff is passed to the star display, bar, label and button as well as to the base icon,
	/// so all of them clip to the same area.
	/// </summary>
	public override void setCutoff(bool _cutoff, Vector4 _cutoffArea) {

		starDisplay.setCutoff(_cutoff, _cutoffArea);

		progressBar.setCutoff(_cutoff, _cutoffArea);
		progressLabel.setCutoff(_cutoff, _cutoffArea);
		exchangeBtn.setCutoff(_cutoff, _cutoffArea);

		base.setCutoff(_cutoff, _cutoffArea);
	}

	public void onExchangeBtnPressed(GameObject go) {
		dinoExchangePage.exchangeDino(data);
	}
}
