/*
 * Sends a new player name and country name together in one request and waits until it completes.
 * Neither value is checked here and the result is not read, so this code does not update any local
 * names.
 */
using UnityEngine;
using System.Collections;

[APItype.InformServerWithACK]
public static class DBCupdateNameExt
{
	public static IEnumerator updateName(this DatabaseManager dbm, string newUsername, string newCountryName)
	{
		DBCupdateName updateName = new DBCupdateName(dbm, newUsername, newCountryName);
		dbm.commandQueue.push(updateName);
		
		while (updateName.executing != DBCommandBase.Status.completed)
		{
			yield return null;
		}
	}
}

public class DBCupdateName : DBCommandBase {

	public DBCupdateName(DatabaseManager dbm, string newUsername, string newCountryName) : base(dbm)
	{
		priority = 100;
		targetAPI = "MemberAction/updateName";
		apiDebugCode = "UPNA";
		
		data ["name"] = newUsername;
		data ["countryName"] = newCountryName;
	}
}
