/*
 * Holds the logged-in user's fields. createLeUser fills them from the '|'-separated string that
 * ComeBack.loginCallback receives, and the getters expose them read-only. ReflashCredits is the
 * only other writer and updates only the credit count.
 */
using System;
using UnityEngine;

public class LeUser {
	
	// UserID
	private int userID = 0;
	// UserName
	private string userName;
	// User's Game Credits
	private int userCredits = 0;
	// SessionID
	private string sessionID;
	// Did User login via Facebook
	private bool isFacebook = false;
	
	private string loginType;
	#region Constructor start
	public LeUser()
	{
		
	}
	/// <summary>
	/// Create a User via given userString.
	/// LeUser format(android): userID|userName|userCredits|sessionID|isFacebook|loginType.
	/// LeUser format(iOS): userID|userName|userCredits|sessionID|isFacebook
	/// </summary>
	public void createLeUser(string userString){

		string[] tempUser = userString.Split('|');

		if(Application.platform == RuntimePlatform.Android){
			// Android needs at least six fields. A shorter string resets only userID and userName,
			// leaving credits, session and flags from the previous user. On iOS a string with
			// fewer than five fields changes nothing, and on other platforms no field is set.
			if(tempUser==null || tempUser.Length <6){
				Debug.Log("LeUser@createLeUser-->disabled userinfo="+userString);
				userID = 0;
				userName = string.Empty;
				return;
			}
			userID = Convert.ToInt32(tempUser[0]);
			userName = tempUser[1];
			userCredits = Convert.ToInt32(tempUser[2]);
			sessionID = tempUser[3];
			// Convert.ToBoolean accepts "True" or "False" in any case; "1" or "0" throws
			// FormatException, and so does a non-numeric id or credits field above.
			isFacebook = Convert.ToBoolean(tempUser[4]);
			loginType = tempUser[5];
		}else if(Application.platform == RuntimePlatform.IPhonePlayer){
			if(tempUser==null || tempUser.Length <5){
				Debug.Log("LeUser@createLeUser-->disabled userinfo="+userString);
				return;
			}
			userID = Convert.ToInt32(tempUser[0]);
			userName = tempUser[1];
			userCredits = Convert.ToInt32(tempUser[2]);
			sessionID = tempUser[3];
			isFacebook = Convert.ToBoolean(tempUser[4]);
		}
	}
	#endregion
	
	#region Getters
	public int UserID{
		get{ return userID;}
	}
	
	public string UserName{
		get{ return userName;}
	}
	
	public int Credits{
		get{ return userCredits;}
	}
	
	public string SessionID{
		get { return sessionID; }
	}
	public bool IsFacebook{
		get { return isFacebook; }
	}
	public string logingType{
		get{ return loginType;}
	}
	#endregion Getter/Setter
	
	public void ReflashCredits(int now) {
		// Locked
		lock (this) {
			this.userCredits = now;
		}
	}
	
} // End.
