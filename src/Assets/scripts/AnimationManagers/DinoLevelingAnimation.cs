/*
 * Stages a dino leveling cutscene: initialize loads prefabs and builds a hidden XP bar, then the
 * play coroutine circles tribute icons around the screen centre, fires lightning balls and a
 * godlight, applies the experience gain, animates the XP bar level by level, plays a victory
 * animation until a click or timeout, and restores the dino. initialize must run before play,
 * because play uses the managers, prefabs and bar it sets. targetDino and levelupHint are fields
 * so the spine event handler and the cleanup code can reach them, and destroy frees the XP bar
 * object.
 */
using UnityEngine;
using System.Collections;

public class DinoLevelingAnimation : MonoBehaviour
{
	DatabaseManager dbManager;
	ZooManager zooManager;
	CameraControl cameraCtrl;

	Transform tributePrefab;
	Transform lightingBallPrefab;
	Transform levelupHint;
	HealthBar xpbar;
	Dino targetDino;

	public void initialize()
	{
		dbManager = DatabaseManager.getRuntime();
		zooManager = GameObject.Find("Managers").GetComponent<ZooManager>();
		cameraCtrl = CameraControl.getRuntime();

		tributePrefab = Resources.Load<Transform>("Animations/DinoLeveling/LevelingTributeAnimation");
		lightingBallPrefab = Resources.Load<Transform>("Animations/DinoLeveling/lightningBallBase");
		// The bar is parked at z 50 while idle, and play moves it back there when it ends.
		xpbar = ((Transform)Instantiate(Resources.Load<Transform>("Animations/DinoLeveling/XPbar"), new Vector3(0f, 0f, 50f), Quaternion.identity)).GetComponent<HealthBar>();
		xpbar.transform.Find("Level").GetComponent<ImageFloatText>().init(0, "Animations/DinoLeveling/Textures/LV_Number_Ward");
		xpbar.initialize(1f);
		xpbar.hide();
	}
	public void destroy()
	{
		if(xpbar!=null)
		{
			Destroy(xpbar.gameObject);
		}
	}

