/*
 * Fetches the task list and, on success with a tasks field, replaces missionCenter.missions with
 * one MissionDynamicInfoObject per entry, in the response's order. The extension waits until the
 * command is completed.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using LitJson;

[APItype.RequestingData]
public static class DBCreadTasksExt
{
	public static IEnumerator readTasks(this DatabaseManager dbm, MissionCenter missionCenter)
	{
		DBCreadTasks readTasks = new DBCreadTasks(dbm, missionCenter);
		dbm.commandQueue.push(readTasks);
		
		while (readTasks.executing != DBCommandBase.Status.completed)
		{
			yield return null;
		}
	}
}

public class DBCreadTasks : DBCommandBase {
	private MissionCenter missionCenter;
	public DBCreadTasks(DatabaseManager dbm, MissionCenter missionCenter) : base(dbm)
	{
		priority = 100;
		targetAPI = "MessageAction/readTasks";
		apiDebugCode = "MRDT";
		this.missionCenter = missionCenter;
	}
	
	public override IEnumerator execute()
	{
		executing = Status.executing;
		yield return dbm.StartCoroutine (send ());
		// Both a success and a tasks field are required; otherwise the existing missions stay as
		// they were.
		if(result.isSuccess && result.data.Contains("tasks"))
		{
			missionCenter.missions.Clear();
			for(int i=0; i<result.data["tasks"].Count; i++)
			{
				missionCenter.missions.Add(new MissionDynamicInfoObject(result.data["tasks"][i]));
			}
		}
		executing = Status.completed;
	}
}
