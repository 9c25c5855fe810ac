/*
 * Asks the server which country a new member should join and what joining gives. The extension
 * coroutine queues a DBCgetRecommandCountry on dbm.commandQueue and waits one frame at a time
 * until the queue has run it. It then hands the country and the gift items to the two callbacks.
 * When the request fails, it shows the error in a confirm dialog and calls DatabaseManager.reboot.
 */
using System.Collections;

/// <summary>
/// ask the server which country a new member should join, and the gifts for joining it
/// </summary>
public static class DBCgetRecommandCountryExt
{
	public static IEnumerator getRecommandCountry(this DatabaseManager dbm, System.Action<int> recommand, System.Action<ItemInfoObject[]> items)
	{
		DBCgetRecommandCountry getRecommandCountry = new DBCgetRecommandCountry(dbm);
		dbm.commandQueue.push(getRecommandCountry);
		// execute sets completed whether or not the request succeeded, so this loop ends either
		// way.
		while (getRecommandCountry.executing != DBCommandBase.Status.completed)
		{
			yield return null;
		}

		if (!getRecommandCountry.result.isSuccess)
		{
			yield return dbm.StartCoroutine(SystemDialog.confirmDialog(getRecommandCountry.getErrorMessage(), string.Empty));
			DatabaseManager.reboot();
		}

		recommand(getRecommandCountry.recommand);
		items(getRecommandCountry.itemInfos);
	}
}

public class DBCgetRecommandCountry : DBCommandBase
{
	public int recommand;
	public ItemInfoObject[] itemInfos = new ItemInfoObject[0];

	public DBCgetRecommandCountry(DatabaseManager dbm) : base(dbm)
	{
		this.priority = 0;
		this.targetAPI = "MemberAction/getRecommandCountry";
		this.apiDebugCode = "GRCC";
	}

	public override IEnumerator execute()
	{
		this.executing = Status.executing;
		yield return this.dbm.StartCoroutine(this.send());

		if (this.result.isSuccess && this.result.data != null)
		{
			// A missing country field gives 0, and a gift's missing type or amount gives -1.
			// Without a gifts field, or on failure, itemInfos stays the empty array, so the
			// callback never receives null.
			recommand = LitJson.JsonToValue.Int(result.data, "country", 0);
			if (result.data.Contains("gifts"))
			{
				itemInfos = new ItemInfoObject[result.data["gifts"].Count];
				for (int i = 0; i < result.data["gifts"].Count; ++i)
				{
					itemInfos[i] = new ItemInfoObject(LitJson.JsonToValue.Int(result.data["gifts"][i], "type", -1),
													  LitJson.JsonToValue.Int(result.data["gifts"][i], "amount", -1));
				}
			}
		}

		this.executing = Status.completed;
	}
}
