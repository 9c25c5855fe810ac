/*
 * Ranking dialog with two pages, the ranking list and the rewards, switched by one toggle button,
 * plus an info panel. `curPage` alone decides which page is visible. `updateInfo` reads it to set
 * the title, the toggle button's caption and which of `rankingPage` or `rewardPage` is shown.
 * `show` runs `updateInfo` before the base show, and `open` always resets to the ranking page. The
 * back button first returns from rewards to ranking, and only on the ranking page leaves through
 * `menuDialogs`.
 */
using UnityEngine;

public class RankingDialog : UIDialog {
	private enum RankingPages { ranking, rewards }

	private DatabaseManager dbManager;
	private MenuDialogs menuDialogs;

	private TextMeshEx title;
	private TextMeshEx pageToggleBtnLabel;

	/// <summary>
	/// Assigned from the "PlayerRankingDisplay" child in `initialize`, replacing any value set
	/// beforehand.
	/// </summary>
	public RankingDisplay playerRankingDisplay;

	private RankingPage rankingPage;
	private RewardPage rewardPage;

	private UIButton infoBtn;
	private UIButton infoCloseBtn;
	private UIIcon infoDlg;

	private RankingPages curPage;

	public override void initialize()
	{
		dbManager = DatabaseManager.getRuntime ();
		menuDialogs = transform.parent.GetComponent<MenuDialogs> ();

		title				= transform.Find ("Title").GetComponent<TextMeshEx>();
		pageToggleBtnLabel	= transform.Find ("ShowRewardBtn/Label").GetComponent<TextMeshEx>();
		
		playerRankingDisplay = transform.Find ("PlayerRankingDisplay").GetComponent<RankingDisplay> ();
		playerRankingDisplay.initialize ();

		rankingPage = transform.Find ("RankingPage").GetComponent<RankingPage> ();
		rankingPage.initialize ();

		rewardPage = transform.Find ("RewardPage").GetComponent<RewardPage> ();
		rewardPage.initialize ();

		infoBtn = transform.Find ("InfoBtn").GetComponent<UIButton>();
		infoCloseBtn = transform.Find ("Info/InfoCloseBtn").GetComponent<UIButton>();
		infoDlg = transform.Find ("Info").GetComponent<UIIcon>();

		TextMeshEx infoText = transform.Find ("Info/ScrollField/Content/InfoIndex").GetComponent<TextMeshEx>();
		UIContent infoContent = transform.Find ("Info/ScrollField/Content").GetComponent<UIContent>();

		infoText.setText (dbManager.localeString ("dialogs", "rankingInfo"));

		// The info content is never shorter than its scroll field. Longer text makes it the text's
		// rendered height plus 0.1.
		if (infoText.renderer.bounds.size.y < transform.Find ("Info/ScrollField").GetComponent<UIScrollField> ().height)
			infoContent.height = transform.Find ("Info/ScrollField").GetComponent<UIScrollField> ().height;
		else
			infoContent.height = infoText.renderer.bounds.size.y + 0.1f;
			
		// initialize listeners		
		UIEventListener eventListener;
		
		eventListener = transform.Find("ButtonCancel").GetComponent<UIEventListener>();
		// Cancel leaves the menu dialogs entirely through `menuDialogs.exit`.
		eventListener.OnTapDelegateList += menuDialogs.exit.turnOn;
		eventListener.OnPressEndDelegateList += menuDialogs.exit.turnOn;
		
		eventListener = transform.Find("ButtonBack").GetComponent<UIEventListener>();
		eventListener.OnTapDelegateList += backBtnPress;
		eventListener.OnPressEndDelegateList += backBtnPress;

		eventListener = transform.Find("ShowRewardBtn").GetComponent<UIEventListener>();
		eventListener.OnTapDelegateList += togglePages;
		eventListener.OnPressEndDelegateList += togglePages;

		eventListener = infoBtn.GetComponent<UIEventListener>();
		eventListener.OnTapDelegateList += infoBtnPress;
		eventListener.OnPressEndDelegateList += infoBtnPress;

		eventListener = infoDlg.GetComponent<UIEventListener>();
		// The info panel registers the block handlers for tap, press-end and drag-start events.
		eventListener.OnTapDelegateList += UIEventListener.blockTapEvent;
		eventListener.OnPressEndDelegateList += UIEventListener.blockPressEndEvent;
		eventListener.OnDragStartDelegateList += UIEventListener.blockDragEvent;
		
		eventListener = infoCloseBtn.GetComponent<UIEventListener>();
		eventListener.OnTapDelegateList += infoCloseBtnPress;
		eventListener.OnPressEndDelegateList += infoCloseBtnPress;

		// The dialog starts hidden until `open` is called.
		hide ();
	}

	/// <summary>
	/// Every open starts on the ranking page. With `animated`, a bounce effect and a sound are
	/// added.
	/// </summary>
	public void open(bool animated)	{
		curPage = RankingPages.ranking;

		show ();
		
		if (animated) {
			this.gameObject.AddComponent<BouncyEffect> ().begin (0.4f, 1.5f, 1.5f, 0.05f, -0.1f);
			SFXspeaker.play (this.gameObject, "SE_Fuse", 0.5f);
		}
	}
	
	void updateInfo()
	{
		switch (curPage) {
		case RankingPages.ranking:
			showRankingPage();
			break;
		case RankingPages.rewards:
			showRewardPage();
			break;
		}
	}

	private void showRankingPage()	{
		curPage = RankingPages.ranking;

		title.setText(dbManager.localeString("dialogs", "ranking", "title"));
		pageToggleBtnLabel.setText(dbManager.localeString("dialogs", "ranking", "pageToggleBtn"));

		rankingPage.show();
		rewardPage.hide();
	}

	private void showRewardPage()	{
		curPage = RankingPages.rewards;

		title.setText(dbManager.localeString("dialogs", "ranking", "RankingReward"));
		// On the rewards page the toggle caption uses the ranking title string, naming the page it
		// switches back to.
		pageToggleBtnLabel.setText(dbManager.localeString("dialogs", "ranking", "title"));

		rankingPage.hide();
		rewardPage.show();
	}

	/// <summary>
	/// Flips `curPage` between the two pages and redraws through `updateInfo`.
	/// </summary>
	public void togglePages(GameObject go)	{
		// if the current page is ranking page, swich to reward page
		if (curPage == RankingPages.ranking)
			curPage = RankingPages.rewards;
		else // if the current page is reward page, switch to ranking page
			curPage = RankingPages.ranking;

		updateInfo ();
	}

	/// <summary>
	/// On the rewards page, back acts like the toggle. On the ranking page it triggers the menu's
	/// back step.
	/// </summary>
	public void backBtnPress(GameObject go)	{
		if (curPage == RankingPages.rewards)
			togglePages (go);
		else
			menuDialogs.back.turnOn ();
	}

	public void infoBtnPress(GameObject go)	{
		infoDlg.show ();
	}

	public void infoCloseBtnPress(GameObject go)	{
		infoDlg.hide ();
	}

	public void close()	{
		hide ();
	}
	
	/// <summary>
	/// The page contents are set before the dialog becomes visible.
	/// </summary>
	public override void show()
	{
		updateInfo ();
		base.show ();
	}

	
	/// <summary>
	/// Hides both pages and the info panel along with the dialog, so none stays up after closing.
	/// </summary>
	public override void hide()	{
		rankingPage.hide ();
		rewardPage.hide ();
		infoDlg.hide ();
		base.hide ();
	}
}
