/*
 * Base for server commands: subclass constructors fill data, targetAPI, apiDebugCode and priority,
 * and the command is then queued on the DatabaseManager. execute runs send, which calls transmit
 * to add member credentials, encrypt the JSON as hex and post it, then handles error codes
 * according to the priority band. The executing status moves from waiting to executing to
 * completed, and callers poll it to know when result is ready.
 */
using UnityEngine;
using System.IO;
using System.Collections;
using System.Security.Cryptography;
using System.Text;
using LitJson;
using APItype;

public class DBCommandBase
{
	// request data
	protected DatabaseManager dbm;
	protected JsonData data;
	
	// response
	public ResponseType result { get; protected set; }
	
	public enum Status { waiting, executing, completed }
	public Status executing { get; protected set; }

	public static long lastTransmitTime = -1; 
	
	/// <summary>
	/// Lower values are served first by CommandQueue. The bands below 10, from 10 to 999, and 1000
	/// and up also decide how send handles errors.
	/// </summary>
	public int priority { get; protected set; }
	
	public const int connectOptPriority = 0;
	public const int loginOptPriority = 10;
	public const int tribalOptPriority = 100;
	public const int chattingPriority = 1000;
	
	/// <summary>
	/// Seconds one request may run, measured by summing Time.deltaTime, before transmit abandons
	/// it.
	/// </summary>
	protected const float timeOut = 29;
	
	public DBCommandBase(DatabaseManager dbm)
	{
		this.dbm = dbm;
		this.executing = Status.waiting;
		this.data = new JsonData();
		this.result = null;
	}

	public static string serverURL {
		get {
			return GlobalSettings.server;
		}
	}

	public string targetAPI { get; protected set; }
	public string apiDebugCode {get;protected set;}
	
	const string keyString = "YOUR_16BYTE_KEY_";
	static ICryptoTransform encryptor;
	static ICryptoTransform decryptor;

	
	public virtual IEnumerator execute ()
	{
		executing = Status.executing;
		yield return dbm.StartCoroutine(send());
		executing = Status.completed;
	}
	
	protected IEnumerator send()
	{
		yield return dbm.StartCoroutine(transmit());
		// Connect-band commands (priority below 10) treat session and maintenance errors as fatal:
		// they show the message, then reboot.
		if(priority < loginOptPriority)
		{
			if(result.type == (int)ResponseType.ErrorType.systemError 
				|| result.type == (int)ResponseType.ErrorType.memberIDfailed 
				|| result.type == (int)ResponseType.ErrorType.loginAgain
				|| result.type == (int)ResponseType.ErrorType.differentLoginHash 
				|| result.type == (int)ResponseType.ErrorType.maintenance)
			{
				yield return dbm.StartCoroutine(SystemDialog.confirmDialog(getErrorMessage(), string.Empty));
				DatabaseManager.reboot();
			}
		}
		else if(priority < chattingPriority)
		{
			// Commands from 10 to 999 reboot only on system, member-ID or login-hash errors.
			// Commands at 1000 and above get no handling here.
			if(result.type == (int)ResponseType.ErrorType.systemError 
				|| result.type == (int)ResponseType.ErrorType.memberIDfailed 
				|| result.type == (int)ResponseType.ErrorType.differentLoginHash)
			{
				yield return dbm.StartCoroutine(SystemDialog.confirmDialog(getErrorMessage(), string.Empty));
				DatabaseManager.reboot();
			}
			// An expired login is repaired in place by logging in again and sending the same
			// request once more. The new result is then checked by the conditions below.
			if(result.type == (int)ResponseType.ErrorType.loginAgain)
			{
				yield return dbm.StartCoroutine(DBCloginExt.login(dbm));
				yield return dbm.StartCoroutine(transmit());
			}
			
			if (result.type == (int)ResponseType.ErrorType.checkDataFailed)
			{
				yield return dbm.StartCoroutine(SystemDialog.confirmDialog(getErrorMessage(), string.Empty));
				DatabaseManager.softRestart();
			}
            if(result.type == (int)ResponseType.ErrorType.sessionFail)
            {
            	EvreVioHandler.Instance.resetSessionTime();
            	DatabaseManager.reboot();
            }
		}
	}
	
