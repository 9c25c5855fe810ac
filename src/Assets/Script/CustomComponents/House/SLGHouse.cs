/*
 * Adds an overlay to a House that shows coin profit, resident count, construction progress and
 * upgrade hints. SLGHouseManager creates one per house, and initialize parents it under that house
 * and routes taps to openHouseEditDlg. Each frame, Update refreshes the profit bubble and people
 * bar. While the house is under construction (profitType 6), Update calls the manager's
 * finishBuilding once the timer runs out, and it blinks the upgrade hint whenever the manager
 * reports the house as upgradable. Profit is computed from elapsed time rather than stored per
 * frame, so changeProfitSpeed must bank it before anything changes the rate.
 */
using UnityEngine;
using System.Collections;

public class SLGHouse : MonoBehaviour
{
	private const float upgradeableHintBlinkDelay = 0.5f;
	
	private DatabaseManager dbManager;
	private WindowManager windowManager;
	private SLGHouseManager slgHouseManager;
	
	private HarvestCoinBubble harvestCoinBubble;
	private PeopleNumberBar peopleNumberBar;
	private ConstructionSign constructionSign;
	private ConstructionAnimation constructionAnim;
	private Renderer newConstructedHint;
	private Animator newConstructedAnim;
	
	private int ribbonGoHash;

	/// <summary>
	/// Sprite phase of the blinking upgrade hint; it flips every upgradeableHintBlinkDelay seconds.
	/// </summary>
	private bool upgradeableHintIsLit = true;
	private float upgradeableTimer = 0.0f;
	private SpriteRenderer upgradeableHint;
	
	public Sprite upgradeableLight;
	public Sprite upgradeableDark;
	
	public House house;

	public void initialize (House parent)
	{
		dbManager = DatabaseManager.getRuntime();
		windowManager = WindowManager.getRuntime();
		slgHouseManager = GameObject.Find("Managers").GetComponent<SLGHouseManager>();
		
		harvestCoinBubble = transform.Find("HarvestCoinBubble").GetComponent<HarvestCoinBubble>();
		peopleNumberBar = transform.Find("PeopleNumberBar").GetComponent<PeopleNumberBar>();
		constructionSign = transform.Find("ConstructionSign").GetComponent<ConstructionSign>();
		constructionAnim = transform.Find("ConstructionAnimation").GetComponent<ConstructionAnimation>();
		newConstructedHint = transform.Find("NewBuildingHint/NewBuildingHint").GetComponent<Renderer>();
		newConstructedAnim = transform.Find("NewBuildingHint").GetComponent<Animator>();
		ribbonGoHash = Animator.StringToHash("go");
		upgradeableHint = transform.Find("UpgradeableHint").GetComponent<SpriteRenderer>();
		
		transform.parent = parent.transform;
		house = parent;
		
		GetComponent<HouseBumper>().initialize(house.avatar);
		UIEventListener listener = GetComponent<UIEventListener>();
		listener.OnTapDelegateList += openHouseEditDlg;
		listener.OnPressEndDelegateList += openHouseEditDlg;
		
		harvestCoinBubble.initialize(getCurrentProfit());
		peopleNumberBar.initialize();
		constructionSign.initialize();
		newConstructedHint.enabled = false;
		upgradeableHint.enabled = false;
		
		// A house still being built hides its avatar and plays the construction animation from its
		// start time to start plus the type's timeCost.
		if (constructionSign.updateTimeLeft() > 0)
		{
			house.hideHosueAvatar();
			constructionAnim.begin(house.profitStartTime, house.profitStartTime + dbManager.houseRequirement[house.type].timeCost);
		}
	}
	
	void Update ()
	{
		// dbManager is assigned only in initialize, so Update does nothing before that call.
		if (dbManager == null)
		{
			return;
		}
		
		bool isConstructing = (constructionSign.updateTimeLeft() > 0);
		
		harvestCoinBubble.updateProfit(getCurrentProfit());
		
		peopleNumberBar.updatePeopleNumber();
		if (house.profitType == 6)
		{
			// finishBuilding changes profitType away from 6, so this branch runs only once for
			// each construction.
			if (!isConstructing)
			{
				slgHouseManager.finishBuilding(this);
				harvestCoinBubble.show();
				peopleNumberBar.show();
			}
			else
			{
				harvestCoinBubble.hide();
				peopleNumberBar.hide();
			}
		}
		
		if (house.newConstructed && !newConstructedHint.enabled)
		{
			newConstructedHint.enabled = true;
		}
		
		if (slgHouseManager.isUpgradable(house))
		{
			if (upgradeableHint.enabled == false)
			{
				upgradeableHint.enabled = true;
			}
			upgradeableTimer += Time.deltaTime;
			if (upgradeableTimer > upgradeableHintBlinkDelay)
			{
				// Alternates the two sprites: with a 0.5 s delay, each sprite stays for about half
				// a second.
				upgradeableHint.sprite = (upgradeableHintIsLit) ? upgradeableDark : upgradeableLight;
				upgradeableHintIsLit = !upgradeableHintIsLit;
				upgradeableTimer = 0.0f;
			}	
		}
		else
		{
			if (upgradeableHint.enabled != false)
			{
				upgradeableHint.enabled = false;
			}
		}
	}
	
