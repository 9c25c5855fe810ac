/*
 * A sign that buys the next building space for the tribe. Update watches coin and tribal level and
 * calls updateInfo only when one of them changes; updateInfo reads the requirement for space
 * houses.Count+1 and then hides the sign when no such entry exists, shows the required tribe
 * level, or shows the coin cost coloured by whether it is affordable. A tap or press-end calls
 * expand, which starts expandSpace when the sign is available: the camera moves to the sign, a
 * dialog settles payment in coins or soul gems or offers the store, and the new space is then
 * created, paid for, added to the tribe and given a house in both views. initialize must be called
 * first, since Update does nothing until it has set dbManager.
 */
using UnityEngine;
using System.Collections;

public class ExpandSign : MonoBehaviour {
	
	private DatabaseManager dbManager;
    private WindowManager windowManager;
    private TribalManager tribalManager;

    private TextMeshEx label;
    private TextMeshEx levelRequire;
    private SpriteRenderer goldIcon;
	private TextMesh costLabel;
	
	/// <summary>
	/// Set by updateInfo; true whenever the level requirement is met, even when coins fall short,
	/// so the soul gem path stays reachable.
	/// </summary>
	private bool isAvailable = false;

	/// <summary>
	/// Last seen coin count and tribal level, which Update compares against; they start at -1 so
	/// the first check after initialize normally triggers a refresh.
	/// </summary>
	private int prvCoin = -1;
	private int prvTribalLv = -1;
	// Use this for initialization
	public void initialize() {
		dbManager = DatabaseManager.getRuntime();
        windowManager = WindowManager.getRuntime();
        tribalManager = GameObject.Find("Managers").GetComponent<TribalManager>();

        label = transform.FindChild("Label").GetComponent<TextMeshEx>();
        label.setText(dbManager.localeString("dialogs", "tribel", "expansionVillage"));
        levelRequire = transform.FindChild("LevelRequire").GetComponent<TextMeshEx>();
        goldIcon = transform.FindChild("Gold_Small").GetComponent<SpriteRenderer>();
        costLabel = transform.FindChild("Cost").GetComponent<TextMesh>();

        GetComponent<HouseBumper>().initialize(transform);

        UIEventListener listener = GetComponent<UIEventListener>();
        // Both a tap and the end of a press call expand.
        listener.OnTapDelegateList += expand;
        listener.OnPressEndDelegateList += expand;
	}

    void Update()
    {
        if (dbManager == null)
        {
        	return;
        }
        if (dbManager.tribeInfo.coin == prvCoin && dbManager.tribeInfo.tribalLevel == prvTribalLv)
        {
            return;
        }
        prvCoin = dbManager.tribeInfo.coin;
        prvTribalLv = dbManager.tribeInfo.tribalLevel;
        updateInfo();
    }

    public void updateInfo()
    {
        // The key is the number the next space would have: with 4 houses, entry 5 describes the
        // fifth space, and no entry means the sign is hidden.
        bool hasSpace = dbManager.spaceRequirement.ContainsKey(dbManager.tribeInfo.houses.Count + 1);
        if (!hasSpace)
        {
            hide();
            return;
        }
        // Re-enabled here because hide turns the collider off.
        GetComponent<Collider2D>().enabled = true;
        SpaceRequirement req = dbManager.spaceRequirement[dbManager.tribeInfo.houses.Count + 1];
        if (dbManager.tribeInfo.tribalLevel < req.requiredlv)
        {
        	isAvailable = false;
            goldIcon.enabled = false;
            costLabel.GetComponent<Renderer>().enabled = false;
            levelRequire.setText(string.Format(dbManager.localeString("dialogs", "tribe", "unlockTribeLevel2"), req.requiredlv));
            levelRequire.GetComponent<Renderer>().enabled = true;
        }
        else
        {
        	isAvailable = true;
            goldIcon.enabled = true;
            levelRequire.GetComponent<Renderer>().enabled = false;
            costLabel.text = req.resource.ToString();
            
            // Too few coins only turns the price red; the sign stays tappable so expandSpace can
            // offer soul gems.
            if (dbManager.tribeInfo.coin < req.resource)
            {
                costLabel.color = new Color(0.73f, 0.0f, 0.08f);
            }
            else
            {
                isAvailable = true;
                costLabel.color = new Color(1.0f, 0.77f, 0.0f);
            }
            costLabel.GetComponent<Renderer>().enabled = true;
            // w is the price width plus 0.36 for the icon; e.g. a width of 0.5 gives w = 0.86, so
            // the price sits at x = -0.15 and the icon 0.18 to its left at -0.33.
            float w = costLabel.GetComponent<Renderer>().bounds.size.x + 0.36f;
            costLabel.transform.localPosition = new Vector3(-0.08f - w / 2 + 0.36f, 0.78f, -0.1f);
            goldIcon.transform.localPosition = new Vector3(-0.08f - w / 2 + 0.18f, 0.78f, -0.1f);
        }
    }

