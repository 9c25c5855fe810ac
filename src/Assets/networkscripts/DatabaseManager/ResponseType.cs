/*
 * Turns a server reply, or a locally made error, into one result holding a success flag, numeric
 * type, message, data and the decrypted raw text. The string constructor also updates
 * DatabaseManager.timeDiff from the server's clock.
 */
using UnityEngine;
using System.Collections;
using LitJson;

public class ResponseType
{
	public enum ErrorType
	{
		memberIDfailed = 100,
		differentLoginHash = 101,
		loginAgain = 102,
		memberIsPvPing = 103,
		versionError = 104,
		sessionFail = 105,
		
		checkDataFailed = 200,
		
		startPvPfailed = 300,
		endPvPfailed = 301,
		alreadyRevenged = 302,
		opponentIsOnline = 303,
		opponentIsPvPing = 304,
		opponentIsProtected = 305,
		opponentIsBlessed = 306,
		
		evreVioRepeatedOrder = 501,
		evreVioItemNotFound = 502,
		evreVioMemberIDnotFound = 503,
		evreVioFBShareInfoFail = 600,
		
		systemError = 998,
		timeout = 999,
		maintenance = 1000,
	}
	
	
	public ResponseType(DatabaseManager dbm, string jsonStr)
	{
		jsonStr = DBCommandBase.decrypt(jsonStr.Trim());
		raw = jsonStr;
		// represent JSON Object or JSON Array
		JsonData jsonData;
		// A reply that is not valid JSON becomes a systemError with localized text, while raw
		// still keeps the decrypted string.
		try {
			jsonData = JsonMapper.ToObject(jsonStr);
		}
		catch (JsonException) 
		{
			this.isSuccess = false;
			this.type = (int)ErrorType.systemError;
			this.message = dbm.localeString("connection", "systemError");
			
			this.data = null;
			return ;			
		}
		
		this.isSuccess = JsonToValue.Bool (jsonData, "isSuccess", false);
		if(((IDictionary)jsonData).Contains("now"))
		{
			long now = JsonToValue.Long(jsonData, "now", -1);
			// Offset of server time from local UTC epoch milliseconds. For example, server
			// 1,000,500 against local 1,000,000 gives 500.
			DatabaseManager.timeDiff = now - (long)(System.DateTime.UtcNow - DatabaseManager.Jan1st1970).TotalMilliseconds;
		}
		
		// Without responseType, type stays 0 and message stays null.
		if(((IDictionary)jsonData).Contains("responseType"))
		{
			this.type = JsonToValue.Int(jsonData["responseType"], "type", -1);
			// All 200-range codes collapse to 200 (checkDataFailed), so 245 is handled as 200.
			if(200 <= type && type < 300) type = 200;
			this.message = JsonToValue.String(jsonData["responseType"], "message", string.Empty);
		}
		
		if(((IDictionary)jsonData).Contains("data"))
			this.data = jsonData["data"];
		else
			this.data = null;
	}
	
	public ResponseType(bool isSuccess, int type, string message, JsonData data)
	{
		this.raw = string.Empty;
		this.isSuccess = isSuccess;
		this.type = type;
		this.message = message;
		this.data = data;
	}
	
	public string raw {
		get;
		private set;
	}
	
	public bool isSuccess {
		get;
		private set;
	}

	public int type{
		get;
		private set;
	}
			
	public string message {
		get;
		private set;
	}

	public JsonData data {
		get;
		private set;
	}
}
