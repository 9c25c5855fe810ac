/*
 * Plays the gacha reveal as a chain of coroutines. play first marks which rolled dinos are new in
 * dbManager.dinoBookList and preloads a showcase model for each new ID. It then pans the camera to
 * the totem and waits until the GachaponCoin child sets insertCoin. After that it fires a beam,
 * lays the eggs out in rows of up to five, cracks them in order and runs dinoHighlightReel for
 * each first-time dino. highlightReelBG is shared by every reel, created lazily by
 * prepareDinoHighlightReel and removed by destroy; initialize must run first because play reads
 * dbManager and cameraCtrl.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GachaponAnimation : MonoBehaviour
{
	private DatabaseManager dbManager;
	private CameraControl cameraCtrl;
	public Totem totem;
	private GachaponBackground highlightReelBG;

	/// <summary>
	/// Turned on by GachaponCoin when the coin is released over the totem's Glow collider; play
	/// resets it before polling, so a signal left from an earlier run cannot skip the wait.
	/// </summary>
	public CoroutineUtility.Trigger insertCoin = new CoroutineUtility.Trigger();

	public void initialize()
	{
		dbManager = DatabaseManager.getRuntime();
		cameraCtrl = CameraControl.getRuntime();
	}

	public void destroy()
	{
		if (highlightReelBG != null)		Destroy(highlightReelBG.gameObject);
	}

	/// <summary>
	/// resourceType picks the beam sprite (2, 3, otherwise the default); the order of dinoList
	/// fixes the order of eggs and reveals, and the call writes into dinoBookList, so a species
	/// counts as new in one roll only.
	/// </summary>
	public IEnumerator play(int resourceType, List<DinoDynamicInfoObject> dinoList)
	{
		List<bool> isHighlighted = new List<bool>();
		List<int> highlightDinoIDs = new List<int>();
		for (int i = 0; i < dinoList.Count; i++)
		{
			isHighlighted.Add(false);
			// Only the first copy of an unseen ID is highlighted: after it, the ID is in
			// highlightDinoIDs and already marked true. For example, IDs [7,7,3] with 7 unseen and
			// 3 seen give isHighlighted [true,false,false].
			if (!dbManager.dinoBookList[dinoList[i].staticDataID] && highlightDinoIDs.FindIndex(x => x == dinoList[i].staticDataID) == -1)
			{
				isHighlighted[i] = true;
				highlightDinoIDs.Add(dinoList[i].staticDataID);
				dbManager.dinoBookList[dinoList[i].staticDataID] = true;
			}
		}
		List<Transform> highlightDino = new List<Transform>();
		for(int i = 0; i < highlightDinoIDs.Count; i++)
		{
			// The ID is padded to three digits, so 7 loads "Dino/Dino_007"; the model waits far
			// off-screen until its reel, and the per-frame yield spreads the loading over several
			// frames.
			Transform prefab = Resources.Load<Transform>("Dino/Dino_" + highlightDinoIDs[i].ToString("000"));
			Transform dino = Instantiate(prefab, new Vector3(20,-120,-9.5f), Quaternion.identity) as Transform;
			dino.gameObject.AddComponent<GachaponDino>().initialize();
			highlightDino.Add(dino);
			yield return null;
		}
		// The background is built only when at least one dino is new.
		if (highlightDinoIDs.Count > 0)		highlightReelBG = prepareDinoHighlightReel();

		SystemDialog.hideConnectingSplash();

		totem = GameObject.Find("Totem(Clone)").GetComponent<Totem>();
		Vector3 totemOriginPos = totem.transform.position;

		cameraCtrl.stop();
		Vector3 newCameraPos = new Vector3(totem.transform.position.x + 1, cameraCtrl.transform.position.y, cameraCtrl.transform.position.z);
		// The pan takes distance/30 seconds, with a floor of 0.3 s; a pan of 6 units gives 0.2 s,
		// which is raised to 0.3.
		float eta = Mathf.Abs(cameraCtrl.transform.position.x - newCameraPos.x) / 30f;
		if (eta < 0.3f)		eta = 0.3f;
		yield return StartCoroutine(AnimationManager.smoothMove(cameraCtrl.transform, newCameraPos, Vector3.one, eta, 0.1f));

		GameObject coin = (Instantiate(Resources.Load<Transform>("Animations/Gachapon/Coin"), new Vector3(-0.5f, 6.2f, -9.6f), Quaternion.identity) as Transform).gameObject;
		coin.transform.parent = transform;
		coin.GetComponent<GachaponCoin>().initialize(resourceType);
		// The totem body collider is switched off and its Glow collider on, because GachaponCoin's
		// trigger checks look for a collider named "Glow"; both are swapped back once the player
		// clicks at the end.
		totem.transform.Find("SLGTotem(Clone)").GetComponent<Collider2D>().enabled = false;
		totem.transform.Find("Glow").GetComponent<Collider2D>().enabled = true;
		totem.transform.position += Vector3.forward * (-8.5f);
		StartCoroutine(cameraCtrl.fadeTo(new Color(0f, 0f, 0f, 0.7f)));
		StartCoroutine(AnimationManager.smoothMove(coin.transform, new Vector3(-0.5f, 3, -9.6f), Vector3.one, 0.8f, 0.3f));

		yield return StartCoroutine(AnimationManager.smoothMove(totem.transform, new Vector3(1.3f, -0.6f, -9.5f), new Vector3(1, 1, 1), 0.8f, 0.3f));

		GameObject arrow = (Instantiate(Resources.Load<Transform>("Animations/Gachapon/Arrow"), new Vector3(0.75f, 3, -9.6f), Quaternion.identity) as Transform).gameObject;
		arrow.transform.parent = transform;
		arrow.GetComponent<SkeletonAnimation>().skeleton.a = 0f;

		insertCoin.reset();
		Vector3 coinPos;
		while (true)
		{
			// The position is recorded every frame because the coin destroys itself 0.01 s after
			// signalling, and the insert effect must still appear where the coin was.
			coinPos = coin.transform.position;
			if (insertCoin.isOn())
			{
				SFXspeaker.play(gameObject, "cachapon_coin", 0.8f);
				break;
			}
			yield return null;
		}

		Destroy(arrow);
		GameObject coinInsertEffect = (Instantiate(Resources.Load<Transform>("Animations/Gachapon/CoinInsertEffect"), coinPos, Quaternion.identity) as Transform).gameObject;
		yield return new WaitForSeconds(0.75f);
		Destroy(coinInsertEffect);

		totem.endGlow();


		// This first buzz lasts only for the move; it is then replaced by a stronger one that runs
		// until the final click.
		BuzzEffect buzzer = totem.avatar.gameObject.AddComponent<BuzzEffect>().begin(-1, 19f, 17f, 0.02f, 0.01f);
		SFXspeaker.play(gameObject, "cachapon_light", 0.8f);

		yield return StartCoroutine(AnimationManager.smoothMove(totem.transform, new Vector3(0.1f, -4.5f, -9.5f), new Vector3(1.4f, 1.4f, 1), 1.5f, 0.3f));

		buzzer.reset();
		Destroy(buzzer);

		buzzer = totem.avatar.gameObject.AddComponent<BuzzEffect>().begin(-1, 19f, 17f, 0.03f, 0.02f);

		GameObject beam = (Instantiate(Resources.Load<Transform>("Animations/Gachapon/Beam"), totem.avatar.position + new Vector3(0.1f, 6.3f, 0.06f), Quaternion.identity) as Transform).GetComponent<GachaponBeam>().initialize(resourceType);
		beam.transform.parent = totem.avatar;

		yield return new WaitForSeconds(1.2f);

		List<Vector3> eggPos = new List<Vector3>();
		Vector3 screenCenter = Camera.main.transform.position;
		// This equals the number of rows of five, rounded up, for one or more dinos: 5 gives
		// floor(0.98)+1 = 1 and 6 gives floor(1.18)+1 = 2. yMin is the top row, placed so that the
		// rows, 1.6 apart, are centred on the camera.
		int rowCnt = Mathf.FloorToInt((dinoList.Count - 0.1f) / 5) + 1;
		float yMin = screenCenter.y + (rowCnt-1)/2f * 1.6f;
		for (int j = 0; j < rowCnt; j++)
		{
			// Each row holds at most five eggs, centred across the camera. With 7 dinos, row 0 has
			// 5 eggs starting at cx-3.2 and row 1 has 2 eggs starting at cx-0.8.
			int colCnt = dinoList.Count - j * 5;
			if (colCnt > 5)		colCnt = 5;
			float xMin = screenCenter.x - (colCnt-1)/2f * 1.6f;
			for (int i = 0; i < colCnt; i++)
			{
				Vector3 pos = new Vector3(xMin + i * 1.6f, yMin - j * 1.6f, -9.65f);
				eggPos.Add(pos);
			}
		}

		List<Transform> eggs = new List<Transform>();
		for (int i = 0; i < dinoList.Count; i++)
		{
			Transform egg = Instantiate(Resources.Load<Transform>("Animations/Gachapon/Egg"), new Vector3(1.3f, 6.2f, -9.65f), Quaternion.identity) as Transform;
			eggs.Add(egg);
			// Eggs start above the totem and launch 0.2 s apart; each moves to its grid slot with
			// the same index.
			egg.gameObject.AddComponent<SpinEffect>().begin(0.7f, 1500 * 360f / 350f);
			StartCoroutine(AnimationManager.smoothMove(egg, eggPos[i], Vector3.one, 0.6f, 0.6f));
			SFXspeaker.play(gameObject, "cachapon_jump", 0.5f);
			yield return new WaitForSeconds(0.2f);
		}

		yield return new WaitForSeconds(0.4f);

		for (int i = 0; i < dinoList.Count; i++)
		{
			yield return StartCoroutine(crackEggAnim(eggs[i], dinoList[i]));
			if (isHighlighted[i])
			{
				// The result is an index into highlightDinoIDs and highlightDino, not a dino ID;
				// each highlighted dino owns exactly one entry there.
				int dinoID = highlightDinoIDs.FindIndex(x => x == dinoList[i].staticDataID);
				yield return StartCoroutine(dinoHighlightReel(dinoList[i].staticDataID, highlightDino[dinoID], new Vector3(0f, -100f, 0f)));
				Destroy(highlightDino[dinoID].gameObject);
			}
			else
			{
				yield return new WaitForSeconds(0.2f);
			}
		}

		// A fresh press is needed to leave the results screen.
		while (true)
		{
			if (Input.GetMouseButtonDown(0))		break;
			yield return null;
		}

		// Puts back the totem's position, scale and colliders as they were before the animation.
		totem.transform.position = totemOriginPos;
		totem.transform.localScale = Vector3.one;
		totem.transform.Find("SLGTotem(Clone)").GetComponent<Collider2D>().enabled = true;
		totem.transform.Find("Glow").GetComponent<Collider2D>().enabled = false;

		buzzer.reset();
		Destroy(buzzer);

		Destroy(beam);

		for (int i = 0; i < eggs.Count; i++)
		{
			Destroy(eggs[i].gameObject);
		}

		StartCoroutine(cameraCtrl.fadeIn());
	}

	/// <summary>
	/// Plays the splash, swaps in the icon for this dino (the same three-digit padding), runs
	/// smoothMove toward the icon's current localPosition at unit scale, and then adds a bounce.
	/// </summary>
	private IEnumerator crackEggAnim(Transform egg, DinoDynamicInfoObject dio)
	{
		egg.GetComponent<SkeletonAnimation>().state.SetAnimation(0, "egg_splash", false);
		Transform dinoIcon = egg.Find("DinoIcon");
		dinoIcon.GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Dino/Icons/DinoPick_No" + dio.staticDataID.ToString("000"));
		SFXspeaker.play(gameObject, "cachapon_open1", 0.5f);

		yield return StartCoroutine(AnimationManager.smoothMove(dinoIcon, dinoIcon.localPosition, Vector3.one, 0.2f, 0.5f));
		dinoIcon.gameObject.AddComponent<BouncyEffect>().begin(0.4f, 2.5f, 2.5f, 0.1f, -0.1f);
	}

	/// <summary>
	/// Standalone overload: it loads and prepares the dino itself, makes sure the background
	/// exists, plays the reel at the camera's position and destroys the model afterwards.
	/// </summary>
	public IEnumerator dinoHighlightReel(int dinoStaticID, Vector3 origin)
	{
		Transform prefab = Resources.Load<Transform>("Dino/Dino_" + dinoStaticID.ToString("000"));
		Transform dino = Instantiate(prefab, new Vector3(20, -120, -9.5f), Quaternion.identity) as Transform;
		dino.gameObject.AddComponent<GachaponDino>().initialize();
		prepareDinoHighlightReel();
		SystemDialog.hideConnectingSplash();
		yield return StartCoroutine(dinoHighlightReel(dinoStaticID, dino, cameraCtrl.transform.position));
		Destroy(dino.gameObject);
	}

	/// <summary>
	/// Places the background at origin and pins the camera's mouseBoundary to a zero-size rect
	/// there for the length of the reel, restoring both at the end. Dinos whose dinoZooType is 3
	/// use the "_village" animations.
	/// </summary>
	public IEnumerator dinoHighlightReel(int dinoStaticID, Transform dino, Vector3 origin)
	{
		if (highlightReelBG == null)
		{
			highlightReelBG = (Instantiate(Resources.Load<Transform>("Animations/Gachapon/HighlightReelBackground"), origin, Quaternion.identity) as Transform).GetComponent<GachaponBackground>();
		}
		else
		{
			highlightReelBG.transform.position = origin;
		}
		Vector3 cameraPos = cameraCtrl.transform.position;
		// A copy of the boundary is kept so it can be restored once the reel ends.
		Rect curBoundary = new Rect(cameraCtrl.mouseBoundary);
		cameraCtrl.mouseBoundary = new Rect(origin.x, origin.y, 0, 0);

		highlightReelBG.begin();
		yield return new WaitForSeconds(0.2f);

		SFXspeaker.play(gameObject, "dinofirstget", 0.5f);
		dino.GetComponent<GachaponDino>().begin(origin);
		if (dbManager.dinoSettings[dinoStaticID].dinoZooType == 3)		dino.GetComponent<SkeletonAnimation>().state.SetAnimation(0, "idle_village", true);
		else																dino.GetComponent<SkeletonAnimation>().state.SetAnimation(0, "idle", true);

		yield return new WaitForSeconds(0.3f);

		int starCnt = dbManager.dinoSettings[dinoStaticID].starLevel;
		// Centres starLevel stars spaced 1.2 apart around origin.x: with 3 stars, starX =
		// origin.x-1.2, which gives offsets -1.2, 0 and +1.2.
		float starX = origin.x - (starCnt * 0.5f - 0.5f) * 1.2f;
		Transform starPrefab = Resources.Load<Transform>("Animations/Gachapon/Star");
		List<Transform> stars = new List<Transform>();
		for (int i = 0; i < starCnt; i++)
		{
			Transform star = Instantiate(starPrefab, new Vector3(origin.x, origin.y + 0.4f, -9.6f), Quaternion.identity) as Transform;
			star.localScale = new Vector3(0.1f, 0.1f, 1f);
			stars.Add(star);
			StartCoroutine(AnimationManager.smoothMove(star, new Vector3(starX + i * 1.2f, origin.y + 2.2f, -9.67f), Vector3.one, 0.5f, 0.3f));
			yield return new WaitForSeconds(0.1f);
		}

		Transform dinoName = Instantiate(Resources.Load<Transform>("Animations/Gachapon/DinoName"), new Vector3(origin.x, origin.y - 0.4f, -9.6f), Quaternion.identity) as Transform;
		dinoName.GetComponent<TextMeshEx>().setText(dbManager.localeString(new object[]{"dinos", dinoStaticID, "name"}));
		dinoName.localScale = new Vector3(0.001f, 0.001f, 1f);
		yield return StartCoroutine(AnimationManager.smoothMove(dinoName, new Vector3(origin.x, origin.y - 2.2f, -9.67f), new Vector3(0.05f, 0.05f, 1f), 0.5f, 0.3f));

		yield return new WaitForSeconds(0.15f);

		if (dbManager.dinoSettings[dinoStaticID].dinoZooType == 3)
		{
			dino.GetComponent<SkeletonAnimation>().state.SetAnimation(0, "victory_village", false);
			dino.GetComponent<SkeletonAnimation>().state.AddAnimation(0, "idle_village", true, -0.1f);
		}
		else
		{
			dino.GetComponent<SkeletonAnimation>().state.SetAnimation(0, "victory", false);
			dino.GetComponent<SkeletonAnimation>().state.AddAnimation(0, "idle", true, -0.1f);
		}

		// The reel lasts at least 2 s; after that, holding the left button ends it.
		yield return new WaitForSeconds(2f);

		while (true)
		{
			if (Input.GetMouseButton(0))		break;
			yield return null;
		}

		cameraCtrl.mouseBoundary = curBoundary;
		cameraCtrl.moveTo(cameraPos, true);
		// The background is moved back to the z=50 spot where prepareDinoHighlightReel creates it,
		// so the next reel can reuse it.
		highlightReelBG.transform.position = new Vector3(0f, 0f, 50f);
		highlightReelBG.end();
		for (int i = 0; i < stars.Count; i++)
		{
			Destroy(stars[i].gameObject);
		}
		Destroy(dinoName.gameObject);
	}

	/// <summary>
	/// Creates the shared background on first use, parked at z=50, and returns it; later calls
	/// return the same instance.
	/// </summary>
	public GachaponBackground prepareDinoHighlightReel()
	{
		if (highlightReelBG == null)
		{
			highlightReelBG = (Instantiate(Resources.Load<Transform>("Animations/Gachapon/HighlightReelBackground"), new Vector3(0f, 0f, 50f), Quaternion.identity) as Transform).GetComponent<GachaponBackground>();
		}
		return highlightReelBG;
	}
}
