/*
 * Hosts a three-tab friend dialog in which exactly one child page (friend list, recommendations or
 * FB) is visible, chosen by currentPage. That page's tab button is disabled and tinted, while the
 * other two stay active. open sets the page, and show dispatches on it through updateInfo. The
 * refresh button reloads the list or the recommendation data through DatabaseManager coroutines,
 * then enters a cooldown: the button is greyed and disabled, Update counts elapsed time, and after
 * refreshTime seconds restRefreshButton restores it. The FB tab hides the refresh button.
 */
using UnityEngine;
using System.Collections;

public class FriendDialog : UIDialog {

	public enum FriendPages {
		list		= 0,
		recommand	= 1,
		fb			= 2
	}

	private DatabaseManager dbManager;

	public MenuDialogs menuDialogs;
	
	private UIButton friendListBtn;
	private UIButton friendRecommandBtn;
	private UIButton fbBtn;
	private UIButton refreshBtn;

	/// <summary>
	/// Selects the page that updateInfo shows; refreshBtnPressed also reads it to decide what to
	/// reload.
	/// </summary>
	private FriendPages currentPage;

	public FriendListPage friendListPage;
	public FriendRecommandPage friendRecommandPage;
	public FriendFBPage fbPage;

	/// <summary>
	/// Seconds elapsed in the current refresh cooldown. It only grows while isRefreshFBImage is
	/// true and is reset to 0 when the cooldown ends, so each cooldown starts from zero.
	/// </summary>
	private float timer;
	private float refreshTime = 5f;
	/// <summary>
	/// True while the refresh cooldown runs; refreshBtnPressed returns at once while it is set.
	/// </summary>
	private bool isRefreshFBImage = false;

	public override void initialize() {
		dbManager = DatabaseManager.getRuntime();

		// menuDialogs must be assigned before the pages are initialized, because
		// FriendListPage.initialize reads it from this component.
		menuDialogs = transform.parent.GetComponent<MenuDialogs>();

		friendListBtn = transform.Find("FriendListBtn").GetComponent<UIButton>();
		friendRecommandBtn = transform.Find("RecommandBtn").GetComponent<UIButton>();
		fbBtn = transform.Find("FBBtn").GetComponent<UIButton>();
		refreshBtn = transform.Find("RefreshButton").GetComponent<UIButton>();

		transform.Find("Title").GetComponent<TextMeshEx>().setText(dbManager.localeString("dialogs", "mainMenu", "friendList"));
		friendListBtn.transform.Find("Label").GetComponent<TextMeshEx>().setText(dbManager.localeString("dialogs", "friendList", "friend"));
		friendRecommandBtn.transform.Find("Label").GetComponent<TextMeshEx>().setText(dbManager.localeString("dialogs", "friendList", "recommand"));
		fbBtn.transform.Find("Label").GetComponent<TextMeshEx>().setText(dbManager.localeString("dialogs", "friendList", "fb"));
		refreshBtn.transform.Find("Label").GetComponent<TextMeshEx>().setText(dbManager.localeString("dialogs", "friendList", "refresh"));

		friendListPage = transform.Find("FriendListPage").GetComponent<FriendListPage>();
		friendListPage.initialize();
		friendRecommandPage = transform.Find("FriendRecommandPage").GetComponent<FriendRecommandPage>();
		friendRecommandPage.initialize();
		fbPage = transform.Find("FBPage").GetComponent<FriendFBPage>();
		fbPage.initialize();

		UIEventListener closeBtn = transform.Find("ButtonCancel").GetComponent<UIEventListener>();
		closeBtn.OnTapDelegateList += menuDialogs.exit.turnOn;
		closeBtn.OnPressEndDelegateList += menuDialogs.exit.turnOn;

		UIEventListener backBtn = transform.Find("ButtonBack").GetComponent<UIEventListener>();
		backBtn.OnTapDelegateList += menuDialogs.back.turnOn;
		backBtn.OnPressEndDelegateList += menuDialogs.back.turnOn;

		UIEventListener tmpBtn = friendListBtn.GetComponent<UIEventListener>();
		tmpBtn.OnTapDelegateList += showListPage;
		tmpBtn.OnPressEndDelegateList += showListPage;
		tmpBtn = friendRecommandBtn.GetComponent<UIEventListener>();
		tmpBtn.OnTapDelegateList += showRecommandPage;
		tmpBtn.OnPressEndDelegateList += showRecommandPage;
		tmpBtn = fbBtn.GetComponent<UIEventListener>();
		tmpBtn.OnTapDelegateList += showFBPage;
		tmpBtn.OnPressEndDelegateList += showFBPage;
		tmpBtn = refreshBtn.GetComponent<UIEventListener>();
		tmpBtn.OnTapDelegateList += refreshBtnPressed;
		tmpBtn.OnPressEndDelegateList += refreshBtnPressed;

		// Runs last because hide also hides the three pages, which must already be found and
		// initialized.
		this.hide();
	}

