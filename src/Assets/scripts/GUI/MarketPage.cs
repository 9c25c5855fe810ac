
/*
 * The goods tab: it binds market offers from the database to a fixed array of displays and counts
 * down to the next market reset every frame. When the time runs out, it reloads the offers itself.
 * Refresh and buy requests go to MenuDialogs through the parent MarketDialog.
 */
using UnityEngine;
using System.Collections;

public class MarketPage : UIIcon {
	// database manager
	private DatabaseManager dbManager;

	// marketDialog
	private MarketDialog marketDialog;

	// time bar
	private UILabel refreshTimeLabel;

	// refresh button
	private UIButton refreshBtn;

	// goods
	public MarketItemDisplay[] goodsDisplay;

	// auto refresh in progress
	private bool isRefreshing = false;

	public void initialize() {
		dbManager = DatabaseManager.getRuntime();

		marketDialog = transform.parent.GetComponent<MarketDialog>();

		refreshTimeLabel = transform.Find("Timebar/Label").GetComponent<UILabel>();
		refreshBtn = transform.Find("RefreshBtn").GetComponent<UIButton>();

		for (int i = 0; i < goodsDisplay.Length; ++i) {
			goodsDisplay[i].initialize(this);
		}

		refreshBtn.transform.Find("Label").GetComponent<TextMeshEx>()
			.setText(dbManager.localeString("dialogs", "market", "refresh"));

		UIEventListener listener = refreshBtn.GetComponent<UIEventListener>();
		listener.OnTapDelegateList += marketDialog.menuDialogs.refreshMarketItem.turnOn;
		listener.OnPressEndDelegateList += marketDialog.menuDialogs.refreshMarketItem.turnOn;
	}

	public void updateInfo() {
		if (dbManager.marketGoods != null && dbManager.marketGoods.Count > 0) {
			// Display i shows marketGoods[i], so the list must hold at least as many offers as
			// goodsDisplay has entries.
			for (int i = 0; i < goodsDisplay.Length; ++i) {
				goodsDisplay[i].setItem(dbManager.marketGoods[i]);
			}
		}
	}

	private void Update() {
		if (isHiding()) {
			return;
		}

		// update time and auto refresh
		long timeElspase = dbManager.lasetMarketResetTime + 3600000L - DatabaseManager.now;
		refreshTimeLabel.text = UILabel.getTimeLeftString(timeElspase);

		if (timeElspase < 0 && !isRefreshing) {
			isRefreshing = true;
			StartCoroutine("autoRefresh");
		}
	}

	private IEnumerator autoRefresh() {
		// show connecting
		SystemDialog.showConnectingSplash(0.1f);

		// readBlackMarket - wait
		yield return StartCoroutine(dbManager.readMarketData(false));
		
		// hide connecting
		SystemDialog.hideConnectingSplash();
		isRefreshing = false;

		// The new offers are bound only if the page is still visible; otherwise show binds them
		// when the page next appears.
		if (!isHiding()) {
			updateInfo();
		}
	}

	public override void show() {
		updateInfo();
		base.show();
	}

	public override void hide() {
		// Stopping the coroutines and clearing the flag lets the next visible frame start a fresh
		// refresh if the reset time has still passed.
		StopAllCoroutines();
		isRefreshing = false;
		base.hide();
	}

	public void buy(int goodsID) {
		marketDialog.marketItemToPurchase = dbManager.marketGoods[goodsID];
		marketDialog.menuDialogs.buyMarketItem.turnOn();
	}
}
