/*
 * Queues a request to move one person to another house and waits frame by frame until the command
 * completes. If it fails, the error is shown in a confirm dialog and the game is then
 * soft-restarted.
 */
using UnityEngine;
using System.Collections;

[APItype.InformServerWithACK]
public static class DBCpeopleChangeHouseExt
{
	public static IEnumerator peopleChangeHouse(this DatabaseManager dbm, PeopleInfoObject pio, int newHouseID)
	{
		DBCpeopleChangeHouse peopleChangeHouse = new DBCpeopleChangeHouse(dbm, pio, newHouseID);
		dbm.commandQueue.push(peopleChangeHouse);
		
		while (peopleChangeHouse.executing != DBCommandBase.Status.completed)
		{
			yield return null;
		}
		
		if(!peopleChangeHouse.result.isSuccess)
		{
			// The restart runs only after the dialog coroutine finishes, so the player sees the
			// message before the game resets.
			yield return dbm.StartCoroutine(SystemDialog.confirmDialog(peopleChangeHouse.getErrorMessage(), string.Empty));
			DatabaseManager.softRestart();
		}
	}
}

public class DBCpeopleChangeHouse : DBCommandBase {
	public DBCpeopleChangeHouse(DatabaseManager dbm, PeopleInfoObject pio, int newHouseID) : base(dbm)
	{
		priority = 100;
		targetAPI = "PeopleAction/peopleChangHouse";
		apiDebugCode = "PPCH";

		data ["people"] = new LitJson.JsonData();
		// Only the person's id and the new house ID are sent; for example, id 12 moving to house 5
		// gives people {id: 12, houseId: 5}.
		data ["people"]["id"] = pio.id;
		data ["people"]["houseId"] = newHouseID;
	}
}
