/*
 * Receives string results from the native game SDK and turns them into C# events. Native code
 * targets a GameObject named by LeBaseAction.CB_OBJ, and each public callback here has the same
 * name as one of the callback-name constants in LeBaseAction. This component must therefore sit on
 * that object, and its method names must stay in step with those constants. Every callback logs
 * its raw input, splits it on '|' or ',' when the payload has several fields, and invokes its
 * event only when at least one handler is subscribed. The login callback also fills the shared
 * LeUser through the EvreVioSDKHelper singleton, and the login and payment callbacks overwrite the
 * static RESULT_MESSAGE.
 */
using UnityEngine;

public class ComeBack : MonoBehaviour {
	
	//BaseAction callback.
	public delegate void loginFinishDelegate();
	public delegate void payFinishDelegate(string status, string message);	// status="-1" is failed, status="0" is unfinished, status="1" is succeed
	public delegate void isLoginFacebookDelegate(bool result);
	public delegate void loginFacebookDelegate(string result);
	//iOS callback event
	public delegate void shareFinishDelegate(string result, string postID);
	public delegate void getRewardDelegate(string rewardNo);
	public delegate void pageCloseDelegate(string rewardList);
	public delegate void getFriendListDelegate(string[] idList, string[] nameList, string[] pictureList);
	public delegate void sendFBInviteDelegate(string result);
	public delegate void gerFBUserProfileDelegate(string id, string name, string pictureUrl);
	public delegate void getRegistrationIdDelegate(string id);
	public delegate void postPhotoDelegate(string status, string message);
	public delegate void gamePayDelegate(string status);
	public delegate void requestPermissionDelegate(string[] result);
	
    public static string INVITE_SUCCESS = "Success";
	public static string INVITE_FAIL = "Fail";
	public static string INVITE_CANCEL = "Cancel";
	public static string INVITE_EXCEPTION = "Exception";
	/// <summary>
	/// Static, so every instance shares it. loginCallback and paidCallback overwrite it, so it
	/// holds only the latest result; before either runs it reads "no message".
	/// </summary>
	public static string RESULT_MESSAGE = "no message";
	
	// status start
	/// <summary>
	///  0 = may not be finished, but cannot be running,
	/// ex : Activity.isFinishing()
	/// 1 = pay finished.--success. used to tell client and end loop.
	/// -1 = pay fail.      used to tell client.
	/// </summary>
	private const string STATUS_FAIL = "-1";
	private const string STATUS_SUCCESS = "1";
	private const string STATUS_UNFINISHED = "0";
	// status end
	
	// callback events for Function.
	public event loginFinishDelegate loginFinishEvent;
	public event payFinishDelegate payFinishEvent;
	public event isLoginFacebookDelegate isLoginFacebookEvent;
	public event loginFacebookDelegate loginFacebookEvent;

	public void loginCallback(string uinfo){
		
		Debug.Log("ComeBack@Callback-->uinfo"+uinfo);
				
		// Parses uinfo into the singleton's LeUser before any handler runs, so loginFinishEvent
		// subscribers can read EvreVioSDKHelper.Instance.User and see the new values.
		EvreVioSDKHelper.Instance.User.createLeUser(uinfo);
		
		RESULT_MESSAGE = "Login success:"+uinfo;
		
		if(loginFinishEvent != null){
			loginFinishEvent();
		}
		
	}
	
	public void paidCallback(string result){
		Debug.Log("ComeBack@PaidCallback : "+result);
		
		// Expects "status|message", e.g. "1|order42" gives status "1" and message "order42"; any
		// fields after the second reach only RESULT_MESSAGE on the failure branch and are not
		// passed to handlers.
		string[] info = result.Split('|');

		// With fewer than two fields, e.g. "1", the method returns before the event, so payment
		// subscribers get no notification for that call.
		if(info.Length<2){
			Debug.LogError("ComeBack@PaidCallback-->fail paid.:"+result);
			return;
		}
		
		// Only "1" counts as success; "0" (unfinished) and "-1" (failed) both take the else
		// branch, but handlers still receive the raw status and can tell them apart.
		if(info[0]==STATUS_SUCCESS){
			RESULT_MESSAGE = "paid success"+info[1];
		}else{
			Debug.Log("ComeBack@PaidCallback-->paid result:"+result);
			RESULT_MESSAGE = "paid fial:"+result;
		}
		
		if(payFinishEvent != null){
			payFinishEvent(info[0],info[1]);
		}
		
	}


	// result : true has Facebook Login. false doesn't login
	public void isLoginFacebookCallback(string code){
		Debug.Log("ComeBack@isLoginFacebookCallback : "+code);
		bool result = false;
		// Only the exact code "0" maps to true; any other string, including "1", reports false.
		if(code == "0"){
			result = true;
		}
		if(isLoginFacebookEvent != null){
			isLoginFacebookEvent(result);
		}	
	}
	
