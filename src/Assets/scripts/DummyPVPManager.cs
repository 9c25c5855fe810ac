/*
 * Bootstraps a PVP test scene. Awake caps the frame rate at 30, sets up the persistent "Database"
 * object with its managers, and sets up the SFX speaker. Start initializes the camera and runs a
 * coroutine that checks the version, quick-registers when there is no account id, logs in, and
 * loads static, tribal, dino and PVP log data. OnGUI offers two buttons: one fills
 * dbm.pvpSetInfoObject and starts a PVP match, the other applies replay JSON from Resources. Both
 * end by loading the "PVPTest" scene. dbm is assigned in Awake, so it is ready before Start and
 * before any button press.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using LitJson;
using System.Linq;

public class DummyPVPManager : MonoBehaviour 
{
	private CameraControl cameraCtrl;
	private DatabaseManager dbm;
	private TribalManager tribalManager;
	
	void Awake () 
	{
		Application.targetFrameRate = 30;
		
		initDatabase();
		initSFXspeaker();
	}
	
	// Use this for initialization
	void Start () 
	{		
		cameraCtrl = GameObject.Find("CameraPivot").GetComponent<CameraControl>();
		cameraCtrl.initialize();
								
		StartCoroutine(update());
	}
	
	private string findData(string entry)
	{
		string data = string.Empty;
		return data;
	}
	
	private void initDatabase()
	{
		GameObject garbageCollector = GameObject.Find ("Database");
		// Keeps the Database object and the components added to it alive across the LoadLevel
		// calls below.
		DontDestroyOnLoad(garbageCollector);
		garbageCollector.AddComponent<PeopleAtlasManager>().initialize();
		garbageCollector.AddComponent<NPCatlasManager>().initialize();
		garbageCollector.AddComponent<SystemDialog>().initialize();
		
		// DatabaseManager is fetched, not added, so it must already be on the Database object.
		dbm = garbageCollector.GetComponent<DatabaseManager>();
		dbm.initialize();
	}
	
	private void initSFXspeaker()
	{
		GameObject sfxSpeaker = GameObject.Find("SFXspeaker");
		// Reuses an existing speaker or creates a persistent one; initialize runs in both cases.
		if(sfxSpeaker == null)
        {
            sfxSpeaker = new GameObject();
            sfxSpeaker.name = "SFXspeaker";
            sfxSpeaker.AddComponent<SFXspeaker>();
            DontDestroyOnLoad(sfxSpeaker);
        }
        sfxSpeaker.GetComponent<SFXspeaker>().initialize();
	}
	// Update is called once per frame
	void Update () 
	{
	}
	
	private IEnumerator update()
	{
		bool versionResult = false;
	    string updateLink = string.Empty;
		// A coroutine cannot return values, so versionCheck reports through the two callbacks,
		// which set these locals before the yield returns.
		yield return StartCoroutine(dbm.versionCheck(GlobalSettings.version,
			(bool b)=> versionResult = b,
			(string c)=> updateLink = c));
		
		if(versionResult)
		{
			Debug.Log(updateLink);
		}
		
		// An id of -1 means no account yet. Random.Range with ints excludes the upper bound, so
		// gender is 1 or 2.
		if(dbm.id == -1)
		{
			Debug.Log("quick register ...");
			
			int gender = UnityEngine.Random.Range(1, 3);
			dbm.username = dbm.getName(gender, dbm.createFirstName(gender), dbm.createLastName());

			yield return StartCoroutine(dbm.quickLogin());
			Debug.Log("quick register ... ok");
		}
		
		Debug.Log("login ...");
		yield return StartCoroutine(dbm.login());
		Debug.Log("login ... ok");
		
		
		// Waits one frame between loading stages.
		yield return null;
		
		Debug.Log("checking update ...");
		yield return StartCoroutine(dbm.readStaticData());
		Debug.Log("checking update ... ok");
		
		yield return null;
		
		Debug.Log("download tribal data ...");
		yield return StartCoroutine(dbm.readTribal());
		yield return StartCoroutine(dbm.readDinoList());
		yield return StartCoroutine(dbm.readPvpLogList());
		Debug.Log("download tribal data ... ok");
		
		yield return null;
		
		// -1 is SleepTimeout.NeverSleep, which keeps the screen on.
		Screen.sleepTimeout = -1;
	}
	
	void OnGUI () 
	{
		if(GUI.Button( new Rect(10,10,150,90), "Quick Start" )){
			List<PvPHouseCoinInfoObject> houseCoin = new List<PvPHouseCoinInfoObject>();
			// Builds a match with id -1, mode DUMMY_PVP_MODE1, two values of 1000, and empty
			// house-coin, onTarget and dropList arrays.
			dbm.pvpSetInfoObject = new PvPSetInfoObject(-1, (int)PvpSceneState.DUMMY_PVP_MODE1/*pvp mode*/, string.Empty, "-1", 1000, 1000, 0, 0, string.Empty, houseCoin.ToArray() /*houseCoins*/, new ItemInfoObject[0] /*onTarget*/, new ItemInfoObject[0] /*dropList*/);
						
			StartCoroutine(preparePvPscene());
		}
		
		if(GUI.Button( new Rect(180,110,150,90), "DummyReplay" )){			
			// The replay data must be on dbm before LoadLevel so that the new scene can read it.
			setGamepalyWithString(loadReplayData());
			Application.LoadLevel("PVPTest");
		}
	}
	
	private IEnumerator preparePvPscene()
	{
		Debug.Log("download tribal data ...");
		yield return StartCoroutine(dbm.readTribal());
		Debug.Log("download tribal data ... OK");
		yield return StartCoroutine(dbm.readPvpList(1, false));
		// Starts the match with the first dino of the tribe; indexing throws if the tribe has no
		// dinos.
		int dinoID = dbm.tribeInfo.dinos[0].id;
		yield return StartCoroutine(dbm.startPvP(dinoID));
		Application.LoadLevel("PVPTest");
	}
	
	private IEnumerator prepareDummyPvPscene()
	{
		Debug.Log("download tribal data ...");
		yield return StartCoroutine(dbm.readTribal());
		Debug.Log("download tribal data ... OK");
		yield return StartCoroutine(dbm.readPvpList(1, false));
		int dinoID = dbm.tribeInfo.dinos[0].id;
		// Follows the same sequence as preparePvPscene but calls startDummyPvP and loads
		// "PVPTestDummy".
		yield return StartCoroutine(dbm.startDummyPvP(dinoID));
		Application.LoadLevel("PVPTestDummy");
	}
	
	private string loadReplayData()
	{
		// If the asset is missing, the as-cast yields null and reading .text throws.
		TextAsset replayData = Resources.Load("PVP/Replay") as TextAsset;
		Debug.Log(replayData.text);
		
		return replayData.text;
	}
	
	private void setGamepalyWithString(string listString)
	{
		// The JSON is expected to have the keys defenseInfo, offensiveInfo, result, seed and
		// gameplay.
		JsonData dataArry = JsonMapper.ToObject(listString);
		
		TribalInfoObject d = new TribalInfoObject(JsonMapper.ToObject(dataArry["defenseInfo"].ToString()));
		TribalInfoObject a = new TribalInfoObject(JsonMapper.ToObject(dataArry["offensiveInfo"].ToString()));

		// The player's own tribeInfo is backed up before being replaced with the replay's
		// offensive side; the defensive side becomes the enemy.
		dbm.tribeInfoBackup = dbm.tribeInfo;
		dbm.enemyTribeInfo = d;
		dbm.tribeInfo = a;
		
		GameResultInfo z = JsonMapper.ToObject<GameResultInfo>(dataArry["result"].ToString());
		// seed falls back to -1 and gameplay to an empty string when missing.
		dbm.replayInfo = new ReplayInfoObject(d, a, JsonToValue.Int(dataArry, "seed", -1), JsonToValue.String(dataArry, "gameplay", string.Empty), z);
		
		List<PvPHouseCoinInfoObject> list = z.houseCoin;
        
		// TRY_DINO_REPLAY is the mode in which PVPDino.cheeckAngerPointToAtk always allows the
		// skill. The result's coin and summonPoint are each passed twice.
		dbm.pvpSetInfoObject = new PvPSetInfoObject(0, (int)PvpSceneState.TRY_DINO_REPLAY, string.Empty, "-1", z.coin, z.coin, z.summonPoint, z.summonPoint, string.Empty, list.ToArray(), new ItemInfoObject[0], new ItemInfoObject[0]);
	}
}
