// Stands in for the EvreVio platform SDK's Java bridge (com.evrevio.sdk.EvreVioBridge), reached through AndroidJavaClass
// by the game's LeAndroidBridge. It answers at once through UnitySendMessage to the callback object and methods named
// in InitSDK (the game's ComeBack): sign-in as a local test user (EvreVio id from env GAME_EVREVIO_ID, else 100001),
// a push token, no Facebook friends and an empty Facebook profile. A charge is answered unpaid unless a test has set
// EvreVioSdk.paying. Calls are recorded (the announcement page's is printed).
using System;
using System.Collections.Generic;
using UnityEngine;

[JavaClass("com.evrevio.sdk.EvreVioBridge")]
public static class EvreVioSdk {
	public const int defaultUserId = 100001;

	// what the game asked of the SDK, in order, for tests to read
	public static readonly List<string> calls = new List<string>();

	// stand-in only: only a test's own call sets it; then charges are paid
	public static bool paying;

	static string callbackObject, loginCallback, paymentCallback, pageCloseCallback, friendCallback, profileCallback,
		registrationIdCallback, shareCallback;
	static string sessionId;

	static int userId {
		get {
			int id;
			return int.TryParse(Environment.GetEnvironmentVariable("GAME_EVREVIO_ID"), out id) && id > 0 ? id : defaultUserId;
		}
	}

	static void answer(string method, string message) {
		UnityPlayer.UnitySendMessage(callbackObject, method, message);
	}

	public static void InitSDK(string cbObject, string loginCb, string paymentCb, string getRewardCb, string pageCloseCb,
		string getFriendCb, string inviteCb, string userProfileCb, string registrationIdCb, string shareCb, string postPhotoCb,
		string appId, string language) {
		calls.Add("InitSDK(" + appId + ", " + language + ")");
		callbackObject = cbObject;
		loginCallback = loginCb;
		paymentCallback = paymentCb;
		pageCloseCallback = pageCloseCb;
		friendCallback = getFriendCb;
		profileCallback = userProfileCb;
		registrationIdCallback = registrationIdCb;
		shareCallback = shareCb;
	}

	// the user: userID|userName|userCredits|sessionID|isFacebook|loginType
	public static void GoLogin() {
		calls.Add("GoLogin()");
		sessionId = Guid.NewGuid().ToString("N");
		answer(loginCallback, userId + "|LocalTester|0|" + sessionId + "|False|guest");
	}

	public static void DoLogout() {
		calls.Add("DoLogout()");
		sessionId = null;
	}

	// status|message: "1" paid, "-1" failed
	public static void GoCharge(string purchaseId, string orderInfo) {
		calls.Add("GoCharge(" + purchaseId + ", " + orderInfo + ")");
		answer(paymentCallback, paying ? "1|" + orderInfo : "-1|not paid");
	}

	// the test user has no Facebook: nothing is shared
	public static void GoShare(string title, string subtitle, string content, string url, string img, string idList) {
		calls.Add("GoShare(" + title + ", " + url + ")");
		answer(shareCallback, "-1|");
	}

	// the invite page closes without rewards
	public static void GoInvite() {
		calls.Add("GoInvite()");
		answer(pageCloseCallback, string.Empty);
	}

	public static void GoGetFriendList(string mode) {
		calls.Add("GoGetFriendList(" + mode + ")");
		answer(friendCallback, string.Empty);
	}

	// id|name|pictureUrl
	public static void GoGetProfile() {
		calls.Add("GoGetProfile()");
		answer(profileCallback, "||");
	}

	public static void GoGetRegistrationId() {
		calls.Add("GoGetRegistrationId()");
		answer(registrationIdCallback, "local-push-token-" + userId);
	}

	// the platform's announcement page: the call is printed, nothing is shown; the install tracking sends nothing
	public static void GoShowAnnouncement() {
		calls.Add("GoShowAnnouncement()");
		Console.WriteLine("EvreVio: GoShowAnnouncement() (the platform's announcement page)");
	}

	public static void GoActivate() {
		calls.Add("GoActivate()");
	}
}