	IEnumerator transmit()
	{
		// Credentials are written into every request just before sending, so subclasses only fill
		// their own fields.
		data["member"] = new JsonData();
		data["member"]["id"] = dbm.id;
		data["member"]["loginHash"] = dbm.loginHash.ToString();
        
		DBCommandBase.lastTransmitTime = DatabaseManager.now;
		
		WWWForm wwwForm = new WWWForm();
		string jsonString = LitJson.JsonMapper.ToJson(data);
		string encryptString = encrypt(jsonString);
		wwwForm.AddField("json", encryptString);
		bool isTimeOut;
		WWW www;
		// Repeats until a request completes. Each timed-out attempt is disposed and the user
		// confirms a retry dialog. Half a second later a new WWW is built from the same form.
		while(true)
		{
			float timer = 0.0f;
			isTimeOut  = false;
			www = new WWW(serverURL + this.targetAPI, wwwForm);  
			while(!www.isDone && timer <= timeOut)
			{
				timer += Time.deltaTime;
				yield return null;
			}
			
			if(!www.isDone)
				{
					
				isTimeOut = true;
				www.Dispose();
				yield return dbm.StartCoroutine(SystemDialog.confirmDialog(dbm.localeString("connection", "retry"), string.Empty));
				
				yield return new WaitForSeconds(0.5f);
			}
			else
				break;
		}
				
		if(isTimeOut)
			result = new ResponseType(false, (int)ResponseType.ErrorType.timeout, dbm.localeString("connection", "timeout"), null);
		
		else if (!string.IsNullOrEmpty(www.error))
		{
			result = new ResponseType(dbm, www.error);
		}
		else {
			result = new ResponseType(dbm, www.text);
		}
	}

	/// <summary>
	/// Uses localized text for known ErrorType codes and the server message otherwise, then adds a
	/// debug tag. Example: BYCN, now 123456789 and myShowId 42 give "&lt;p&gt;(BYCN-123456-42)".
	/// </summary>
	public virtual string getErrorMessage()
	{
		string str;
		if(System.Enum.IsDefined(typeof(ResponseType.ErrorType), result.type))
			str = dbm.localeString("connection", ((ResponseType.ErrorType)result.type).ToString());
		else 
			str = result.message;
		
		str += "<p>" + "(" + apiDebugCode + "-" + (DatabaseManager.now/1000).ToString();
		if(dbm.socialHub.myShowId > 0) str+= "-" + dbm.socialHub.myShowId.ToString();
		str += ")";
		return str;
	}

	/// <summary>
	/// Returns the ciphertext as uppercase hex with no separators, two characters per byte; bytes
	/// 0A 1F become "0A1F".
	/// </summary>
	public static string encrypt(string plaintext)
  	{
    	if(encryptor == null || !encryptor.CanReuseTransform)
      		createEncryptor();

    	MemoryStream ms = new MemoryStream();
    	CryptoStream cs = new CryptoStream(ms, encryptor, CryptoStreamMode.Write);
    	byte[] bytes = Encoding.UTF8.GetBytes(plaintext);
    	cs.Write(bytes, 0, bytes.Length);
    	cs.FlushFinalBlock();
    	return System.BitConverter.ToString(ms.ToArray()).Replace("-", string.Empty);
  	}

  	/// <summary>
  	/// Reverses encrypt. Non-hex input, including odd lengths where the last Substring throws, is
  	/// returned unchanged, or empty when scrapUnencryptedText is true.
  	/// </summary>
  	public static string decrypt(string ciphertext, bool scrapUnencryptedText = false)
  	{
    	if(decryptor == null || !decryptor.CanReuseTransform)
      		createEncryptor();

    	byte[] bytes = new byte[ciphertext.Length / 2];
    	for (int i = 0; i < ciphertext.Length; i += 2) { 
			try { 
      			bytes[i / 2] = System.Convert.ToByte(ciphertext.Substring(i, 2), 16);
			}
			catch {
				return scrapUnencryptedText ? string.Empty : ciphertext;
			}
    	}
    
   	 	MemoryStream ms = new MemoryStream(bytes);
    	CryptoStream cs = new CryptoStream(ms, decryptor, CryptoStreamMode.Read);
    	// Sized to the ciphertext, which is never shorter than the plaintext. Unfilled zero bytes
    	// are trimmed as '\0' below.
    	byte[] plaintext = new byte[bytes.Length];
    	int n, total = 0; while((n = cs.Read(plaintext, total, plaintext.Length - total)) > 0) total += n;
    	string str = Encoding.UTF8.GetString(plaintext);
		str = str.TrimEnd('\0');
	    return str;
  	}

  	private static void createEncryptor()
  	{
    	RijndaelManaged rm = new RijndaelManaged();
    	byte[] keyByte = Encoding.UTF8.GetBytes(keyString);
    	byte[] none = new byte[16];
    	rm.Key = keyByte;
    	rm.IV = none;
    	rm.Padding = PaddingMode.ISO10126;
    	encryptor = rm.CreateEncryptor();
    	decryptor = rm.CreateDecryptor();
  	}
}
