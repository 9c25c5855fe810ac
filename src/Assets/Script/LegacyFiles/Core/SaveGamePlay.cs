/*
 * Collects what a PvP battle replay needs: trimmed snapshots of both tribes, the random seed,
 * ghost fire positions, recorded button actions and the game result. Callers feed it during play
 * through the set and record methods. createRePlayData then packs everything into a dictionary of
 * JSON strings, and creatActionJsonString serializes that dictionary once more. The recorded lists
 * keep growing for the component's lifetime.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using LitJson;

public class SaveGamePlay : MonoBehaviour {
	
	public string gamePlayString;
	
	private int randomSeed;
	
	private TribalInfoObject defenseInfo;

	private TribalInfoObject offensiveInfo;
	private PvPresultInfoObject resultInfoObject;
	private GameResultInfo gameResultInfo;

    private List<float> ghostFires = new List<float>();
    private List<ButtonSaveInfo> actionList = new List<ButtonSaveInfo>();
	
	void Start () {
	}
	
	void Update () {
		
	}
	
	public void setTribeInfo(TribalInfoObject offensiveTribalInfo, TribalInfoObject defenseTribalInfo)
	{
		// The defender snapshot keeps people, houses and blessings, zeroes several numeric fields,
		// and leaves dinos, zoos, items and the remaining arrays empty.
		defenseInfo = new TribalInfoObject(
						defenseTribalInfo.id, defenseTribalInfo.memberID, defenseTribalInfo.country, defenseTribalInfo.coin,
						defenseTribalInfo.vaultLimitLv, defenseTribalInfo.friendlyPoint, defenseTribalInfo.summonPoint, defenseTribalInfo.soulGem,
						defenseTribalInfo.clover, defenseTribalInfo.summonGem, defenseTribalInfo.dinoLimit, defenseTribalInfo.gachaCounter,
						0, defenseTribalInfo.profitSPstartTime, defenseTribalInfo.profitSP, defenseTribalInfo.tribalLevel,
						defenseTribalInfo.tribalExp, defenseTribalInfo.rank, defenseTribalInfo.photoID_Background, defenseTribalInfo.photoID_Totem,
						0L, 0, defenseTribalInfo.people.ToArray(),
						defenseTribalInfo.houses.ToArray(), 
						new DinoZooInfoObject[0],
						new DinoDynamicInfoObject[0],
						new ItemInfoObject[0],
						defenseTribalInfo.blessings.ToArray(),
						new EvoItemProductionInfo[0],
						new int[0], defenseTribalInfo.lastDefenceTime);
		
		// The attacker snapshot keeps only the first zoo, the first dino and the blessings, so
		// dinoZoos and dinos each need at least one entry.
		offensiveInfo = new TribalInfoObject(
			offensiveTribalInfo.id, offensiveTribalInfo.memberID, offensiveTribalInfo.country, offensiveTribalInfo.coin,
						offensiveTribalInfo.vaultLimitLv, offensiveTribalInfo.friendlyPoint, offensiveTribalInfo.summonPoint, offensiveTribalInfo.soulGem,
						offensiveTribalInfo.clover, offensiveTribalInfo.summonGem, offensiveTribalInfo.dinoLimit, offensiveTribalInfo.gachaCounter,
						0, offensiveTribalInfo.profitSPstartTime, offensiveTribalInfo.profitSP, offensiveTribalInfo.tribalLevel,
						offensiveTribalInfo.tribalExp, offensiveTribalInfo.rank, offensiveTribalInfo.photoID_Background, offensiveTribalInfo.photoID_Totem,
						0L, 0, new PeopleInfoObject[0],
						new HouseDynamicInfoObject[0], 
						new DinoZooInfoObject[]{offensiveTribalInfo.dinoZoos[0]},
						new DinoDynamicInfoObject[]{offensiveTribalInfo.dinos[0]},
						new ItemInfoObject[0],
						offensiveTribalInfo.blessings.ToArray(),
						new EvoItemProductionInfo[0],
						new int[0], offensiveTribalInfo.lastDefenceTime);
	}
	
	public void setresultInfo(GameResultInfo result)
	{
		gameResultInfo = result;
	}

	public void setRandomSeed() {
		System.TimeSpan ts= new TimeSpan(System.DateTime.Now.Ticks);
		 // Ticks are converted to seconds and divided by 100, so the seed changes once per 100
		 // seconds; 63,000,000,000 seconds gives 630,000,000, well inside int. Calls in the same
		 // 100-second window get the same seed, and setting Unity's global seed makes later Random
		 // calls repeatable from the stored value.
		 randomSeed = (int)(ts.TotalSeconds/100);
     	UnityEngine.Random.seed = randomSeed;
	}

	public void ghostFiePostionMake(float position) {
		ghostFires.Add(position);
		
	}

	public void buttonAction(ButtonSaveInfo info)//當按鈕被按下時記錄下來的動作
	{
		actionList.Add(info);
	}
	
	public void getInfo()
	{
	}
	
	public List<float> getGhostFireList(){
		return ghostFires;
	}

	public string creatActionJsonString() {
		string actionList = JsonMapper.ToJson(createRePlayData());//轉換成json
		saveRePlayData(actionList);
		return actionList;
	}
	
	public Dictionary<String, String> createRePlayData()
	{
		// Every value is already a JSON string, so the final output nests JSON inside JSON and
		// readers must decode twice.
		Dictionary<String, String> dataList = new Dictionary<String, String>();//劃歷史紀錄用來上傳的資料

		string s1 = JsonMapper.ToJson(ghostFires);
		dataList.Add("GhostFires",s1);

		dataList.Add("seed",Convert.ToString(randomSeed));

		// defenseInfo, offensiveInfo and result are omitted until set; GhostFires, seed and
		// gameplay are always present.
		if (defenseInfo!=null)
		{
			LitJson.JsonData d = defenseInfo.ToObject();
			dataList.Add("defenseInfo", JsonMapper.ToJson(d)) ;//只有這一個<--對方原始資訊
		}

		if (offensiveInfo!=null){
			LitJson.JsonData d = offensiveInfo.ToObject();
			dataList.Add("offensiveInfo", JsonMapper.ToJson(d));
		}
		
		string gamePlay = JsonMapper.ToJson(actionList);
		dataList.Add("gameplay",gamePlay);

		if (gameResultInfo != null) {
			string result_json = JsonMapper.ToJson(gameResultInfo);
			dataList.Add("result",result_json);
		}
		
		return dataList;
	}
	
	public void saveRePlayData(string dataList) {
	}
}
