/*
 * Presents the tribe's totem as a special town building: a House whose stats are mostly fixed
 * zeros, with level, maximum HP and photo taken from a TribalInfoObject. initialize must run
 * first; it caches the child transforms and the skeleton animation, then calls updateAvatar, which
 * rebuilds the three stacked totem pieces from prefabs loaded by resource path. startGlow and
 * endGlow fade the Glow sprite's alpha up or down over frames, and each stops both fade coroutines
 * before starting its own, so only one runs at a time.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Totem : House
{
	public const int totemType = 8;

	/// <summary>
	/// Set by initialize; level, maxHP, photoID and updateAvatar all read it, so they depend on
	/// initialize having run.
	/// </summary>
	private TribalInfoObject	tribalInfo;
	private Transform			totemBottomPivot;
	private Transform			totemMiddlePivot;
	private Transform			totemTopPivot;
	private Transform			glow;

	/// <summary>
	/// Alpha change per second for both fades; at 1.5 a full fade from 0 to 1 takes about
	/// two-thirds of a second.
	/// </summary>
	public float				glowSpeed = 1.5f;
	
	public override int id {
		get { return 0; }
	}
	
	public override string name {
		get { return dbManager.localeString("houseNames", "totem", 1); }
	}
	
	public override int type {
		get { return Totem.totemType; }
	}
	
	public override int positionID {
		get { return 0; }
	}
	
	public override int maxCapacity {
		get { return 0; }
	}
	
	public override int level {
		get { return tribalInfo.tribalLevel; }
	}

	public override int upRequireLv {
		get { return 0; }
	}

	public override int upRequireResource {
		get { return 0; }
	}

	public override float baseHP {
		get { return maxHP; }
	}

	public override float hpMultiplier {
		get { return 1; }
	}

	public override float baseAtk {
		get { return 0; }
	}

	public override float atkSpeed {
		get { return 0; }
	}
	
	public override float maxHP {
		// Grows 50 per tribe level from a base of 500, e.g. level 4 gives 700; baseHP returns this
		// same value.
		get { return 500 + tribalInfo.tribalLevel * 50; }
	}
	
	public override float atk {
		get { return 0; }
	}
	
	public override float dps {
		get { return 0; }
	}
	
	public override float profitBasis {
		get { return 0; }
	}
	
	public override int profitLimit {
		get { return 0; }
	}
	
	public override int profitType {
		get { return 0; }
	}
	
	public override long profitStartTime {
		get { return 0; }
	}
	
	public override int profit {
		get { return 0; }
	}

	public override int photoID {
		get { return tribalInfo.photoID_Totem; }
		set { tribalInfo.photoID_Totem = value; }
	}
	
	public override List<int> peopleInHouse {
		get { return new List<int>(); }
	}
	
	public override List<int> attackSkills {
		get {
			List<int> tmpList = new List<int>();
			// A new list of five -1 entries is built on every read, so a caller changing it
			// affects no other caller.
			tmpList.AddRange(new int[]{-1, -1, -1, -1, -1});
			return tmpList;
		}
	}
	
	public void initialize(TribalInfoObject tribalInfo)
	{
		dbManager		= DatabaseManager.getRuntime();
		
		this.tribalInfo = tribalInfo;
		avatar			= transform.Find("Totem");
		sAnim			= avatar.GetComponent<SkeletonAnimation>();
		totemBottomPivot= avatar.Find("TotemBottom").Find("Pivot");
		totemMiddlePivot= avatar.Find("TotemMiddle").Find("Pivot");
		totemTopPivot	= avatar.Find("TotemTop").Find("Pivot");
		glow			= transform.Find("Glow");
		
		updateAvatar();
	}
	
	public void updateAvatar()
	{
		// Clears earlier pieces so repeated calls do not stack copies; Destroy takes effect at the
		// end of the frame, so old and new children coexist until then.
		foreach (Transform child in totemBottomPivot)	Destroy(child.gameObject);
		foreach (Transform child in totemMiddlePivot)	Destroy(child.gameObject);
		foreach (Transform child in totemTopPivot)		Destroy(child.gameObject);
		
		// The base piece changes every ten levels: levels 0 to 9 load TotemBottom_01, and level 25
		// gives floor(2.5) + 1 = 3, loading TotemBottom_03.
		int bottomID = (int)Mathf.FloorToInt(tribalInfo.tribalLevel / 10f) + 1;
		Transform	prefab = Resources.Load<Transform>("Totem/TotemBottom_" + bottomID.ToString("00"));
		Transform	obj;
		
		obj = Instantiate(prefab) as Transform;
		// Assigning parent keeps the world transform, so local position, rotation and scale are
		// reset to sit the piece exactly on the pivot.
		obj.parent				= totemBottomPivot;
		obj.localPosition		= Vector3.zero;
		obj.localRotation		= Quaternion.identity;
		obj.localScale			= Vector3.one;
		
		int country = tribalInfo.country;
		obj.Find("CountryMarker").GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Totem/Textures/CountryMark_" + country);
		
		prefab					= Resources.Load<Transform>("Totem/TotemMiddle");
		obj						= Instantiate(prefab) as Transform;
		obj.parent				= totemMiddlePivot;
		obj.localPosition		= Vector3.zero;
		obj.localRotation		= Quaternion.identity;
		obj.localScale			= Vector3.one;
		
		int gemCnt = tribalInfo.summonGem;
		// Enables the first gemCnt of the three gem sprites: a count of 2 shows SummonGem1 and
		// SummonGem2, and any count above 3 shows all three.
		for (int i = 1; i <= 3; ++i)
		{
			obj.Find("SummonGem" + i).GetComponent<SpriteRenderer>().enabled = (i <= gemCnt);
		}
		
		int photoID = tribalInfo.photoID_Totem;
		// A negative photo ID leaves the top pivot empty, because its old children were already
		// destroyed above.
		if (photoID >= 0)
		{
			prefab				= Resources.Load<Transform>("Totem/TotemTop");
			obj					= Instantiate(prefab) as Transform;
			obj.GetComponent<SpriteRenderer>().sprite	= Resources.Load<Sprite>("Totem/Textures/TotemTop_" + photoID.ToString("000"));
			obj.parent			= totemTopPivot;
			obj.localPosition	= Vector3.zero;
			obj.localRotation	= Quaternion.identity;
			obj.localScale		= Vector3.one;
		}

		sAnim.Update(Time.deltaTime);
	}
	
	public void startGlow()
	{
		// Stopping by name works here because both fades are started by name.
		StopCoroutine("startGlowAnim");
		StopCoroutine("endGlowAnim");
		
		StartCoroutine("startGlowAnim");
	}
	
	private IEnumerator startGlowAnim()
	{
		// Starts from the current alpha, so a fade that interrupts the other continues from the
		// level it reached.
		float alpha = glow.GetComponent<SpriteRenderer>().color.a;
		// The clamp below brings alpha to exactly 1, which ends this loop.
		while (glow.GetComponent<SpriteRenderer>().color.a < 1f)
		{
			alpha += (glowSpeed * Time.deltaTime);
			if (alpha > 1f)
				alpha = 1f;
			
			glow.GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, alpha);

			yield return null;
		}
	}
	
	public void endGlow()
	{
		StopCoroutine("startGlowAnim");
		StopCoroutine("endGlowAnim");
		
		StartCoroutine("endGlowAnim");
	}
	
	private IEnumerator endGlowAnim()
	{
		float alpha = glow.GetComponent<SpriteRenderer>().color.a;
		// The clamp below brings alpha to exactly 0, which ends this loop.
		while (glow.GetComponent<SpriteRenderer>().color.a > 0f)
		{
			alpha -= (glowSpeed * Time.deltaTime);
			if (alpha < 0f)
				alpha = 0f;
			
			glow.GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, alpha);
			
			yield return null;
		}
	}
}
