/*
 * Logs in to the server. The extension queues a DBClogin, waits frame by frame for it to complete,
 * and after an error dialog calls reboot if the result failed. The constructor builds a
 * 'loginInfo' object from the social session ID, push token, locale and a platform code. On a
 * successful reply with data, execute stores the member id and loginHash in the DatabaseManager
 * and refreshes member data.
 */
using System.Collections;

/// <summary>サーバーモジュールのログイン実行
/// ログインが成功した場合は、loginHashが書き込まれる。
/// 書き込まれたログインハッシュは、ゲーム情報が返る際、適用される。
/// </summary>
public static class DBCloginExt
{
	public static IEnumerator login(this DatabaseManager dbm)
	{
		DBClogin login = new DBClogin(dbm);
		dbm.commandQueue.push(login);
		while (login.executing != DBCommandBase.Status.completed)
		{
			yield return null;
		}

		//通信エラーの時メッセージ表示後、リブートさせる
		if (!login.result.isSuccess)
		{
			yield return dbm.StartCoroutine(SystemDialog.confirmDialog(login.getErrorMessage(), string.Empty));
			DatabaseManager.reboot();
		}
	}
}

public class DBClogin : DBCommandBase
{
	public DBClogin(DatabaseManager dbm) : base(dbm)
	{
		// Priority is 10 here, against 0 for the registration, check and quick-login commands and
		// 110 for logout.
		this.priority = 10;
		this.targetAPI = "MemberAction/login";
		this.apiDebugCode = "LGIN";
		this.data["loginInfo"] = new LitJson.JsonData();
		this.data["loginInfo"]["evreVioSessionId"] = EvreVioHandler.Instance.socialSessionID;
		this.data["loginInfo"]["pushToken"] = EvreVioHandler.Instance.pushToken;
		this.data["loginInfo"]["language"] = dbm.locale;

		// Platform codes: Android sends 1, iPhone player sends 2, and any other runtime, including
		// the editor, sends 99.
		if (UnityEngine.Application.platform == UnityEngine.RuntimePlatform.Android)
		{
			this.data["loginInfo"]["platform"] = 1;
		}
		else if (UnityEngine.Application.platform == UnityEngine.RuntimePlatform.IPhonePlayer)
		{
			this.data["loginInfo"]["platform"] = 2;
		}
		else
		{
			this.data["loginInfo"]["platform"] = 99;
		}
	}

	public override IEnumerator execute()
	{
		this.executing = Status.executing;
		yield return this.dbm.StartCoroutine(this.send());


		if (this.result.isSuccess && this.result.data != null)
		{
			// Only id and loginHash are taken from the reply, so the manager's username keeps its
			// current value.
			this.dbm.id = LitJson.JsonToValue.Long(this.result.data["member"], "id", -1);
			this.dbm.loginHash = LitJson.JsonToValue.Long(this.result.data["member"], "loginHash", -1);
			//ここでupdateしないとおかしくなる
			dbm.updateMemberData();
		}

		//終わったらステータスを変更。
		this.executing = Status.completed;
	}
}
