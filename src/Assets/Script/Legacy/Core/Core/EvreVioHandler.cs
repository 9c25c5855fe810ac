/*
 * Wraps the EvreVioSDKHelper login, payment, Facebook, push-token and invitation features behind
 * one lazily created instance. Requests go straight to the SDK helper. Results come back through a
 * ComeBack component on a persistent scene object, and this class turns them into typed data and
 * raises them again as its own events. Login state combines the SDK session ID with the local date
 * of the last successful login, so a session from an earlier day counts as logged out. The
 * DatabaseManager runtime must exist first, because the constructor reads the system language from
 * it.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class EvreVioHandler {
	public delegate void LoginFinishDelegate();
	public delegate void PayFinishDelegate(string resultType, string message);
	public delegate void GetFBFriendDelegate(List<FBInfoObject> fbFriendInfoList);
	public delegate void GetFBUserProfileDelegate(FBInfoObject fbUserProfile);
	public delegate void GetPushTokenFinish(string token);
	public delegate void PostPhotoDelegate (string status, string message);
	public delegate void ShareFBDelegate (string status, string postID);
	public delegate void GetInviteRewardDelegate(int[] rewardNo);
	public event LoginFinishDelegate loginFinishEvent;
	public event PayFinishDelegate PayFinishEvent;
	public event GetFBFriendDelegate GetFBFriendEvent;
	public event GetFBUserProfileDelegate GetFBUserProfileEvent;
	public event GetPushTokenFinish GetPushTokenFinishEvent;
	public event PostPhotoDelegate PostPhotoEvent;
	public event ShareFBDelegate ShareFBEvent;
	public event GetInviteRewardDelegate GetInviteRewardEvent;

	public string serverId = "1";
	private const string APP_ID = "YOUR_APP_ID";
	
	/// <summary>
	/// Receives the SDK callbacks; the constructor subscribes to every result event this class
	/// forwards.
	/// </summary>
	private ComeBack leCallBack;
	/// <summary>
	/// Stays at its default until the first accepted loginFinish, so isLogin returns false before
	/// then.
	/// </summary>
	private DateTime loginDateTime;
	public string pushToken;

	public int socialID { get { return EvreVioSDKHelper.Instance.User.UserID;} }
	public string socialName { get { return EvreVioSDKHelper.Instance.User.UserName;} }
	public int socialCredits { get { return EvreVioSDKHelper.Instance.User.Credits;} }
	/// <summary>
	/// A null session ID is mapped to an empty string, so isLogin tests only one value.
	/// </summary>
	public string socialSessionID { 
		get {
			if (EvreVioSDKHelper.Instance.User.SessionID == null)
			{
				return string.Empty;
			} else
			{
				return EvreVioSDKHelper.Instance.User.SessionID;
			}
		} 
	}

	public string logingType { get{ return EvreVioSDKHelper.Instance.User.logingType;} }

	public bool isFacebook { get{ return EvreVioSDKHelper.Instance.User.IsFacebook;} }
	
	private static EvreVioHandler socialInstance = null;

	public static EvreVioHandler Instance
	{
		get
		{
			if ( socialInstance == null)
			{
				lock (m_lock)
				{
					if ( socialInstance == null)
					{
						socialInstance = new EvreVioHandler();
					}
				}
			}

			return socialInstance;
		}
	}
	private static object m_lock = new object();
	
	private EvreVioHandler()
	{
		// Reuses an existing ComeBackObj instead of creating a duplicate. A newly created one is
		// marked DontDestroyOnLoad so that callbacks keep arriving across scene loads.
		GameObject obj = GameObject.Find("ComeBackObj");
		
		if (obj == null) {
			obj = new GameObject ();
			obj.name = "ComeBackObj";
			obj.AddComponent<ComeBack> ();
			GameObject.DontDestroyOnLoad (obj);
		}
		
		leCallBack = obj.GetComponent<ComeBack> ();
		leCallBack.loginFinishEvent += loginFinish;
		leCallBack.payFinishEvent += payFinish;
		leCallBack.GetFBFriendListEvent += getFBFriendFinish;
		leCallBack.GerFBUserProfileEvent += getFBUserProfileFinish;
		leCallBack.GetRegistrationIdEvent += getPushTokenFinish;
		leCallBack.PostPhotoEvent += postPhotoEvent;
		leCallBack.ShareFinishEvent +=shareFBFinish;
		leCallBack.PageCloseEvent +=pageCloseFinish;
		
		DatabaseManager db = DatabaseManager.getRuntime();
		string systemLanguge = string.Empty;
		// Traditional and simplified Chinese map to their SDK codes; every other language falls
		// back to English.
		if (db.systemLanguage == (int)DatabaseManager.languages.Chinese_Traditional) {
			systemLanguge = EvreVioSDKHelper.Instance.TRADITIONAL_CHINESE;
		} else if (db.systemLanguage == (int)DatabaseManager.languages.Chinese_Simplified) {
			systemLanguge = EvreVioSDKHelper.Instance.SIMPLIFIED_CHINESE;
		} else {
			systemLanguge = EvreVioSDKHelper.Instance.English;
		}
		
		EvreVioSDKHelper.Instance.Init(APP_ID, systemLanguge);
	}

	public void login()
	{
		EvreVioSDKHelper.Instance.LoginUI ();
	}

	/// <summary>
	/// Returns true only with a non-empty session ID and a login recorded today. A session logged
	/// in yesterday returns false until loginFinish runs again.
	/// </summary>
	public bool isLogin()
	{
		if (socialSessionID == string.Empty)
		{
			return false;
		}

		if (loginDateTime.Date != DateTime.Today)
		{
			return false;
		}

		return true;
	}

	public void logout()
	{
		resetSessionTime();
		EvreVioSDKHelper.Instance.Logout();
	}

	public void resetSessionTime()
	{
		// Moving the stored date back one day makes isLogin fail. The guard skips AddDays(-1) on
		// DateTime.MinValue, which would throw, and leaves an unset date unchanged.
		loginDateTime = loginDateTime.Date > DateTime.MinValue.Date ? loginDateTime.AddDays(-1) : loginDateTime;
	}

	public void charge(string purchaseId, long userId)
	{
		// The numeric user ID is sent as its decimal string; for example, 1234 becomes "1234".
		EvreVioSDKHelper.Instance.Charge(purchaseId, serverId, "" + userId);
	}

	public void getFBUserProfile()
	{
		EvreVioSDKHelper.Instance.getUserProfile();
	}

	public void getFBFriendList(int mode)
	{
		// Mode 1 lists friends already invited; any other value lists friends who can still be
		// invited.
		if (mode == 1) {
			EvreVioSDKHelper.Instance.getFriendList (EvreVioSDKHelper.Instance.GET_INVITED_FRIENDS);
		} else {
			EvreVioSDKHelper.Instance.getFriendList (EvreVioSDKHelper.Instance.GET_INVITABLE_FRIENDS);
		}
	}

	public void showAnnouncement()
	{
		EvreVioSDKHelper.Instance.showAnnouncement ();
	}

	public void activateInstall()
	{
		EvreVioSDKHelper.Instance.ActivateAndroidApp ();
	}

	public void setPushToken()
	{
		Debug.LogFormat("EvreVioHandler.setPushToken");
        EvreVioSDKHelper.Instance.getRegistrationId();
	}

	public void postPhoto(Texture2D photo)
	{
		EvreVioSDKHelper.Instance.postPhoto (photo);
	}

	public void shareFB(string url, string img, string title, string subtitle, string content)
	{
		shareFB(url, img, title, subtitle, content, new string[0]);
	}

	public void shareFB(string url, string img, string title, string subtitle, string content, string[] idList)
	{
		EvreVioSDKHelper.Instance.Share(title, subtitle, content, url, img, idList);
	}

	public void sendInvitation(List<FBInfoObject> fbInfoList = null)
	{
		// A null or empty list sends the invitation with an empty ID array.
		List<string> idList = new List<string>();

		if (fbInfoList != null) { 
			for (int i = 0; i < fbInfoList.Count; i++) {
				idList.Add(fbInfoList[i].id.ToString());
			}
		}


		EvreVioSDKHelper.Instance.sendInvitation(idList.ToArray(), "歡迎來玩!小小恐龍世界!");
	}

	public void openInvite() {
		EvreVioSDKHelper.Instance.Invite();
	}

	public void loginFinish()
	{
		// Callbacks without a positive user ID are ignored, leaving loginDateTime and the
		// listeners untouched.
		if (EvreVioSDKHelper.Instance.User.UserID <= 0) {
			return;
		}
		
		if (Instance.loginFinishEvent != null)
		{
			Instance.loginFinishEvent.Invoke();
		}
		
		// Set after the listeners run, so a listener that calls isLogin during the event still
		// sees the previous login date.
		loginDateTime = DateTime.Now;
	}

	public void payFinish(string resultType, string message)
	{
		if (Instance.PayFinishEvent != null)
		{
			Instance.PayFinishEvent.Invoke(resultType, message);
		}
	}

	public void shareFBFinish(string status, string postID)
	{
		if (ShareFBEvent != null)
		{
			ShareFBEvent.Invoke(status, postID);
		}
	}

	/// <summary>
	/// 當抓完fb好友列表時
	/// </summary>
	/// <param name="idList">抓到所有的好友ID.</param>
	/// <param name="nameList">抓到所有的姓名.</param>
	/// <param name="pictureList">抓到所有的大頭</param>
	public void getFBFriendFinish(string[] idList, string[] nameList, string[] pictureList)
	{
		List<FBInfoObject> fbFriendInfoList = new List<FBInfoObject> ();
		// Pairs the three arrays by index. nameList and pictureList must be at least as long as
		// idList, or this throws IndexOutOfRangeException.
		for (int i = 0; i < idList.Length; i++) {
			FBInfoObject fbInfo = new FBInfoObject(idList[i], nameList[i], pictureList[i]);
			fbFriendInfoList.Add(fbInfo);
		}

		if (GetFBFriendEvent != null)
		{
			GetFBFriendEvent.Invoke(fbFriendInfoList);
		}
	}
	/// <summary>
	/// 當抓取fb帳號相關資料後
	/// </summary>
	/// <param name="id">facebook的ID</param>
	/// <param name="name">名稱</param>
	/// <param name="pictureUrl">大頭貼URL</param>
	public void getFBUserProfileFinish(string id, string name, string pictureUrl)
	{
		FBInfoObject fbUserProfile = new FBInfoObject(id, name, pictureUrl);

		if (GetFBUserProfileEvent != null)
		{
			GetFBUserProfileEvent.Invoke(fbUserProfile);
		}
	}

	public void getPushTokenFinish(string token)
	{
		// Stored before the event fires, so pushToken holds the value even when nothing is
		// listening.
		pushToken = token;
		if (GetPushTokenFinishEvent != null)
		{
			GetPushTokenFinishEvent.Invoke(pushToken);
		}
	}

	public void postPhotoEvent(string status ,string message)
	{
		if (PostPhotoEvent != null)
		{
			PostPhotoEvent.Invoke(status, message);
		}
	}
	
	public void pageCloseFinish(string rewardList)
	{
		// Parses a comma-separated list of reward numbers. "3,,5" yields [3, 5] because empty
		// pieces are skipped, and "" yields an empty array; a non-numeric piece makes int.Parse
		// throw FormatException.
		string[] rewardNo = rewardList.Split (',');
		List<int> rewardIDList = new List<int>();
		foreach (var item in rewardNo) {
			if (item != string.Empty)
			{
				rewardIDList.Add(int.Parse(item));
			}
		}
		
		int[] rewardIDArray = rewardIDList.ToArray ();
		
		if (GetInviteRewardEvent != null)
		{
			GetInviteRewardEvent.Invoke(rewardIDArray);
		}
	}
}
