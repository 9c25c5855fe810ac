using UnityEngine;
using System.Collections.Generic;
using System.Linq;

// Plays a recorded battle back (isPvP 5): the random seed that SaveGamePlay recorded, then its button presses at their frames.
public class PlayGamePlay : MonoBehaviour
{
	private DatabaseManager dbManager;
	private PVPGameManager gameManager;
	private List<ButtonSaveInfo> actionList = new List<ButtonSaveInfo>();
	private int nextAction = 0;

	public void init()
	{
		dbManager = DatabaseManager.getRuntime();
		gameManager = GetComponent<PVPGameManager>();
		ReplayInfoObject replay = dbManager.replayInfo;
		UnityEngine.Random.seed = replay.randomSeed;
		// in frame order; presses of one frame keep their recorded order
		actionList = replay.buttonActionList.OrderBy(x => x.buttonPressTime).ToList();
	}

	public void onGamePlayUpDate(int frame)
	{
		while (nextAction < actionList.Count && actionList[nextAction].buttonPressTime <= frame)
		{
			gameManager.skillItemUseInt(actionList[nextAction].buttonType);
			nextAction++;
		}
	}

	// the replay ran with the attacker's tribe as the player's: give the player's own back
	public void resetInfoAtDBTribe()
	{
		if (dbManager.tribeInfoBackup != null)
		{
			dbManager.tribeInfo = dbManager.tribeInfoBackup;
			dbManager.tribeInfoBackup = null;
		}
	}
}
