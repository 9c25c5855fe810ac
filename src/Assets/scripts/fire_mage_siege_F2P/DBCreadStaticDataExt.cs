/*
 * Queues a DBCreadStaticData command and waits for it to finish. It then treats any non-empty
 * result message as the error that triggers the dialog and a reboot, rather than checking the
 * success flag as the other commands do.
 */
using System.Collections;

/// <summary> StreamingAssetsから静的データを読み込む </summary>
public static class DBCreadStaticDataExt
{
	public static IEnumerator readStaticData(this DatabaseManager dbm)
	{
		DBCreadStaticData readStaticData = new DBCreadStaticData(dbm);
		dbm.commandQueue.push(readStaticData);
		while (readStaticData.executing != DBCommandBase.Status.completed)
		{
			yield return null;
		}

		//通信エラーの時メッセージ表示後、リブートさせる
		if (!string.IsNullOrEmpty(readStaticData.result.message))
		{
			yield return dbm.StartCoroutine(SystemDialog.confirmDialog(readStaticData.getErrorMessage(), string.Empty));
			DatabaseManager.reboot();
		}
	}
}
