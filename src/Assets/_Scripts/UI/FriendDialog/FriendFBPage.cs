/*
 * Drives the FB tab's two buttons as chains of callbacks on EvreVioHandler events. Linking
 * requests the FB friend list and then the user profile, stores both in socialHub, sends them to
 * the server and runs the link-reward check, which greys out the link button once checkLinkedFB
 * reports a link. Recommending opens an invite and, when the reward ids arrive, claims them
 * through DatabaseManager. Each step subscribes its handler just before its request and
 * unsubscribes it when the event arrives. A connecting splash covers the chain until a result
 * dialog is shown.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class FriendFBPage : UIIcon {
	private UIButton linkFBBtn;
	private UIButton recommendFBBtn;

	private DatabaseManager dbManager;

	private UILabel linkFBLabel;

	private bool isLinkedFB = false;

	public void initialize() {
		dbManager = DatabaseManager.getRuntime();
		isLinkedFB = dbManager.socialHub.checkLinkedFB();

		linkFBBtn = transform.Find("LinkFBBtn/Button").GetComponent<UIButton>();
		linkFBLabel = transform.Find("LinkFBBtn/Label").GetComponent<UILabel>();

		// Link handlers are bound only when the account is not already linked at initialization; a
		// linked account gets a greyed, disabled button with no handlers.
		if (isLinkedFB) {
			disableLinkFBButton();
		} else {
			enableLinkFBButton();
			UIEventListener tmpBtn = linkFBBtn.GetComponent<UIEventListener>();
			tmpBtn.OnPressEndDelegateList += linkFBBtnPressed;
			tmpBtn.OnTapDelegateList += linkFBBtnPressed;
		}

		recommendFBBtn = transform.Find("RecommendFBBtn/Button").GetComponent<UIButton>();
		UIEventListener tmpBtn2 = recommendFBBtn.GetComponent<UIEventListener>();
		tmpBtn2.OnPressEndDelegateList += recommendFBBtnPressed;
		tmpBtn2.OnTapDelegateList += recommendFBBtnPressed;
	}

	public void linkFBBtnPressed(GameObject go) {
		AnalyticsManager.facebookEvent("Link");

		SystemDialog.showConnectingSplash(0.1f);
		// Subscribed before the request so the result cannot be missed; getFBFriendFinish removes
		// it again.
		EvreVioHandler.Instance.GetFBFriendEvent += getFBFriendFinish;
		EvreVioHandler.Instance.getFBFriendList(1);
	}

	public void recommendFBBtnPressed(GameObject go) {
		AnalyticsManager.facebookEvent("Recommend");

		SystemDialog.showConnectingSplash(0.1f);
		EvreVioHandler.Instance.GetInviteRewardEvent += getFBRecommandRewardFinish;
		EvreVioHandler.Instance.openInvite();
	}

	private IEnumerator sendFBInfo() {
		// The FB info is cleared from socialHub only after the send completes, and the friend list
		// is re-read afterwards so newly linked friends appear.
		yield return StartCoroutine(dbManager.seandFBInfo(dbManager.socialHub.userFBInfo, dbManager.socialHub.fbInvitedFriendList));
		dbManager.socialHub.cleanFBInfo();
		yield return StartCoroutine(dbManager.readFriendList());
	}

	private IEnumerator checkLinkFBReward() {
		SystemDialog.showConnectingSplash(0.1f);
		bool isSuccess = false;
		yield return StartCoroutine(dbManager.linkFB(delegate(bool r) {
			isSuccess = r;
		}));
		isLinkedFB = dbManager.socialHub.checkLinkedFB();
		if (isLinkedFB) {
			disableLinkFBButton();
		}
		SystemDialog.hideConnectingSplash();
		if (isSuccess) {
			StartCoroutine(SystemDialog.confirmDialog(dbManager.localeString("dialogs", "checkMailForReward"), string.Empty));
		} else {
			StartCoroutine(SystemDialog.confirmDialog(dbManager.localeString("dialogs", "getRewardAlready"), string.Empty));
		}
	}
	private IEnumerator recommandFBReward(int[] rewards) {
		// An empty reward array means there is nothing to claim, so only the splash is closed.
		if (rewards.Length != 0) {
			bool isSuccess = false;
			yield return StartCoroutine(dbManager.recommandFB(rewards, delegate(bool r) {
				isSuccess = r;
			}));
			SystemDialog.hideConnectingSplash();
			if (isSuccess) {
				StartCoroutine(SystemDialog.confirmDialog(dbManager.localeString("dialogs", "checkMailForReward"), string.Empty));
			} else {
				StartCoroutine(SystemDialog.confirmDialog(dbManager.localeString("dialogs", "getRewardAlready"), string.Empty));
			}
		} else {
			SystemDialog.hideConnectingSplash();
		}
	}

	/*
	 * disable 連結BTN
	 */
	private void disableLinkFBButton() {
		linkFBBtn.enabled = false;
		linkFBLabel.GetComponent<TextMesh>().color = new Color(0.5f, 0.5f, 0.5f);
	}

	private void enableLinkFBButton() {
		linkFBBtn.enabled = true;
		linkFBLabel.GetComponent<TextMesh>().color = new Color(1f, 1f, 1f);
	}

	#region Delegate
	public void getFBFriendFinish(List<FBInfoObject> fbInfoList) {
		dbManager.socialHub.setFBFriend(fbInfoList);

		// Unsubscribed on arrival so a later event or a repeated press does not run this handler
		// more than once.
		EvreVioHandler.Instance.GetFBFriendEvent -= getFBFriendFinish;
		EvreVioHandler.Instance.GetFBUserProfileEvent += getFBProfileFinish;
		EvreVioHandler.Instance.getFBUserProfile();
	}

	public void getFBProfileFinish(FBInfoObject fbInfo) {
		dbManager.socialHub.setUserFBInfo(fbInfo);

		EvreVioHandler.Instance.GetFBUserProfileEvent -= getFBProfileFinish;

		// sendFBInfo and checkLinkFBReward are started without waiting on each other, so they run
		// side by side.
		StartCoroutine(sendFBInfo());

		// checkLinkFBReward reopens the splash right away and hides it once the link result is
		// known.
		SystemDialog.hideConnectingSplash();
		StartCoroutine(checkLinkFBReward());
	}

	public void getFBRecommandRewardFinish(int[] rewards) {
		EvreVioHandler.Instance.GetInviteRewardEvent -= getFBRecommandRewardFinish;
		StartCoroutine(recommandFBReward(rewards));
	}
	#endregion
}