	public IEnumerator play(int targetDinoID, DinoDynamicInfoObject[] tributeDinoInfo, int expGain)
	{
		LevelingTributeAnimation[] tributes = new LevelingTributeAnimation[tributeDinoInfo.Length];
		// Make Tribute anims
		float step = (float)360 / tributes.Length;
		for(int i=0 ; i<tributes.Length ; i++)
		{
			Transform t = (Transform)Instantiate(tributePrefab);
			tributes[i] = t.GetComponent<LevelingTributeAnimation>();
			tributes[i].initialize();
		}
		SystemDialog.hideConnectingSplash();
		// The target dino must be placed in one of the zoos, because the match is dereferenced
		// directly.
		targetDino = zooManager.zoos.Find(x=>(x.dino != null && x.dino.id == targetDinoID)).dino;

		// Set initial position & Hide HPbar
		Vector3 targetDinoOriginPos = targetDino.transform.position;
		targetDino.transform.Find("HPBar").GetComponent<HealthBar>().hide();
		targetDino.transform.position = new Vector3(targetDinoOriginPos.x, targetDinoOriginPos.y, -9.65f);
		
		// Set screen
		StartCoroutine(cameraCtrl.fadeTo(new Color(0f, 0f, 0f, 0.7f)));
		// The fade runs in parallel, and play waits only for the dino's move to y 0.3 and its
		// rescale.
		yield return StartCoroutine(AnimationManager.smoothMove(targetDino.transform, new Vector3(targetDinoOriginPos.x, 0.3f, -9.65f), new Vector3(0.035f, 0.035f, 1f), 0.8f, 0.3f));
		Vector2 screenCenter = new Vector2(cameraCtrl.transform.position.x, cameraCtrl.transform.position.y);

		// Play Animation
		for(int i=0 ; i<tributes.Length ; i++)
		{
			tributes[i].transform.position = new Vector3(screenCenter.x, screenCenter.y, -9.67f);
			// The first tribute starts at 90 degrees. With 3 tributes they start at 90, 210 and
			// 330. The index i makes tribute i orbit i*0.8 seconds longer before spiralling in.
			tributes[i].begin(tributeDinoInfo[i].staticDataID, i*step + 90, i);
		}
		yield return new WaitForSeconds(1.5f);

		// One ball is fired per tribute except the last, 0.8 seconds apart, which matches the
		// 0.8-second stagger between the tributes' departures.
		for(int i=0 ; i<tributes.Length-1 ; i++)
		{
			Instantiate(lightingBallPrefab, new Vector3(screenCenter.x, screenCenter.y, -9.7f), Quaternion.identity);
			yield return new WaitForSeconds(0.8f);
		}

		((Transform)Instantiate(Resources.Load<Transform>("Animations/DinoLeveling/DinoLevelingGodlight"), new Vector3(screenCenter.x, screenCenter.y, 0f), Quaternion.identity)).GetComponent<DinoLevelingGodlight>().begin();
		yield return new WaitForSeconds(0.3f);
		yield return new WaitForSeconds(0.9f);

		// XP bar
		DinoDynamicInfoObject dio = dbManager.tribeInfo.dinos.Find(x=>(x.id == targetDinoID));
		// dio holds the state before the gain and newDinoInfo the state after it. Both the bar
		// animation and the level-up check compare these two.
		DinoDynamicInfoObject newDinoInfo = Dino.gainExp(dio, dbManager.dinoSettings[dio.staticDataID], dbManager, expGain);
		xpbar.transform.position = new Vector3(screenCenter.x, screenCenter.y-2.2f, -9.65f);
		// The bar animation is not awaited, so it runs while the level-up hint appears and the
		// victory animation plays.
		StartCoroutine(xpbarAnim(dio, newDinoInfo));
		yield return new WaitForSeconds(0.5f);

		// Levelup hint
		if(dio.level < newDinoInfo.level)
		{
			levelupHint = Instantiate(Resources.Load<Transform>("Animations/DinoLeveling/LevelupHint"), new Vector3(screenCenter.x, screenCenter.y + 1f, -9.6f), Quaternion.identity) as Transform;
			levelupHint.localScale = new Vector3(0.001f, 0.001f, 1f);
			yield return StartCoroutine(AnimationManager.smoothMove(levelupHint, new Vector3(screenCenter.x, screenCenter.y + 1.8f, -9.67f), Vector3.one, 0.3f, 0.3f));

			// This runs only when at least one level was gained, and it writes to the before-gain
			// record.
			dio.hp = 1;
			dio.healingSpeed = 0;
		}

		
		// The handler stays attached only for the victory phase and is removed as play's last
		// step.
		targetDino.sAnim.state.Event += onSpineEvent;
		// Zoo type 3 uses the village variants of the victory and idle animations.
		if(targetDino.dinoZooType == 3)
		{
			targetDino.sAnim.state.SetAnimation(0, "victory_village", false);
			targetDino.sAnim.state.AddAnimation(0, "idle_village", true, -0.1f);
		}
		else
		{
			targetDino.sAnim.state.SetAnimation(0, "victory", false);
			targetDino.sAnim.state.AddAnimation(0, "idle", true, -0.1f);
		}
		// The scene waits at most 60 seconds. The button state is polled each frame, so a button
		// held while the loop starts ends it on its first frame.
		float timer = 60f;
		while(true)
		{
			timer -= Time.deltaTime;
			if(timer < 0f)
			break;
			
			if(Input.GetMouseButton(0))
			{
				break;
			}
			
			yield return null;
		}
		// A hint exists only after a level-up, and the field is cleared so a later play does not
		// destroy it again.
		if(levelupHint != null)
		{
			Destroy(levelupHint.gameObject);
			levelupHint = null;
		}

		// Go back
		xpbar.transform.position = new Vector3(0f, 0f, 50f);
		xpbar.hide();
		// The move back runs alongside the fade-in. The position is then set exactly to the
		// original, including the original z.
		StartCoroutine(AnimationManager.smoothMove(targetDino.transform, new Vector3(targetDinoOriginPos.x, targetDinoOriginPos.y, -9.65f), targetDino.transform.localScale, 0.4f, 0.3f));
		yield return StartCoroutine(cameraCtrl.fadeIn());
		targetDino.transform.position = targetDinoOriginPos;
		targetDino.transform.Find("HPBar").GetComponent<HealthBar>().show();
		targetDino.sAnim.state.Event -= onSpineEvent;
	}

