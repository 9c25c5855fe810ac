using System;

using UnityEngine;

using System.Text;

/// <summary>
/// Evrevio SDK helper.
/// </summary>
public class EvreVioSDKHelper {


	// EvreVio SDK as singleton
	private static EvreVioSDKHelper helperInstance;

	private LeUser leUser;
	
	private LeBaseAction action; 
	public string GET_INVITABLE_FRIENDS = "invitable";
	public string GET_INVITED_FRIENDS = "invited";

	public string TRADITIONAL_CHINESE = "zh_TW";
	public string SIMPLIFIED_CHINESE = "zh_CN";
	public string English = "en";
	
	/// <summary>
	/// The bridge is chosen once, by runtime platform. Any other platform, such as the editor, gets
	/// LeBaseAction, which only logs.
	/// </summary>
	private EvreVioSDKHelper(){
		if(Application.platform == RuntimePlatform.Android){
			action = new LeAndroidBridge();
		}else if(Application.platform == RuntimePlatform.IPhonePlayer){
			action = new LeIOSBridge();
		}else{
			action = new LeBaseAction();
		}
		
		// new an LeUser as normal user.
		leUser = new LeUser();
	}
	
	private static System.Object m_lock = new System.Object();
	
	// get EvreVio SDK as singleton
	public static EvreVioSDKHelper Instance{
		get{
			// Checked again inside the lock, so two threads that both saw null cannot each create
			// an instance.
			if(helperInstance==null){
				lock(m_lock){
					if(helperInstance==null){
						helperInstance = new EvreVioSDKHelper();
					}
				}
			}
			return helperInstance;
		}
	}
	
	// getter, User is LeUser. for vendor Demo.
	public LeUser User{
		get{ return leUser; }
	}
	
	// call SDK to init Game SDK. 
	// appID : the GameSDK's appid
	// lang  : the user's language
	public void Init(string appID, string language){
		action.Init(appID, language);
	}
	
	
	public void LoginUI(){
		action.CallLoginUI();
	}
	
	public void Logout(){
		action.NotifyLogout();
	}
	

	// Charge start
	public void Charge(string purchaseId, string serverId, string roleId){

		// Builds "serverId|roleId|purchaseId", for example "s1|r9|p100". A null purchaseId leaves
		// a trailing bar: "s1|r9|".
		StringBuilder orderInfo = new StringBuilder();

		orderInfo.Append(serverId);
		orderInfo.Append('|');
		orderInfo.Append(roleId);
		orderInfo.Append('|');
		if(purchaseId!=null){
		orderInfo.Append(purchaseId);
		}

		action.CallCharge(purchaseId,orderInfo.ToString());
	} 



	public void isLoginFacebook(){
		action.isLoginFacebook();
	}
	
	public void loginFacebook(){
		action.loginFacebook();
	}


	public void Share(string title, string subtitle, string content, string url, string img, string[] idList){
		action.Share(title,subtitle,content,url,img,idList);
	}
	
	public void Invite() {
		action.Invite();
	}
	
	public void ReflashCredits() {
		action.ReflashCredits();
	}
	
	
	// Activate Application
	public void ActivateAndroidApp(){
		action.ActivateAndroidApp();
	}

	public void ActivateIOSApp(){
		action.ActivateIOSApp();
	}


	// new functions with v1.1.0 version

    /// mode == invitable : get invitable friend list.
    /// mode == invited : get already invited friend list.

	public void getFriendList(string mode){
		action.getFriendList(mode);
	}

    /// friendIdList : the user you want to invite. Separate with "," (MUST NOT NULL)
    /// inviteMessage : show message to the target user. 
    /// TRIGGER : in Callback : FB into Background. AppRequest Dialog (call inviteCallback)
	public void sendInvitation(string[] friendIdList, string inviteMessage){
        #region key code : deal string, must not change.
        if(friendIdList != null){
            // Every id is followed by a comma, so {"a","b"} becomes "a,b,". An empty array gives
            // an empty string, the same as null.
            StringBuilder idListString = new StringBuilder();
    		for (int i = 0; i < friendIdList.Length; i++)
    		{
    			idListString.Append(friendIdList[i]);
    			idListString.Append(",");
    		}
    		action.sendInvitation(idListString.ToString(),inviteMessage);
        }else{
            action.sendInvitation(string.Empty, inviteMessage);
        }
        #endregion
	}

	public void showAnnouncement(){
		action.showAnnouncement();
	}

	public void getUserProfile(){
		action.getUserProfile();
	}

	public void getRegistrationId(){
		action.getRegistrationId();
	}

	public void postPhoto(Texture2D photo){
		action.postPhoto(photo);
	}

	public void gamePay(string serverId, string roleId, string productId, 
	                    string productName, double productPrice, string productImageUrl){
		action.gamePay(serverId, roleId, productId, productName, productPrice, productImageUrl);
	}

    public void requestPermission(string[] permissionList){
        action.requestPermission(permissionList);
    }
}
