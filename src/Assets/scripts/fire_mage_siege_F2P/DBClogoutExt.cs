/*
 * Sends a logout request through the command queue and waits for it to complete. On failure it
 * shows the result's own message, not getErrorMessage, and then calls reboot. DBClogout defines
 * only a constructor that sets the API path and a priority of 110, so sending and result handling
 * come from DBCommandBase.
 */
using System.Collections;


///<summary>ログアウトする。</summary>
public static class DBClogoutExt
{
	///<summary>ユーザーが自らログアウトする場合</summary>
	public static IEnumerator logout(this DatabaseManager dbm)
	{
		DBClogout logout = new DBClogout(dbm);
		dbm.commandQueue.push(logout);
		while (logout.executing != DBCommandBase.Status.completed)
		{
			yield return null;
		}

		//通信エラーの時メッセージ表示後、リブートさせる
		if (!logout.result.isSuccess)
		{
			yield return dbm.StartCoroutine(SystemDialog.confirmDialog(logout.result.message, string.Empty));
			DatabaseManager.reboot();
		}
	}
}

public class DBClogout : DBCommandBase
{
	public DBClogout(DatabaseManager dbm) : base(dbm)
	{
		this.priority = 110;
		this.targetAPI = "MemberAction/logout";
		this.apiDebugCode = "LGOT";
	}
}