	IEnumerator xpbarAnim(DinoDynamicInfoObject expDataBefore, DinoDynamicInfoObject expDataAfter)
	{
		int maxExp = Dino.getMaxExp(expDataBefore, dbManager.dinoSettings[expDataBefore.staticDataID]);
		bool isMaxLv = expDataBefore.level >= dbManager.dinoSettings[expDataBefore.staticDataID].maxLevel;
		// When the bar starts below the maximum level it shows the before fraction, for example 30
		// of 120 exp gives 0.25. At the maximum level it is full.
		xpbar.setHPimmed(isMaxLv ? 1f : (float)expDataBefore.exp / (float)maxExp);
		xpbar.show();

		int levelCnt = expDataBefore.level;
		ImageFloatText levelText = xpbar.transform.Find("Level").GetComponent<ImageFloatText>();
		float y = 0.4f;
		float s = 0.7f;
		levelText.setTextInt(levelCnt);
		levelText.transform.localPosition = new Vector3(3f, y, 0f);
		levelText.transform.localScale = new Vector3(s, s, 1f);
		// The first level-up waits in proportion to the part still empty. From 0.25 the wait is
		// 0.75*0.5+0.05 = 0.425 seconds. Each level after that takes 0.5 seconds.
		if(levelCnt < expDataAfter.level)
		{
			xpbar.setHP(1f);
			yield return new WaitForSeconds((1f-(float)expDataBefore.exp/(float)maxExp)*0.5f + 0.05f);
			xpbar.setHPimmed(0f);
			levelCnt += 1;
			levelText.setTextInt(levelCnt);

			y += 0.05f;
			s += 0.05f;
			// The level number pops to 1.2 times its size for 0.05 seconds. Its base y and scale
			// grow by 0.05 per gained level.
			levelText.transform.localPosition = new Vector3(3f, y*1.2f, 0f);
			levelText.transform.localScale = new Vector3(s*1.2f, s*1.2f, 1f);
			yield return new WaitForSeconds(0.05f);

			levelText.transform.localPosition = new Vector3(3f, y, 0f);
			levelText.transform.localScale = new Vector3(s, s, 1f);
		}
		while(levelCnt < expDataAfter.level)
		{
			xpbar.setHP(1f);
			yield return new WaitForSeconds(0.5f);
			xpbar.setHPimmed(0f);
			levelCnt += 1;
			levelText.setTextInt(levelCnt);

			y += 0.05f;
			s += 0.05f;
			levelText.transform.localPosition = new Vector3(3f, y*1.2f, 0f);
			levelText.transform.localScale = new Vector3(s*1.2f, s*1.2f, 1f);
			yield return new WaitForSeconds(0.05f);

			levelText.transform.localPosition = new Vector3(3f, y, 0f);
			levelText.transform.localScale = new Vector3(s, s, 1f);
		}
		isMaxLv = expDataAfter.level >= dbManager.dinoSettings[expDataAfter.staticDataID].maxLevel;
		// The final fill uses the maximum exp of the new level, or full at the maximum level.
		xpbar.setHP(isMaxLv ? 1f : (float)expDataAfter.exp / (float)Dino.getMaxExp(expDataAfter, dbManager.dinoSettings[expDataAfter.staticDataID]));
	}

	public void onSpineEvent(Spine.AnimationState state, int trackIndex, Spine.Event e)
	{
		// The event's string form is matched: "roar" plays a sound effect, passing the event's int
		// value.
		if(e.ToString() == "roar")
		{
			targetDino.SendMessage("playSFX", e.Int, SendMessageOptions.DontRequireReceiver);
		}
		if(e.ToString().Contains("shake"))
		{
			string[] strs = e.ToString().Split(new string[]{"_"}, System.StringSplitOptions.RemoveEmptyEntries);
			// Any event name containing "shake" triggers a camera shake. The number after the
			// underscore scales it: "shake_3" gives 0.3 for the first argument and 0.9 for the
			// last. Without a suffix n is 1.
			int n = strs.Length >= 2 ? System.Convert.ToInt32(strs[1]) : 1;
			cameraCtrl.gameObject.AddComponent<ShakeEffect>().begin(0.1f*n, null, 0.01f, 0.01f, 0f, 0.1f*n*n);
		}
	}
}
