/*
 * Default platform action that EvreVioSDKHelper uses when the player runs on neither Android nor
 * iPhone, and the base class that the platform bridges override. Each virtual method only writes a
 * log line, so SDK calls made in the editor or on desktop complete without reaching native code
 * and trigger no ComeBack callback.
 */
using System;
using UnityEngine;

public class LeBaseAction{
	
	/// <summary>
	/// For the communicate between Unity and OS, fill this Data please.
	/// CB_OBJ : the callback Object in Unity Project. (best is Singleton gameObject)
	/// </summary>

	public const string CB_OBJ = "ComeBackObj";

	//BaseAction callback.
	public const string LOGIN_CB = "loginCallback";
	//iOS
	public const string PAYMENT_CB = "paidCallback";
	/// <summary>
	/// Each callback-name constant equals the name of a public method on ComeBack. Native code uses
	/// these strings to reach those methods, so renaming either side without the other breaks that
	/// route.
	/// </summary>
	public const string IS_LOGIN_FACEBOOK_CB = "isLoginFacebookCallback";
	public const string LOGIN_FACEBOOK_CB = "loginFacebookCallback";
	public const string SHARE_CB = "shareCallback";
	public const string GET_REWARD_CB = "getRewardCallBack";
	public const string PAGE_CLOSE_CB = "pageCloseCallBack";
	public const string GET_FRIEND_CB = "getFriendListCallBack";
	public const string INVITE_CB = "inviteCallback";
	public const string USER_PROFILE_CB = "userProfileCallback";
	public const string REGISTRATION_ID_CB = "registrationIdCallback";
	public const string POST_PHOTO_CB = "postPhotoCallback";
	public const string GAME_PAY_CB = "gamePayCallback";
	public const string REQUEST_PERMISSION_CB = "requestPermissionCallback";
	
	//BaseAction virtual functions Start
	public virtual void Init(string appID, string language){
		Debug.Log("virtual function Init");
	}
	
	public virtual void CallLoginUI(){
		Debug.Log("virtual function CallLoginUI");
	}
	
	public virtual void NotifyLogout(){
		Debug.Log("virtual function NotifyLogout");
	}
	
	/// <summary>
	/// orderInfo arrives from EvreVioSDKHelper.Charge as "serverId|roleId|purchaseId", with the
	/// last field left empty when purchaseId is null, e.g. "s1|r9|gem100".
	/// </summary>
	public virtual void CallCharge(string purchaseId, string orderInfo){
		Debug.Log("virtual function Charge");
	}

	public virtual void ReflashCredits(){
		Debug.Log("virtual function ReflashCredits");
	}

	public virtual void isLoginFacebook(){
		Debug.Log("virtual function isLoginFacebook");
	}

	public virtual void loginFacebook(){
		Debug.Log("virtual function loginFacebook");
	}
	
	
	public virtual void Share(string title, string subtitle, string content, string url, string img, string[] idList){
		Debug.Log("virtual function Share");
	}
	
	public virtual void Invite(){
		Debug.Log("virtual function Invite");
	}
	
	//BaseAction virtual functions End
	
	//VendorAction virtual functions Start
	public virtual void ActivateAndroidApp(){
		Debug.Log("virtual function ActivateAndroidApp");
	}
	
	public virtual void ActivateIOSApp(){
		Debug.Log("virtual function ActivateAIOSApp");
	}


	//New In v1.1.5
	public virtual void getFriendList(string mode){
		Debug.Log("virtual function GetFriendList");
	}

	/// <summary>
	/// friendIdList is the comma join built by EvreVioSDKHelper.sendInvitation and ends with a
	/// trailing comma: ["a","b"] arrives as "a,b,", and a null array arrives as an empty string.
	/// </summary>
	public virtual void sendInvitation(string friendIdList, string inviteMessage){
		Debug.Log("virtual function sendInvitation");      
	}

	public virtual void showAnnouncement(){
		Debug.Log("virtual function showAnnouncement");
	}

	public virtual void getUserProfile(){
		Debug.Log("virtual function getUserProfile");
	}

	public virtual void getRegistrationId(){
		Debug.Log("virtual function getRegistration");
	}

	public virtual void postPhoto(Texture2D photo){
		Debug.Log("virtual function postPhoto");
	}


	public virtual void gamePay(string serverId, string roleId, string productId, 
	                            string productName, double productPrice, string productImageUrl){
		Debug.Log("virtual function gamePay");
	}

	public virtual void requestPermission(string[] permissionList){
	    Debug.Log("virtual function requestPermission");
	}
}
