/*
 * Shows a rotating loading hint while asynchronously loading the scene whose name was stored in
 * loadName beforehand.
 */
using UnityEngine;

public class LoadingScreen : MonoBehaviour
{
	DatabaseManager dbm;
	public static string loadName;
	public UILabel loadingHintLabel;
	AsyncOperation async;
	
	float hintResetTime;
	
	void Start() 
	{
		dbm = DatabaseManager.getRuntime();
		loadingHintLabel.text = dbm.getLoadingHint();
		
		Resources.UnloadUnusedAssets();
		async = Application.LoadLevelAsync(loadName);
		async.allowSceneActivation = true;
	}
	
	void Update()
	{
		// The hint changes once the accumulated frame time passes three seconds, and then the
		// counter restarts at zero.
		if(hintResetTime > 3)
		{
			hintResetTime = 0f;
			loadingHintLabel.text = dbm.getLoadingHint();
		}
		else
		{
			hintResetTime += Time.deltaTime;
		}
	}
}
