/*
 * Draws one friend row inside a scroll list and routes its action button back to the page or
 * dialog that created it. initialize caches child components and binds the three action buttons;
 * setItem stores a FriendInfoObject and updateInfo redraws from it. The redraw sets the name tag
 * style by FB friendship, loads the avatar either from an FB image URL or as a totem sprite, sets
 * the country flag with a fallback and the level, and leaves one action button visible. Each press
 * hands the stored data to that button's owner.
 */
using UnityEngine;
using System;

public class FriendDisplay : UIIcon {
	private SocialHub socialHub;

	/// <summary>
	/// Fixed at initialize. With no PvP dialog, list mode shows the list action and any other mode
	/// shows the recommendation action.
	/// </summary>
	private FriendDialog.FriendPages currentMode;
	private FriendListPage friendListPage;
	private FriendRecommandPage friendRecommandPage;
	/// <summary>
	/// Non-null only when the row is used for PvP friend selection; it then overrides currentMode
	/// and only the PvP button is shown.
	/// </summary>
	private PvPSelectFriendDialog pvpSelectFriendDialog;

	private SpriteRenderer friendIconSpriteRenderer;
	private SpriteRenderer fbFriendIconSpriteRenderer;
	private TextMeshEx friendNameLabel;//好友名字
	private SpriteRenderer countryMark;
	private UILabel levelLabel;//好友等級

	private UIButton listActionBtn;
	private UIButton recommandActionBtn;
	private UIButton pvpActionBtn;

	private SpriteRenderer realCountryMark;
	private UIIcon friendIcon;
	private UIIcon fbFriendIcon;
	private UIIcon fbTag;
	private TextMeshEx fbFriendName;
	private TextMeshEx fbName;
	private UIIcon nonFbTag;
	private TextMeshEx nonFbFriendName;

	/// <summary>
	/// The friend currently drawn. It is null until the first setItem, and while it is null,
	/// updateInfo and show draw nothing from it.
	/// </summary>
	private FriendInfoObject data;

	public void initialize(FriendDialog.FriendPages currentMode, FriendListPage friendListPage, FriendRecommandPage friendRecommandPage, PvPSelectFriendDialog pvpSelectFriendDialog) {
		socialHub = DatabaseManager.getRuntime().socialHub;

		this.currentMode = currentMode;
		this.friendListPage = friendListPage;
		this.friendRecommandPage = friendRecommandPage;
		this.pvpSelectFriendDialog = pvpSelectFriendDialog;

		countryMark = transform.Find("CountryMark").GetComponent<SpriteRenderer>();
		levelLabel = transform.Find("Level").GetComponent<UILabel>();

		listActionBtn = transform.Find("ListAction").GetComponent<UIButton>();
		recommandActionBtn = transform.Find("RecommandAction").GetComponent<UIButton>();
		pvpActionBtn = transform.Find("PvPAction").GetComponent<UIButton>();

		friendIcon = transform.Find("FriendIcon").GetComponent<UIIcon>();
		fbFriendIcon = transform.Find("FBFriendIcon").GetComponent<UIIcon>();
		friendIconSpriteRenderer = transform.Find("FriendIcon").GetComponent<SpriteRenderer>();
		fbFriendIconSpriteRenderer = transform.Find("FBFriendIcon").GetComponent<SpriteRenderer>();
		
		realCountryMark = transform.Find("RealCountryMark").GetComponent<SpriteRenderer>();
		fbTag = transform.Find("FBFriendTag").GetComponent<UIIcon>();
		fbFriendName = transform.Find("FBFriendTag/FriendName").GetComponent<TextMeshEx>();
		fbName = transform.Find("FBFriendTag/FBName").GetComponent<TextMeshEx>();
		nonFbTag = transform.Find("FriendTag").GetComponent<UIIcon>();
		nonFbFriendName = transform.Find("FriendTag/FriendName").GetComponent<TextMeshEx>();

		UIEventListener tmpBtn = listActionBtn.GetComponent<UIEventListener>();
		tmpBtn.OnTapDelegateList += onListAction;
		tmpBtn.OnPressEndDelegateList += onListAction;
		tmpBtn = recommandActionBtn.GetComponent<UIEventListener>();
		tmpBtn.OnTapDelegateList += onRecommandAction;
		tmpBtn.OnPressEndDelegateList += onRecommandAction;
		tmpBtn = pvpActionBtn.GetComponent<UIEventListener>();
		tmpBtn.OnTapDelegateList += onPvPAction;
		tmpBtn.OnPressEndDelegateList += onPvPAction;

		this.hide();
	}

	public void setItem(FriendInfoObject friendData) {
		// Rows are keyed by showId: a friend with the same showId as the current one leaves data
		// and the display as they are, so no icon is reloaded.
		if (data != null && data.showId == friendData.showId) {
			return;
		} else {
			data = friendData;
			updateInfo();
		}
	}

