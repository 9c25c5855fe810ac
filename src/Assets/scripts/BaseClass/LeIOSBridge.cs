/*
 * iOS implementation of the SDK actions, which EvreVioSDKHelper chooses when the platform is
 * IPhonePlayer. It declares native functions through DllImport("__Internal"), which on iOS binds
 * to symbols linked into the app binary. It also overrides the base virtual methods, so calls made
 * on iOS skip the base class's log lines.
 */
using UnityEngine;
using System.Runtime.InteropServices;
using System;


public class LeIOSBridge : LeBaseAction {

	/// <summary>
	/// Passes the native side the callback GameObject name and the ComeBack method names, in the
	/// order listed, together with the app id and language. P/Invoke binds arguments by position,
	/// so this order must match the native signature.
	/// </summary>
	[DllImport("__Internal")]
	private static extern void InitSDK( string CB_OBJ, //CallBack Object

	                                    string LOGIN_CB, string PAYMENT_CB, //Login & Payment
	                                    string GET_REWARD_CB, string PAGE_CLOSE_CB, string GET_FRIEND_CB, string INVITE_CB, // Invite
		                                string USER_PROFILE_CB, string REGISTRATION_ID_CB, //get user information.
	                                    string SHARE_CB, string POST_PHOTO_CB, //Share
		                                string appid, string language				//initial parameter.
	                                  );
	[DllImport ("__Internal")]
	private static extern void GoLogin();
	[DllImport ("__Internal")]
	private static extern void DoLogout();

	[DllImport ("__Internal")]
	private static extern void GoInvite();

	[DllImport ("__Internal")]
	private static extern void GoCharge(string purchaseId, string orderInfo);

	[DllImport ("__Internal")]
	private static extern void GoShare(string title, string subtitle, string content, string url, string img);
	
	//New In v1.1.5
	[DllImport ("__Internal")]
	private static extern void GoGetFriendList(string mode);

	[DllImport ("__Internal")]
	private static extern void GoSendInvitation(string friendIdList );

	[DllImport ("__Internal")]
	private static extern void GoShowAnnouncement();

	[DllImport ("__Internal")]
	private static extern void GoGetProfile();

	[DllImport ("__Internal")]
	private static extern void GoGetRegistrationId();


	/// <summary>
	/// Takes the image as a raw byte array plus its length in bytes, because the marshalled array
	/// reaches native code as a pointer with no managed length attached.
	/// </summary>
	[DllImport ("__Internal")]
	private static extern void GoPostPhoto(byte[] photo, int length);


	//traking application lanuch for push notification
	[DllImport ("__Internal")]
	private static extern void GoActivate();
	
	public LeIOSBridge(){
	}

	public override void Init(string appID, string language){
	}


	public override void CallLoginUI(){
	}
	
	public override void NotifyLogout(){
	}

	
	public override void Invite(){
	}
	
	    
	public override void CallCharge(string purchaseId, string orderInfo){
	}
	
	public override void Share(string title, string subtitle, string content, string url, string img, string[] idList){
	}
	
	public override void getFriendList(string mode){
	}

	public override void sendInvitation(string friendIdList, string inviteMessage){
	}

	public override void showAnnouncement(){
	}

	public override void getUserProfile(){
	}

	public override void getRegistrationId(){
	}

	public override void postPhoto(Texture2D photo){
	}
	



	public override void ActivateIOSApp(){
	}
}
