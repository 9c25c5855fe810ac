
/*
 * Hosts the market as two tabbed pages, a goods page and a dino-piece exchange page, and passes
 * their buy and exchange requests on to the parent MenuDialogs. initialize must run first: it
 * finds the child pages, initializes them, wires the tab, cancel and back buttons, and leaves the
 * dialog hidden. curPage records the active tab, and show rebuilds that tab through updateInfo
 * before showing itself. The chosen exchange item and purchase item are kept in public fields for
 * the confirmation dialogs to read.
 */
using UnityEngine;

public class MarketDialog : UIDialog {
	// database manager
	private DatabaseManager dbManager;

	/// <summary>
	/// Set from the parent transform in initialize, so the dialog must be a child of a MenuDialogs
	/// object; both pages reach the confirmation dialogs through this field.
	/// </summary>
	public MenuDialogs menuDialogs;

	// gui component
	private UIButton marketPageBtn;
	private UIButton dinoExchangePageBtn;

	// page
	public MarketPage marketPage;
	public MarketDinoExchangePage dinoExchangePage;
	// page id
	public enum MarketPages {dinoExchange, market};
	// current page
	private MarketPages curPage;

	// item to exchange
	public ItemInfoObject dinoPieceReadyToExchange;

	// item goto buy
	public MarketItemInfoObject marketItemToPurchase;

	public override void initialize() {

		dbManager = DatabaseManager.getRuntime();

		menuDialogs = this.transform.parent.GetComponent<MenuDialogs>();

		marketPageBtn = this.transform.Find("MarketPageBtn").GetComponent<UIButton>();
		dinoExchangePageBtn = this.transform.Find("DinoExchangePageBtn").GetComponent<UIButton>();

		marketPageBtn.transform.Find("Label").GetComponent<TextMeshEx>()
			.setText(dbManager.localeString("dialogs", "mainMenu", "market"));
		dinoExchangePageBtn.transform.Find("Label").GetComponent<TextMeshEx>()
			.setText(dbManager.localeString("dialogs", "market", "DinoExchange"));

		marketPage = this.transform.Find("MarketPage").GetComponent<MarketPage>();
		marketPage.initialize();

		dinoExchangePage = this.transform.Find("MarketDinoExchangePage").GetComponent<MarketDinoExchangePage>();
		dinoExchangePage.initialize();

		UIEventListener listener;

		listener = this.transform.Find("ButtonCancel").GetComponent<UIEventListener>();
		// Each button is bound to both tap and press-end, so the same handler serves either
		// gesture.
		listener.OnTapDelegateList += menuDialogs.exit.turnOn;
		listener.OnPressEndDelegateList += menuDialogs.exit.turnOn;

		listener = this.transform.Find("ButtonBack").GetComponent<UIEventListener>();
		listener.OnTapDelegateList += menuDialogs.back.turnOn;
		listener.OnPressEndDelegateList += menuDialogs.back.turnOn;

		listener = marketPageBtn.GetComponent<UIEventListener>();
		listener.OnTapDelegateList += showMarketPage;
		listener.OnPressEndDelegateList += showMarketPage;

		listener = dinoExchangePageBtn.GetComponent<UIEventListener>();
		listener.OnTapDelegateList += showDinoExchangePage;
		listener.OnPressEndDelegateList += showDinoExchangePage;

		// hide touches both pages, so it has to stay after their lookups; the dialog stays closed
		// until open is called.
		hide();
	}

	public void open(bool animated) {
		// Every open starts on the goods tab, whatever tab was active when the dialog was last
		// closed.
		curPage = MarketPages.market;
		show();
		if (animated) {
			this.gameObject.AddComponent<BouncyEffect>().begin(0.4f, 1.5f, 1.5f, 0.05f, -0.1f);
			SFXspeaker.play(this.gameObject, "SE_Fuse", 0.5f);
		}
	}

	public void updateInfo() {
		switch (curPage) {
			case MarketPages.market:
				showMarketPage(this.gameObject);
				break;
			case MarketPages.dinoExchange:
				showDinoExchangePage(this.gameObject);
				break;
		}
	}

	public void showMarketPage(GameObject go) {
		curPage = MarketPages.market;
		// The active tab's button is disabled and its label tinted, so pressing the current tab
		// does nothing while the other tab stays clickable.
		disableLabeledButton(marketPageBtn);
		enableLabeledButton(dinoExchangePageBtn);
		marketPage.show();
		dinoExchangePage.hide();
	}

	public void showDinoExchangePage(GameObject go) {
		curPage = MarketPages.dinoExchange;
		enableLabeledButton(marketPageBtn);
		disableLabeledButton(dinoExchangePageBtn);
		marketPage.hide();
		dinoExchangePage.show();
	}

	public void close() {
		hide();
	}

	public override void show() {
		updateInfo();
		base.show();
	}

	public override void hide() {
		marketPage.hide();
		dinoExchangePage.hide();
		base.hide();
	}

	private void disableLabeledButton(UIButton btn) {
		btn.enabled = false;
		btn.transform.Find("Label")
			.GetComponent<TextMesh>().color = new Color(0.56f ,1 ,0.71f);
	}

	private void enableLabeledButton(UIButton btn) {
		btn.enabled = true;
		btn.transform.Find("Label")
			.GetComponent<TextMesh>().color = new Color(1,1,1);
	}

	public void exchangeDino(ItemInfoObject item) {
		// The item is stored before the exchange dialog is turned on, so that dialog can read it
		// from dinoPieceReadyToExchange.
		dinoPieceReadyToExchange = item;
		menuDialogs.exchangeDino.turnOn();
	}
}