	// login result : "1" Success; "0" Fail; "-1" exception
	public void loginFacebookCallback(string result){
		Debug.Log("ComeBack@loginFacebookCallback : "+result);
		if(loginFacebookEvent != null){
			loginFacebookEvent(result);
		}
	}


	public event shareFinishDelegate ShareFinishEvent;
	
	public void shareCallback(string result){
		Debug.Log("ComeBack@ShareCallback : "+result);      
		
		// "0|12345" yields code "0" and postID "12345"; a result without '|', or with more than
		// two fields, leaves postID empty.
		string[] tempArray = result.Split('|');
		
		string code = tempArray[0];
		
		string postID = string.Empty;
		
		if(tempArray.Length == 2){
			postID = tempArray[1];
		}
		
		if(ShareFinishEvent != null){
			ShareFinishEvent(code, postID);
		}
	}


    public event getRewardDelegate GetRewardEvent;
	
    public void getRewardCallBack(string rewardNo){
        Debug.Log("ComeBack@GetInviteReward : rewardNo : "+rewardNo);
		
        if(GetRewardEvent != null){
            GetRewardEvent(rewardNo);
        }
    }


    public event pageCloseDelegate PageCloseEvent;
	
    public void pageCloseCallBack(string rewardList){
        Debug.Log("ComeBack@pageCloseCallBack : rewardList : "+rewardList);
		
        if(PageCloseEvent != null){
            PageCloseEvent(rewardList);
        }
    }

    public event getFriendListDelegate GetFBFriendListEvent;
	
    public void getFriendListCallBack(string friendList){
        Debug.Log("ComeBack@FriendCallBack : friendList : "+ friendList);
		
		string[] tempAll = null;
		string[] ids = null;
		string[] names = null;
		string[] pictureURLs = null;
		
		// A null or empty list skips parsing, so handlers receive three null arrays rather than
		// empty ones.
		if(friendList != null && friendList != string.Empty){
			// Expects three '|' sections of parallel comma lists, e.g. "a,b|Ann,Bob|u1,u2" gives
			// ids [a,b], names [Ann,Bob] and pictures [u1,u2]; fewer than three sections throws
			// IndexOutOfRangeException.
			tempAll = friendList.Split('|');
			
			ids = tempAll[0].Split(',');
			
			names = tempAll[1].Split(',');
			
			pictureURLs = tempAll[2].Split(',');
			
		}
		
        if(GetFBFriendListEvent != null){
            GetFBFriendListEvent(ids, names, pictureURLs);
        }
    }

    public event sendFBInviteDelegate SendFBInviteEvent;
	
    public void inviteCallback(string result){
        Debug.Log("ComeBack@InviteCallback : "+ result);


        if(SendFBInviteEvent != null){
            SendFBInviteEvent(result);
        }
    }

    public event gerFBUserProfileDelegate GerFBUserProfileEvent;
	
    public void userProfileCallback(string userProfile){
        Debug.Log("ComeBack@userProfile : "+ userProfile);
        // Expects "id|name|pictureUrl". The fields are indexed only when a handler is subscribed,
        // and fewer than three fields then throws IndexOutOfRangeException.
        string[] tempArray = userProfile.Split('|');

		if(GerFBUserProfileEvent != null){
			GerFBUserProfileEvent (tempArray[0], tempArray[1], tempArray[2]);
		}

    }

    public event getRegistrationIdDelegate GetRegistrationIdEvent;
	
    public void registrationIdCallback(string registrationId){
        Debug.Log("ComeBack@registrationId : "+registrationId);

        if(GetRegistrationIdEvent != null){
            GetRegistrationIdEvent(registrationId);
        }
    }

    public event postPhotoDelegate PostPhotoEvent;
	
    public void postPhotoCallback(string result){
        Debug.Log("ComeBack@PostPhoto : " + result);
        // Same pattern with two fields, "status|message"; indexing happens only when a handler is
        // subscribed.
        string[] tempArray = result.Split('|');

        if(PostPhotoEvent != null){
            PostPhotoEvent(tempArray[0], tempArray[1]);
        }
    }
	



    public event gamePayDelegate GamePayEvent;
	
    public void gamePayCallback(string result){
        Debug.Log("ComeBack@gamePay : " + result);
        if(GamePayEvent != null){
            GamePayEvent (result);
        }
    }

    public event requestPermissionDelegate RequestPermissionEvent;
    public void requestPermissionCallback(string result){
        Debug.Log("ComeBack@requestPermission : " + result.ToString());
        // Splits a comma-separated permission list, e.g. "camera,storage" becomes a two-element
        // array; an empty string becomes one empty element.
        string[] tempArray = result.Split(',');
        if(RequestPermissionEvent != null){
            RequestPermissionEvent (tempArray);
        }
    }
	
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
