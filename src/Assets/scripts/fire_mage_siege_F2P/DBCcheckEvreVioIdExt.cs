/*
 * Checks an ID with the server and hands the reply's country value and gift list to the caller's
 * two callbacks. The extension method pushes a DBCcheckEvreVioId onto the DatabaseManager command
 * queue and yields each frame until the command's execute marks it completed. On a failed result
 * it shows an error dialog and calls reboot. execute sends the request, parses 'country' into
 * recommand and 'gifts' into itemInfos, and, when a 'member' entry carries an id, writes that id
 * and name back into the DatabaseManager.
 */
using System.Collections;

public static class DBCcheckEvreVioIdExt
{
	/// <summary>直接DBにLeGameIDを問い合わせて、
	/// 有効かチェックし、
	/// それに対応して紐づいているマスターデータを、現状の自分のマスターデータに
	/// 紐づけたり、
	/// 転入受付期間の場合は、転入齧って、
	/// 引き継いだユーザーデータを返す。
	/// </summary>
	public static IEnumerator checkEvreVioId(this DatabaseManager dbm, int evrevioId, System.Action<int> recommand, System.Action<ItemInfoObject[]> items)
	{
		DBCcheckEvreVioId checkEvreVioId = new DBCcheckEvreVioId(dbm, evrevioId);
		dbm.commandQueue.push(checkEvreVioId);
		// The queue runs the command. This loop only yields one frame at a time, and execute sets
		// completed after parsing, so the fields read below are already filled when it exits.
		while (checkEvreVioId.executing != DBCommandBase.Status.completed)
		{
			yield return null;
		}

		//通信エラーの時メッセージ表示後、リブートさせる
		if (!checkEvreVioId.result.isSuccess)
		{
			yield return dbm.StartCoroutine(SystemDialog.confirmDialog(checkEvreVioId.getErrorMessage(), string.Empty));
			DatabaseManager.reboot();
		}

		// recommand is -1 when the reply has no 'country', and items receives an empty array when
		// 'gifts' is absent.
		recommand(checkEvreVioId.recommand);
		items(checkEvreVioId.itemInfos);
	}
}

public class DBCcheckEvreVioId : DBCommandBase
{
	public int recommand;
	public ItemInfoObject[] itemInfos;

	public long id;
	public string name;

	public DBCcheckEvreVioId(DatabaseManager dbm, int EvreVioId) : base(dbm)
	{
		this.priority = 0;
		this.targetAPI = "MemberAction/checkEvreVioId";
		this.apiDebugCode = "lGID";

		// The ID is sent as a string built by concatenation, so 1234 becomes "1234".
		this.data["evreVioId"] = string.Empty + EvreVioId;
	}

	public override IEnumerator execute()
	{
		this.executing = Status.executing;
		yield return this.dbm.StartCoroutine(this.send());

		// Parsing is skipped when the call failed or the reply has no data, and the command still
		// reaches completed.
		if (this.result.isSuccess && this.result.data != null)
		{
			recommand = LitJson.JsonToValue.Int(result.data, "country", -1);
			if (result.data.Contains("gifts"))
			{
				// Each gift becomes one ItemInfoObject from its 'type' and 'amount', each falling
				// back to -1 when absent, in the reply's order.
				itemInfos = new ItemInfoObject[result.data["gifts"].Count];
				for (int i = 0; i < result.data["gifts"].Count; ++i)
				{
					itemInfos[i] = new ItemInfoObject(LitJson.JsonToValue.Int(result.data["gifts"][i], "type", -1),
													  LitJson.JsonToValue.Int(result.data["gifts"][i], "amount", -1));
				}
			}
			else
			{
				itemInfos = new ItemInfoObject[0];
			}

			if (result.data.Contains("member"))
			{
				id = LitJson.JsonToValue.Long(result.data["member"], "id", -1);
				name = LitJson.JsonToValue.String(result.data["member"], "name", string.Empty);
				//ここで、dbmのおかしくなってるユーザー情報を復活させる。
				if (id != -1)
				{
					// Only a found member id overwrites the manager's id and username. The -1
					// fallback for a missing id leaves them as they were.
					dbm.id = id;
					dbm.username = name;
				}
			}
		}

		//終わったらステータスを変更。
		this.executing = Status.completed;
	}
}