	/// <summary>
	/// Floors the accrued profit, so fractions stay unharvested only until the reset below discards
	/// them.
	/// </summary>
	public void harvest (GameObject go)
	{
		int coin = Mathf.FloorToInt(getCurrentProfit());
		if (coin > 0)
		{
			StartCoroutine(DBCharvestCoinExt.harvestCoin(house.dbManager, house.id, coin));
			house.tribalManager.tribe.coin += coin;
			house.profitStartTime = DatabaseManager.now;
			house.profit = 0;
			dbManager.missionCenter.updateMissionProgress(MissionCenter.MissionGroup.dailyOrderGetCoin, 1);
		}
	}

	/// <summary>
	/// Banks the profit earned at the old rate and restarts the interval. It must run before
	/// residents, level or blessings change, or the new rate would be applied back to the whole
	/// elapsed interval.
	/// </summary>
	public void changeProfitSpeed ()
	{
		house.profit = Mathf.FloorToInt(getCurrentProfit());
		house.profitStartTime = DatabaseManager.now;
	}

	public float getCurrentProfit ()
	{
		// Only the ordinary house type earns coins; every other type reports zero.
		if (house.type != (int)DatabaseManager.HouseType.house)
		{
			return 0.0f;
		}
		long totalMinute = (DatabaseManager.now - house.profitStartTime);
		// The long division truncates to whole seconds before converting to minutes: 90,500 ms
		// becomes 90 s, which is 1.5 minutes.
		float intervalProfit = totalMinute / 1000 / 60f;
		// The rate per minute is residents × profitBasis × the house-profit blessing factor (1.0
		// when none applies). For example, 3 residents × basis 2 × 1.5 is 9 coins a minute.
		float profitMultiplier = house.peopleInHouse.Count * house.profitBasis * TribalInfoObject.getBlessingParameter(house.tribalManager.tribe, dbManager, DatabaseManager.BlessingEffect.houseProfit, 1.0f);
		float currenProfit = house.profit + (intervalProfit * profitMultiplier);
		
		if (currenProfit > house.profitLimit)
		{
			currenProfit = house.profitLimit;
		}
		
		return currenProfit;
	}
	
	public IEnumerator upgradeAnimation ()
	{
		house.hideHosueAvatar();
		// Passing -1 makes begin return a finish time in milliseconds, which is converted to
		// seconds for the wait.
		long finishTime = constructionAnim.begin(DatabaseManager.now, -1);
		float eta = (finishTime - DatabaseManager.now) / 1000.0f;
		yield return new WaitForSeconds(eta);
		// One extra frame passes before the avatar reappears; the final 0.4 s wait lets callers
		// that yield on this coroutine resume after the reveal.
		yield return null;
		house.showHosueAvatar();
		yield return new WaitForSeconds(0.4f);
	}

	public void finishConstructionAnim ()
	{
		house.showHosueAvatar();
		constructionAnim.reset();
	}

	public void hideHarvestUI ()
	{
		// During construction, Update drives the bubble and bar every frame, so these manual
		// toggles skip profitType 6.
		if (house.profitType != 6)
		{
			harvestCoinBubble.hide();
		}
	}

	public void showHarvestUI ()
	{
		// Non-house types always report zero profit, so their bubble is never shown.
		if (house.type == (int)DatabaseManager.HouseType.house && house.profitType != 6)
		{
			harvestCoinBubble.show();
		}
	}
	
	public void hidePeopleNumberBar ()
	{
		if (house.profitType != 6)
		{
			peopleNumberBar.hide();
		}
	}

	public void showPeopleNumberBar ()
	{
		if (house.profitType != 6)
		{
			peopleNumberBar.show();
		}
	}

	public void hideNewConstructedHint()
	{
		newConstructedHint.enabled = false;
	}
	
	public void showNewConstructedHint ()
	{
		newConstructedHint.enabled = house.newConstructed;
	}

	public void openHouseEditDlg(GameObject go)
	{
		// On the first tap after construction, the tap only plays the ribbon animation and clears
		// the flag; the next tap opens the dialog.
		if (house.newConstructed)
		{
			house.newConstructed = false;
			newConstructedAnim.SetTrigger(ribbonGoHash);
		}
		else
		{
			windowManager.open("houseDialogs", new object[]{house});	
		}
	}
}
