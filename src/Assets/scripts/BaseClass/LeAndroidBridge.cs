using UnityEngine;

/// <summary>
/// Android side of the EvreVio SDK: calls the SDK's Java bridge; the SDK answers through
/// UnitySendMessage to CB_OBJ (ComeBack), as the iOS natives do.
/// </summary>
public class LeAndroidBridge : LeBaseAction {

	private const string SDK_CLASS = "com.evrevio.sdk.EvreVioBridge";

	private AndroidJavaClass sdk;

	public LeAndroidBridge(){
		sdk = new AndroidJavaClass(SDK_CLASS);
	}

	public override void Init(string appID, string language){
		sdk.CallStatic("InitSDK", CB_OBJ,
		               LOGIN_CB, PAYMENT_CB,
		               GET_REWARD_CB, PAGE_CLOSE_CB, GET_FRIEND_CB, INVITE_CB,
		               USER_PROFILE_CB, REGISTRATION_ID_CB,
		               SHARE_CB, POST_PHOTO_CB,
		               appID, language);
	}

	public override void CallLoginUI(){
		sdk.CallStatic("GoLogin");
	}
	
	public override void NotifyLogout(){
		sdk.CallStatic("DoLogout");
	}

	public override void Invite(){
		sdk.CallStatic("GoInvite");
	}
	    
	public override void CallCharge(string purchaseId, string orderInfo){
		sdk.CallStatic("GoCharge", purchaseId, orderInfo);
	}
	
	// the ids are joined with "," as sendInvitation does
	public override void Share(string title, string subtitle, string content, string url, string img, string[] idList){
		sdk.CallStatic("GoShare", title, subtitle, content, url, img, string.Join(",", idList));
	}
	
	public override void getFriendList(string mode){
		sdk.CallStatic("GoGetFriendList", mode);
	}

	public override void showAnnouncement(){
		sdk.CallStatic("GoShowAnnouncement");
	}

	public override void getUserProfile(){
		sdk.CallStatic("GoGetProfile");
	}

	public override void getRegistrationId(){
		sdk.CallStatic("GoGetRegistrationId");
	}

	//traking application lanuch for push notification
	public override void ActivateAndroidApp(){
		sdk.CallStatic("GoActivate");
	}
}
