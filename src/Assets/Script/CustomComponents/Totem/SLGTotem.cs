/*
 * Adds an overlay to the tribe's totem that shows accrued summon points and the animations of
 * active blessings. initialize finds the harvest bubble, parents itself under the totem and opens
 * the totem dialog on tap. Each frame, Update refreshes the bubble and removes expired blessings
 * from tribe data and the server. It then keeps one animation for each blessing component in use:
 * it creates missing ones and ends those no blessing uses anymore. Summon points accrue linearly
 * from profitSPstartTime and are capped at a limit that grows with summonGem.
 */
using UnityEngine;
using System.Collections.Generic;

public class SLGTotem : MonoBehaviour
{
	private DatabaseManager dbManager;
	private WindowManager windowManager;

	private HarvestSummonPointBubble harvestBubble;

	public Totem totem;
	
	/// <summary>
	/// Keyed by the blessing's component name, so blessings that share a component share one
	/// animation.
	/// </summary>
	private Dictionary<string, Transform> blessings = new Dictionary<string, Transform>();
	
	public void initialize (Totem parent)
	{
		dbManager = DatabaseManager.getRuntime();
		windowManager = WindowManager.getRuntime();

		harvestBubble = transform.Find("HarvestSummonPointBubble").GetComponent<HarvestSummonPointBubble>();
		
		harvestBubble.initialize(getCurrentProfit());
		
		transform.parent = parent.transform;
		totem = parent;
		
		blessings.Clear();
		GetComponent<HouseBumper>().initialize(totem.avatar);
		UIEventListener listener = GetComponent<UIEventListener>();
		listener.OnTapDelegateList += openTotemDlg;
		listener.OnPressEndDelegateList += openTotemDlg;

	}
	
	void Update ()
	{
		if (dbManager == null)
		{
			return;
		}
		
		harvestBubble.updateProfit(getCurrentProfit());
		
		// Expired blessings are collected first and removed after the loop, because removing them
		// from the list being enumerated would throw.
		List<BlessingDynamicInfoObject> timeUpBlessing = new List<BlessingDynamicInfoObject>();
		BlessingStaticInfoObject blessingSettings_id;
		foreach (BlessingDynamicInfoObject blessing in dbManager.tribeInfo.blessings)
		{
			blessingSettings_id = dbManager.blessingSettings[blessing.id];
			if (blessing.endTime < DatabaseManager.now)
			{
				timeUpBlessing.Add(blessing);
				continue;
			}
			else if (blessings.ContainsKey(blessingSettings_id.component))
			{
				continue;
			}
			addBlessingAnim(blessing);
		}
		
		foreach (BlessingDynamicInfoObject blessing in timeUpBlessing)
		{
			removeBlessing(blessing);
		}
		
		// Any animation whose component no longer matches a blessing in tribe data is ended and
		// dropped, including blessings removed elsewhere.
		List<string> removeList = new List<string>();
		foreach (KeyValuePair<string, Transform> blessing in blessings)
		{
			if (dbManager.tribeInfo.blessings.FindIndex(x => dbManager.blessingSettings[x.id].component == blessing.Key) < 0)
			{
				blessing.Value.GetComponent<BlessingAnim>().End();
				removeList.Add(blessing.Key);
			}
		}
		foreach (string key in removeList)
		{
			blessings.Remove(key);
		}
	}
	
	private void removeBlessing (BlessingDynamicInfoObject target)
	{
		BlessingStaticInfoObject blessingSettings_id = dbManager.blessingSettings[target.id];
		if (blessingSettings_id.type == DatabaseManager.BlessingEffect.houseProfit)
		{
			// House profit is banked while the expiring blessing is still in the list, so time
			// before expiry keeps its multiplier.
			GameObject.Find("Managers").GetComponent<SLGHouseManager>().updateProfitSpeed();
		}
		dbManager.tribeInfo.blessings.Remove(target);
		StartCoroutine(DBCremoveBlessingExt.removeBlessing(dbManager, target.id));

	}

	private void addBlessingAnim (BlessingDynamicInfoObject target)
	{
		BlessingStaticInfoObject blessingSettings_id = dbManager.blessingSettings[target.id];
		Transform origObb = Resources.Load<Transform>("Totem/Blessings/" + blessingSettings_id.component);
		Transform obb = Instantiate(origObb, totem.avatar.position, Quaternion.identity) as Transform;
		obb.parent = transform;
		blessings.Add(blessingSettings_id.component, obb);
	}

	public void harvest (GameObject go)
	{
		// Floors the accrued points; the reset below drops any fractional remainder.
		int sp = Mathf.FloorToInt(getCurrentProfit());
		if (sp > 0)
		{
			StartCoroutine(DBCharvestSpExt.harvestSummonPoint(dbManager, sp));
			dbManager.tribeInfo.summonPoint += sp;
			dbManager.tribeInfo.profitSPstartTime = DatabaseManager.now;
			dbManager.tribeInfo.profitSP = 0;
		}
	}

	public void changeProfitSpeed ()
	{
		dbManager.tribeInfo.profitSP = Mathf.FloorToInt(getCurrentProfit());
		dbManager.tribeInfo.profitSPstartTime = DatabaseManager.now;
	}
	
	public int getProfitLimit ()
	{
		// For example, 2 summon gems give a limit of 2,000.
		return 1000 + (dbManager.tribeInfo.summonGem * 500);
	}
	
	public float getCurrentProfit ()
	{
		float profitLimit = getProfitLimit();
		// Points accrue at the limit per day. With a 2,000 limit, 12 hours add 1,000 to profitSP,
		// and the result is capped at 2,000.
		float profitRatio = profitLimit / (24f * 3600f * 1000f); // limit / msecs in a day
		float currentProfit = dbManager.tribeInfo.profitSP + ((DatabaseManager.now - dbManager.tribeInfo.profitSPstartTime) * profitRatio);
		return currentProfit > profitLimit ? profitLimit : currentProfit;
	}

	public void openTotemDlg (GameObject go)
	{
		windowManager.open("houseDialogs", new object[]{totem});
	}
}