	/*
	 * 更新玩家資訊
	 */
	private void updateInfo() {
		if (data == null) {
			return;
		}

		//好友為臉書好友或一般好友的區分
		if (data.isFbFriend) {
			// friendNameLabel is re-pointed on every redraw, so the name is written into whichever
			// tag is visible.
			friendNameLabel	 = fbFriendName;
			fbTag.show();
			nonFbTag.hide();
		} else {
			friendNameLabel	 = nonFbFriendName;
			fbTag.hide();
			nonFbTag.show();
		}

		//FBIcon draw
		if (data.fbImageURL.Contains("https://")) {
			// Cleared first so the previous picture is not shown while the download runs; the
			// callback fills the sprite in whenever getFBimage finishes.
			fbFriendIconSpriteRenderer.sprite = null;
			friendIcon.hide();
			fbFriendIcon.show();
			fbFriendIconSpriteRenderer.transform.localScale = new Vector3(0.36f, 0.36f, 1f);
			StartCoroutine(socialHub.getFBimage(data.fbImageURL, delegate(Sprite x) {
				fbFriendIconSpriteRenderer.sprite = x;
			}));
			fbName.setText(data.fbName);
		} else { //totemIcon draw
			friendIconSpriteRenderer.sprite = null;
			friendIcon.show();
			fbFriendIcon.hide();
			friendIcon.transform.localScale = new Vector3(1.1f, 1.1f, 1f);
			// totemId is zero-padded to three digits, so 7 loads Totem/Textures/TotemTop_007.
			friendIconSpriteRenderer.sprite = Resources.Load<Sprite>("Totem/Textures/TotemTop_" + data.totemId.ToString("000"));
		}

		//國旗國號修改
		Sprite tmpSprite = Resources.Load<Sprite>("UI/MenuDialog/Textures/Country/" + data.countryName);
		// Resources.Load returns null when no sprite matches countryName, so unknown names show
		// the Secret flag.
		if (tmpSprite == null) {
			realCountryMark.sprite = Resources.Load<Sprite>("UI/MenuDialog/Textures/Country/Secret");
		} else {
			realCountryMark.sprite = tmpSprite;
		}
		
		friendNameLabel.setText(data.name);
		countryMark.sprite = Resources.Load<Sprite>("Totem/Textures/CountryMark_" + data.country.ToString());
		levelLabel.text = data.tribalLevel.ToString();

		if (pvpSelectFriendDialog != null) {
			listActionBtn.hide();
			recommandActionBtn.hide();
			pvpActionBtn.show();
		} else {
			//好友推薦memu時，addFriend show，delFriend hide
			if (currentMode == FriendDialog.FriendPages.list) {
				listActionBtn.show();
				recommandActionBtn.hide();
			} else {
				listActionBtn.hide();
				recommandActionBtn.show();
			}
			pvpActionBtn.hide();
		}
	}

	public void onRecommandAction(GameObject go) {
		friendRecommandPage.onAction(data);
	}

	public void onListAction(GameObject go) {
		friendListPage.onAction(this, data);
	}

	public void onPvPAction(GameObject go) {
		pvpSelectFriendDialog.onSelect(data);
	}

	/// <summary>
	/// Resets both avatars before redrawing, so a row shown again displays only the avatar that
	/// updateInfo picks for the current data.
	/// </summary>
	public override void show() {
		friendIcon.hide();
		fbFriendIcon.hide();
		fbFriendIconSpriteRenderer.sprite = null;
		friendIconSpriteRenderer.sprite = null;

		if (data != null) {
			updateInfo();
		}
		base.show();
	}

	/// <summary>
	/// Clears the sprites as well as hiding the children, so a hidden row keeps no friend pictures.
	/// </summary>
	public override void hide() {
		fbFriendIconSpriteRenderer.sprite = null;
		friendIconSpriteRenderer.sprite = null;
		friendIcon.hide();
		fbFriendIcon.hide();
		fbTag.hide();
		nonFbTag.hide();
		listActionBtn.hide();
		recommandActionBtn.hide();
		pvpActionBtn.hide();
		base.hide();
	}

	/// <summary>
	/// Passes the same cutoff settings to every child icon and button, then to the row itself, so
	/// all parts are clipped alike.
	/// </summary>
	public override void setCutoff(bool _cutoff, Vector4 _cutoffArea) {
		friendIcon.setCutoff(_cutoff, _cutoffArea);
		fbFriendIcon.setCutoff(_cutoff, _cutoffArea);
		fbTag.setCutoff(_cutoff, _cutoffArea);
		nonFbTag.setCutoff(_cutoff, _cutoffArea);
		listActionBtn.setCutoff(_cutoff, _cutoffArea);
		recommandActionBtn.setCutoff(_cutoff, _cutoffArea);
		pvpActionBtn.setCutoff(_cutoff, _cutoffArea);
		base.setCutoff(_cutoff, _cutoffArea);
	}
}
