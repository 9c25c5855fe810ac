/*
 * Performs a quick login that sends the manager's current username to the server, in two forms:
 * one with only the name, and one that also sends a chosen country and a gift flag. Both extension
 * overloads queue a DBCquickLogin, poll each frame until it completes, and on failure show the
 * error dialog and call reboot. On success, execute stores the returned member id and loginHash
 * and calls updateMemberData, leaving the username as it was sent.
 */
using System.Collections;

/// <summary>新規ユーザー登録を行う。</summary>
public static class DBCquickLoginExt
{
	public static IEnumerator quickLogin(this DatabaseManager dbm)
	{
		DBCquickLogin quickLogin = new DBCquickLogin(dbm);
		dbm.commandQueue.push(quickLogin);
		while (quickLogin.executing != DBCommandBase.Status.completed)
		{
			yield return null;
		}

		//通信エラーの時メッセージ表示後、リブートさせる
		if (!quickLogin.result.isSuccess)
		{
			//安全のためリブートさせる
			yield return dbm.StartCoroutine(SystemDialog.confirmDialog(quickLogin.getErrorMessage(), string.Empty));
			DatabaseManager.reboot();
		}
	}

	/// <summary>
	/// The flow is the same as the overload above. Only the request body differs, by the added
	/// 'country' and 'haveGift' fields.
	/// </summary>
	public static IEnumerator quickLogin(this DatabaseManager dbm, int selectCountry , bool haveGift)
	{
		DBCquickLogin quickLogin = new DBCquickLogin(dbm, selectCountry, haveGift);
		dbm.commandQueue.push(quickLogin);
		while (quickLogin.executing != DBCommandBase.Status.completed)
		{
			yield return null;
		}

		//通信エラーの時メッセージ表示後、リブートさせる
		if (!quickLogin.result.isSuccess)
		{
			//安全のためリブートさせる
			yield return dbm.StartCoroutine(SystemDialog.confirmDialog(quickLogin.getErrorMessage(), string.Empty));
			DatabaseManager.reboot();
		}
	}
}

public class DBCquickLogin : DBCommandBase
{
	public DBCquickLogin(DatabaseManager dbm) : base(dbm)
	{
		this.priority = 0;
		this.targetAPI = "MemberAction/quickLogin";
		this.apiDebugCode = "QLGI";

		// The name is read from dbm.username when the command is built, so assigning a new
		// username after queuing does not change what is sent.
		this.data["name"] = dbm.username;
	}

	public DBCquickLogin(DatabaseManager dbm, int selectCountry,bool haveGift) : base(dbm)
	{
		this.priority = 0;
		this.targetAPI = "MemberAction/quickLogin";
		this.apiDebugCode = "QLGI";

		this.data["name"] = dbm.username;
		this.data["country"] = selectCountry;
		this.data["haveGift"] = haveGift;
	}

	public override IEnumerator execute()
	{
		this.executing = Status.executing;
		yield return this.dbm.StartCoroutine(this.send());

		if (this.result.isSuccess)
		{
			// Missing values fall back to -1 before updateMemberData runs on them.
			this.dbm.id = LitJson.JsonToValue.Long(this.result.data["member"], "id", -1);
			this.dbm.loginHash = LitJson.JsonToValue.Long(this.result.data["member"], "loginHash", -1);
			this.dbm.updateMemberData();
		}

		//終わったらステータスを変更。
		this.executing = Status.completed;
	}
}