    public void hide() 
    {
        GetComponent<Collider2D>().enabled = false;
        GetComponent<Renderer>().enabled = false;
        label.GetComponent<Renderer>().enabled = false;
        levelRequire.GetComponent<Renderer>().enabled = false;
        goldIcon.enabled = false;
        costLabel.GetComponent<Renderer>().enabled = false;
    }

    public void expand(GameObject go)
    {
        if (isAvailable)
        {
            StartCoroutine(expandSpace());
        }
    }

    IEnumerator expandSpace()
    {
        // Waits for the camera to reach the sign before any dialog opens.
        float eta = tribalManager.cameraCtrl.moveTo(transform.position, false);
        if (eta > 0f)
        {
            yield return new WaitForSeconds(eta);
        }
        
    	// The requirement is read again after the wait, from the current house count.
    	SpaceRequirement req = dbManager.spaceRequirement[dbManager.tribeInfo.houses.Count + 1];

        int cost = req.resource;
        int soulgemCost = dbManager.getSoulgemCost(cost);
        int resourceType = 1;  // 1 = coin, 2 = soulgem
        int dialogResult = -1;

    	// gold not enough
        if (dbManager.tribeInfo.coin < cost && dbManager.tribeInfo.soulGem < soulgemCost)
        {
        	yield return StartCoroutine(SystemDialog.yesNoDialog(string.Format(dbManager.localeString("dialogs", "notEnoughCoinNorSoulgem"), soulgemCost, dbManager.tribeInfo.soulGem), (result) => {dialogResult = result;}, string.Empty, string.Empty));
            // pop up shop
            if (dialogResult == 1) 
            {
                windowManager.open("storeDialogs", StoreDialogs.StoreDialogEntry.cashStore);
            }
            yield break;
        }
        else if (dbManager.tribeInfo.coin < cost)
        {
        	// pop up use SoulGem instead window
            yield return StartCoroutine(SystemDialog.confirmSpendSoulgemDialog(dbManager.localeString("dialogs", "confirmExpansionVillageWithSoulgem"), soulgemCost, (x) => {dialogResult = x;}));
        	if (dialogResult == 1) 
            {
                resourceType = 2;
            }
            else
            {
            	yield break;
            }
        }
        else // normal process
        {
        	yield return StartCoroutine(SystemDialog.yesNoDialog(string.Format(dbManager.localeString("dialogs", "tribel", "confirmExpansionVillage"), cost), (result) => {dialogResult = result;}, string.Empty, string.Empty));
            if (dialogResult != 1)
            {
                yield break;
            }
        }

        // The splash covers the server call that creates the space; its fields are filled into hi
        // while the coroutine runs.
        SystemDialog.showConnectingSplash(0.1f);
        
        HouseDynamicInfoObject hi = new HouseDynamicInfoObject();
        hi.positionID = tribalManager.houseManager.houses.Count - 1;
        yield return StartCoroutine(DBCcreateSpaceExt.createSpace(dbManager, hi, resourceType));
        
        SystemDialog.hideConnectingSplash();
        
        // Adding the house moves the next requirement key on by one, which the check further down
        // and updateInfo rely on.
        tribalManager.tribe.houses.Add(hi);

        dbManager.missionCenter.updateMissionProgress();
        
        // Only the currency chosen above is deducted, and only after the space was created.
        if (resourceType == 1)
        {
            dbManager.tribeInfo.coin -= cost;
        }
        else
        {
            dbManager.tribeInfo.soulGem -= soulgemCost;
            yield return StartCoroutine(dbManager.shop.updateStoreEventWithUI(false, soulgemCost));
        }

        tribalManager.gainExp(DatabaseManager.EventType.createSpace);
        
        House h = tribalManager.houseManager.instantiateHouse(hi);

        //Update 2D SLG
        SLGHouseManager slgHM = tribalManager.GetComponent<SLGHouseManager>();
        slgHM.appendSLGHouse(h);

        // This local shadows the field and checks whether a further space exists after the one
        // just bought; if so the tribe expands again and the camera returns to the sign.
        bool isAvailable = dbManager.spaceRequirement.ContainsKey(dbManager.tribeInfo.houses.Count + 1);
        if (isAvailable)
        {
            tribalManager.expandSpace();
            // move to old location
            tribalManager.cameraCtrl.moveTo(transform.position, false);
        }
        // Refreshes or hides the sign for the new house count.
        updateInfo();
    }
    
}
