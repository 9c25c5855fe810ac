/*
 * Registers a member with the server using an ID, a chosen country and a gift flag, through the
 * same queue-and-poll pattern as the other command extensions. evreVioRegister pushes a
 * DBCleGameRegister, yields each frame until it reports completed, and on failure shows the error
 * dialog and calls reboot. On success, execute copies the member's id, loginHash and name from the
 * reply into the DatabaseManager and then calls updateMemberData.
 */
using System.Collections;

public static class DBCleGameRegisterExt
{
	public static IEnumerator evreVioRegister(this DatabaseManager dbm, int evreVioId,int country , bool haveGift)
	{
		DBCleGameRegister evreVioRegister = new DBCleGameRegister(dbm, evreVioId, country, haveGift);
		dbm.commandQueue.push(evreVioRegister);
		while (evreVioRegister.executing != DBCommandBase.Status.completed)
		{
			yield return null;
		}

		//通信エラーの時メッセージ表示後、リブートさせる
		if (!evreVioRegister.result.isSuccess)
		{
			yield return dbm.StartCoroutine(SystemDialog.confirmDialog(evreVioRegister.getErrorMessage(), string.Empty));
			DatabaseManager.reboot();
		}
	}
}

public class DBCleGameRegister : DBCommandBase
{
	public DBCleGameRegister(DatabaseManager dbm, int evreVioId, int country, bool haveGift) : base(dbm)
	{
		this.priority = 0;
		this.targetAPI = "MemberAction/evreVioRegister";
		this.apiDebugCode = "lGRG";

		// These values go in as JSON numbers and a boolean, whereas the check command sends its ID
		// as a string.
		this.data["country"] = country;
		this.data["evreVioId"] = evreVioId;
		this.data["haveGift"] = haveGift;
	}

	public override IEnumerator execute()
	{
		this.executing = Status.executing;
		yield return this.dbm.StartCoroutine(this.send());

		if (this.result.isSuccess)
		{
			// Missing fields fall back to -1 for id and loginHash and to an empty string for the
			// name.
			this.dbm.id = LitJson.JsonToValue.Long(this.result.data["member"], "id", -1);
			this.dbm.loginHash = LitJson.JsonToValue.Long(this.result.data["member"], "loginHash", -1);
			this.dbm.username = LitJson.JsonToValue.String(this.result.data["member"], "name", string.Empty);

			// This runs after all three fields are assigned, so it sees the new identity.
			this.dbm.updateMemberData();
		}

		//終わったらステータスを変更。
		this.executing = Status.completed;
	}
}
