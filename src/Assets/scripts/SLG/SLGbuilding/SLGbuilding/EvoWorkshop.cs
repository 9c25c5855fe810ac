/*
 * Drives the evolution workshop building. initialize finds its child parts and opens the house
 * dialog on tap or press end; each frame Update blinks an upgrade hint while the house manager
 * reports it upgradable, recounts evo item production from the tribe data, refreshes the harvest
 * bubble and picks the idle or working animation. upgradeAnimation runs the construction sprite
 * sequence for an upgrade.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class EvoWorkshop : House {

	private const float upgradeableHintBlinkDelay = 0.5f;
	private WindowManager windowManager;
	private SLGHouseManager slgHouseManager;
	private float upgradeableTimer = 0f;
	private bool upgradeableHintIsLit = true;
	private SpriteRenderer upgradeableHint;
	public Sprite upgradeableLight;
	public Sprite upgradeableDark;
	
	/// <summary>
	/// Count of finished production entries; itemWorking is a 0/1 flag set when any entry is still
	/// producing.
	/// </summary>
	public int itemDone;
	public int itemWorking;

    private HarvestItemBubble harvestItem;

    private SkeletonAnimation evoWorkshopAnim;
    private ParticleSystem particle;
    private ConstructionAnimation constructionAnim;

	public override void initialize(TribalManager tribalManager, HouseDynamicInfoObject data) {
		base.initialize(tribalManager, data);

		windowManager = WindowManager.getRuntime();

		// Child objects are looked up by name, so the building expects UpgradeableHint,
		// HarvestItemBubble, EvoWorkshop, EvoWorkshop_smoke and ConstructionAnimation children.
		upgradeableHint = transform.Find("UpgradeableHint").GetComponent<SpriteRenderer>();
		upgradeableHint.enabled = false;
		harvestItem = transform.Find("HarvestItemBubble").GetComponent<HarvestItemBubble>();
		harvestItem.initialize();

        evoWorkshopAnim = transform.Find("EvoWorkshop").GetComponent<SkeletonAnimation>();
        particle = transform.Find("EvoWorkshop_smoke").GetComponent<ParticleSystem>();

        constructionAnim = transform.Find("ConstructionAnimation").GetComponent<ConstructionAnimation>(); 

        GetComponent<HouseBumper>().initialize(avatar);
		UIEventListener listener = GetComponent<UIEventListener>();
		listener.OnTapDelegateList += openHouseEditDlg;
		listener.OnPressEndDelegateList += openHouseEditDlg;
	}

	public void openHouseEditDlg(GameObject go) {
		windowManager.open("houseDialogs", new object[] { this });
	}
	
	private void Update () {
		// Looked up lazily on the first frame from the object named Managers.
		if(slgHouseManager == null) {
			slgHouseManager = GameObject.Find("Managers").GetComponent<SLGHouseManager>();
		}
		if(slgHouseManager.isUpgradable(this)) {
			if(!upgradeableHint.enabled) {
				upgradeableHint.enabled = true;
			}
			
			upgradeableTimer += Time.deltaTime;



			// Toggles between the light and dark sprite every half second while upgradable.
			if(upgradeableTimer > upgradeableHintBlinkDelay) {
				upgradeableHint.sprite = upgradeableHintIsLit? upgradeableDark : upgradeableLight;
				upgradeableHintIsLit = !upgradeableHintIsLit;
				upgradeableTimer = 0f;
			}
		} else {
			if(upgradeableHint.enabled) {
				upgradeableHint.enabled = false;
			}
		}

		getEvoItemStatus();
        harvestItem.updateInfo();
        evoWorkShopStatus();

    }

	private void getEvoItemStatus() {
        itemDone = 0;
        itemWorking = 0;
        foreach (KeyValuePair<int, EvoItemProductionInfo> kv in dbManager.tribeInfo.evoItemProductionInfos)
        {
			// Only keys up to 15 whose entries are in production are counted.
			if(kv.Key > 15 || !kv.Value.isInProduction)
            {
                continue;
            }
			EvoItemStaticInfoObject evo = dbManager.evoItemSettings[kv.Value.id];
			// An entry is still working until startProductionTime plus the item's productTime
			// passes now.
			if(kv.Value.startProductionTime+evo.productTime > DatabaseManager.now)
            {
                //working
                itemWorking = 1;
            }
            else
            {
                //done
                itemDone ++;
            }
            
        }
    }

    private void evoWorkShopStatus() {
        if(itemWorking==0)
        {
            // The animation is only set when the track is empty or playing something else, so a
            // looping animation is not restarted every frame; the smoke emits only while working.
            if(evoWorkshopAnim.state.GetCurrent(0)==null || evoWorkshopAnim.state.GetCurrent(0).ToString() != "idle")
            {
                evoWorkshopAnim.state.SetAnimation(0, "idle", true);
                particle.enableEmission = false;
            }
        }
        else
        {
            if (evoWorkshopAnim.state.GetCurrent(0) == null || evoWorkshopAnim.state.GetCurrent(0).ToString() != "working")
            {
                evoWorkshopAnim.state.SetAnimation(0, "working", true);
                particle.enableEmission = true;
            }
        }    
    }

	public IEnumerator upgradeAnimation() {
		Vector3 pos = avatar.localPosition;
		// Pushes the avatar to z 50 while the construction sprites play, then puts it back at z 0.
		pos.z = 50f;
		avatar.localPosition = pos;


        // A finish time of -1 always yields the minimum animation time; eta converts the returned
        // millisecond finish time into seconds to wait.
        long finishTime = constructionAnim.begin(DatabaseManager.now, -1);
        float eta = (finishTime - DatabaseManager.now) / 1000f;
		yield return new WaitForSeconds(eta);

        yield return null;
		pos.z = 0f;
        avatar.localPosition = pos;
		yield return new WaitForSeconds(0.4f);
	}
}
