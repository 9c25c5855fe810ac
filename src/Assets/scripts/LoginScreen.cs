/*
 * Makes sure one persistent Database object with its managers exists. It then runs the login and
 * each data read in turn before moving to the SLG scene. When showLoading is set, it goes through
 * the Loading scene with a progress bar instead.
 */
using UnityEngine;
using System.Collections;

public class LoginScreen : MonoBehaviour 
{
	DatabaseManager dbm;
	public LoadingProgressBar loginProgress;
	public Transform anim;
	public static bool showLoading = false;

	void Start() 
	{		
		GameObject obj = GameObject.Find("Database");
		
		// Only the first visit creates the object. DontDestroyOnLoad keeps it across scenes, so
		// later visits find it instead of adding a second set of managers.
		if(obj == null)
		{
			obj = new GameObject();
			obj.name = "Database";
			obj.AddComponent<DatabaseManager>();
			obj.AddComponent<PeopleAtlasManager>().initialize();
			obj.AddComponent<NPCatlasManager>().initialize();
			obj.AddComponent<SystemDialog>().initialize();
			DontDestroyOnLoad(obj);
		}
		dbm = obj.GetComponent<DatabaseManager>();
		// initialize runs on every visit, including when the object already existed.
		dbm.initialize();
		
		StartCoroutine(update());
	}
	
	IEnumerator update()
	{
		if(showLoading)
		{
			// Waits one frame, then places the bar at the bottom centre of the screen, offset
			// upward and 10 units along z.
			yield return null;
		
			loginProgress.transform.position = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width/2, 0, 0)) + new Vector3(0, 0.66f, 10);
			loginProgress.text = "connecting to server ...";
			loginProgress.setProgress(0f, 0.95f);
			anim.gameObject.SetActive(true);
		}
		
		// Each read starts only after the previous coroutine finishes, so the login completes
		// before any data is fetched.
		yield return StartCoroutine(dbm.login());
		
		yield return StartCoroutine(dbm.readStaticData());
		
		yield return StartCoroutine(dbm.readTribal());
	
		yield return StartCoroutine(dbm.readDinoList());
		
		yield return StartCoroutine(dbm.readDinoBook());
	
		yield return StartCoroutine(dbm.readPvpLogList());
		
		yield return StartCoroutine(dbm.readFriendList());
		
		yield return StartCoroutine(dbm.mailbox.fetchMail());
		
		yield return StartCoroutine(dbm.readAdvertisement());
		
		yield return StartCoroutine(dbm.readStoreEventProgress());
		
		yield return StartCoroutine(dbm.readFBShareInfo());
		
	    if(showLoading)
		{
			loginProgress.setProgress(1f, 1f);
			LoadingScreen.loadName = "SLG";
			Application.LoadLevel("Loading");
		}
		else
		{
			Application.LoadLevel("SLG");
		}
	}
}