	public void open(bool animated, FriendPages defaultPage = FriendPages.list) {
		// Stored before show, since show calls updateInfo, which picks the page from currentPage.
		currentPage = defaultPage;

		show();
		if (animated) {
			gameObject.AddComponent<BouncyEffect>().begin(0.4f, 1.5f, 1.5f, 0.05f, -0.1f);
			SFXspeaker.play(gameObject, "SE_Fuse", 0.5f);
		}
	}

	private void updateInfo() {
		switch (currentPage) {
		case FriendPages.list:
			showListPage(gameObject);
			break;
		case FriendPages.recommand:
			showRecommandPage(gameObject);
			break;
		case FriendPages.fb:
			showFBPage(gameObject);
			break;
		default:
			break;
		}
	}

	/// <summary>
	/// Besides switching tabs, this starts the refresh cooldown, so the refresh button stays
	/// disabled for refreshTime seconds after every switch to this page.
	/// </summary>
	public void showListPage(GameObject go) {
		currentPage = FriendPages.list;
		disableLabeledButton(friendListBtn);
		enableLabeledButton(friendRecommandBtn);
		enableLabeledButton(fbBtn);
		refreshBtn.show();
		friendListPage.show();
		friendRecommandPage.hide();
		fbPage.hide();

		enabledRefreshButton();
	}
	public void showRecommandPage(GameObject go) {
		currentPage = FriendPages.recommand;
		enableLabeledButton(friendListBtn);
		disableLabeledButton(friendRecommandBtn);
		enableLabeledButton(fbBtn);
		refreshBtn.show();
		friendListPage.hide();
		friendRecommandPage.show();
		fbPage.hide();

		enabledRefreshButton();
	}
	public void showFBPage(GameObject go) {
		currentPage = FriendPages.fb;
		enableLabeledButton(friendListBtn);
		enableLabeledButton(friendRecommandBtn);
		disableLabeledButton(fbBtn);
		// The FB page has no refresh action, so the button is hidden and no cooldown is started.
		refreshBtn.hide();
		friendListPage.hide();
		friendRecommandPage.hide();
		fbPage.show();
	}

	private void disableLabeledButton(UIButton btn) {
		btn.enabled = false;
		btn.transform.Find("Label").GetComponent<TextMesh>().color = new Color(0.56f, 1f, 0.71f);
	}

	private void enableLabeledButton(UIButton btn) {
		btn.enabled = true;
		btn.transform.Find("Label").GetComponent<TextMesh>().color = new Color(1f, 1f, 1f);
	}

	public void refreshBtnPressed(GameObject go) {
		if (isRefreshFBImage) {
			return;
		}

		// The cooldown starts before the reload; on the FB page (the default case) nothing is
		// reloaded, but the cooldown still begins.
		enabledRefreshButton();
		switch (currentPage) {
		case FriendPages.list:
			friendListPage.hideActionBubble();
			StartCoroutine(refreshFriendListPage());
			break;
		case FriendPages.recommand:
			StartCoroutine(dbManager.readRecommend());
			break;
		default:
			break;
		}
	}

	public void close() {
		this.hide();
	}

	/// <summary>
	/// Chooses and shows the current page before the dialog itself becomes visible.
	/// </summary>
	public override void show() {
		updateInfo();
		
		base.show();
	}
	
	public override void hide() {
		friendListPage.hide();
		friendRecommandPage.hide();
		fbPage.hide();
		base.hide();
	}

	/// <summary>
	/// Cooldown clock: with refreshTime 5 and frames of 0.02 s, the button is restored around the
	/// 250th frame after the cooldown starts.
	/// </summary>
	void Update() {
		if (isRefreshFBImage) {
			timer += Time.deltaTime;
			if (timer >= refreshTime) {
				restRefreshButton();
			}
		}
	}

	/// <summary>
	/// Begins the cooldown: halves the sprite's brightness and alpha, disables the button, and
	/// raises isRefreshFBImage so Update starts counting.
	/// </summary>
	private void enabledRefreshButton() {
		refreshBtn.GetComponent<SpriteRenderer>().color = new Color(0.5f, 0.5f, 0.5f, 0.5f);
		refreshBtn.enabled = false;

		isRefreshFBImage = true;
	}

	private void restRefreshButton() {
		timer = 0f;
		refreshBtn.GetComponent<SpriteRenderer>().color = new Color(1f, 1f, 1f, 1f);
		refreshBtn.enabled = true;

		isRefreshFBImage = false;
	}

	/// <summary>
	/// Waits for the friend list read to finish before updating mission progress and redrawing the
	/// list, so both see the new data.
	/// </summary>
	private IEnumerator refreshFriendListPage() {
		yield return StartCoroutine(dbManager.readFriendList());
		dbManager.missionCenter.updateMissionProgress();
		friendListPage.updateInfo();
	}
}
