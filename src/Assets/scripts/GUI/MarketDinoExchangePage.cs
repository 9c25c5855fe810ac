
/*
 * Exchange tab of the market dialog: it owns the scroll list of dino displays and rebuilds it on
 * each show. It forwards an exchange request to MarketDialog only when the item holds at least
 * dinoPiecesToDinoRate pieces.
 */
using UnityEngine;

public class MarketDinoExchangePage : UIIcon {

	// database manager
	private DatabaseManager dbManager;

	// market dialog
	private MarketDialog marketDialog;
	private MarketDinoExchangeScrollAdder dinoExchangeScrollAdder;

	public void initialize() {
		dbManager = DatabaseManager.getRuntime();

		marketDialog = transform.parent.GetComponent<MarketDialog>();

		dinoExchangeScrollAdder = transform.Find("ScrollField").GetComponent<MarketDinoExchangeScrollAdder>();
		dinoExchangeScrollAdder.initialize(this);
	}

	private void updateInfo() {
		dinoExchangeScrollAdder.updateInfo();
	}

	public override void show() {
		updateInfo();
		base.show();
	}

	public void exchangeDino(ItemInfoObject item) {
		if (item.amount >= dbManager.dinoPiecesToDinoRate) {
			marketDialog.exchangeDino(item);
		}
	}
}
