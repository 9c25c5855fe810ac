/*
 * Test harness for the battle result dialog. Awake makes sure a persistent Database object with
 * its managers exists, initializes the DatabaseManager and the BattleResultDialog, and subscribes
 * to the dialog's animation-completed event. onOpenResult copies the inspector values into a
 * GameResultInfo, rebuilds the two gift lists and hands both to the dialog before opening it;
 * onCloseResult just closes the dialog.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class ResultTest : MonoBehaviour {

	private GameResultInfo gameResultInfo = new GameResultInfo();
	private DatabaseManager dbm;
	
	private BattleResultDialog resultDialog;

    public string playerName;
    public int playerLevel;
    public int coin; 
    public int rank;
    public float dinoHP;
    public int dinoLevel;
    public int dinoSproteID;
    public bool gameResult;
    public int summonPoint;
    public int exp;
    public int bonusID = -1;

    public bool isAttack;

    public ItemInfoObject passGift1; 
    public ItemInfoObject passGift2; 
    public ItemInfoObject passGift3; 
    public ItemInfoObject passGift4;
    public ItemInfoObject firstPassGift1; 
    public ItemInfoObject firstPassGift2; 
    public ItemInfoObject firstPassGift3; 
    public ItemInfoObject firstPassGift4;
    private List<ItemInfoObject> passGiftList = new List<ItemInfoObject>();
    private List<ItemInfoObject> firstPassGiftList = new List<ItemInfoObject>();
	
	void Awake(){
		GameObject database = GameObject.Find("Database");
		// Only the first scene to reach this point creates the Database object; DontDestroyOnLoad
		// keeps it across scene loads, so later runs find and reuse it.
		if(!database){
			database = new GameObject();
			database.name = "Database";
			database.AddComponent<DatabaseManager>();
            database.AddComponent<PeopleAtlasManager>().initialize();
            database.AddComponent<NPCatlasManager>().initialize();
            database.AddComponent<SystemDialog>().initialize();
			GameObject.DontDestroyOnLoad(database);
		}
		dbm = database.GetComponent<DatabaseManager>();
		// Runs whether the Database object was found or just created.
		dbm.initialize();
		
		// A BattleResultDialog object must be in the scene, or GetComponent is called on null and
		// throws.
		resultDialog = GameObject.Find("BattleResultDialog").GetComponent<BattleResultDialog>();
		resultDialog.initialize();
		resultDialog.AniCompletedEvent += onAniComplete;
	}
	
	void Update () {}
	
	public void onOpenResult(){
		updateGameResultInfo();
		updateGift();
        // addEnemySummonGem is never set here, so it carries whatever value the GameResultInfo
        // instance already holds.
        resultDialog.setResultInfo(gameResultInfo, passGiftList, gameResultInfo.addEnemySummonGem, firstPassGiftList);
		resultDialog.openResult(false);
	}

	public void onCloseResult(){
		resultDialog.closeResult();
	}
	
	public void onAniComplete(){
		Debug.Log("ResultTest onAniComplete");
	}

	private void updateGameResultInfo(){
		gameResultInfo.playerName = playerName;
		gameResultInfo.playerLevel = playerLevel;
		gameResultInfo.coin = coin;
		gameResultInfo.rank = rank;
		// The inspector value is a float and is widened to the double field.
		gameResultInfo.dinoHP = Convert.ToDouble(dinoHP);
		gameResultInfo.dinoLevel = dinoLevel;
		gameResultInfo.dinoSpriteID = dinoSproteID;
		gameResultInfo.gameResult = gameResult;
		gameResultInfo.summonPoint = summonPoint;
		gameResultInfo.exp = exp;
	}

	private void updateGift(){
		// Clearing first means repeated opens keep four entries per list instead of appending four
		// more each time.
		passGiftList.Clear();
		firstPassGiftList.Clear();
		passGiftList.Add(passGift1);
		passGiftList.Add(passGift2);
		passGiftList.Add(passGift3);
		passGiftList.Add(passGift4);
		firstPassGiftList.Add(firstPassGift1);
		firstPassGiftList.Add(firstPassGift2);
		firstPassGiftList.Add(firstPassGift3);
		firstPassGiftList.Add(firstPassGift4);
	}
}
