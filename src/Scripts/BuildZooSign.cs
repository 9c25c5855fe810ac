/*
 * Runs the sign that lets the player build one more zoo. initialize caches the shared managers and
 * child renderers and hooks both tap and press-end to build. Update polls coin and tribal level
 * and redraws through updateInfo only when one of them changes. updateInfo puts the sign in one of
 * three states: hidden, buyable with a cost, or locked with the required level shown. build starts
 * a coroutine that pans the camera, asks the player to confirm payment in coin or soul gems, and
 * then hands the chosen resource to the zoo manager.
 */
using UnityEngine;
using System.Collections;

public class BuildZooSign : MonoBehaviour
{
    private DatabaseManager dbManager = null;
    private WindowManager windowManager = null;
    private TribalManager tribalManager = null;
    private ZooManager zooManager = null;

    private SpriteRenderer sign = null;
    private TextMeshEx label = null;
    private TextMeshEx levelRequire = null;
    private SpriteRenderer goldIcon = null;
    private TextMesh costLabel = null;
    private Transform avatar = null;

    private bool isAvailable = false;

    /// <summary>
    /// Both start at -1, so the first Update after initialize sees a change and draws the sign, as
    /// long as real coin and level values are never -1.
    /// </summary>
    private int prvCoin = -1;
    private int prvTribalLv = -1;

    #region Functions

    public void initialize(TribalManager tribalManager)
    {
        dbManager = DatabaseManager.getRuntime();
        windowManager = WindowManager.getRuntime();
        this.tribalManager = tribalManager;
        this.zooManager = tribalManager.zooManager;

        sign = transform.Find("Sign").GetComponent<SpriteRenderer>();
        label = transform.Find("Sign/Label").GetComponent<TextMeshEx>();
        label.setText(dbManager.localeString("dialogs", "tribel", "expansionZoo"));
        levelRequire = transform.Find("Sign/LevelRequire").GetComponent<TextMeshEx>();
        goldIcon = transform.Find("Sign/Gold_Small").GetComponent<SpriteRenderer>();
        costLabel = transform.Find("Sign/Cost").GetComponent<TextMesh>();

        avatar = transform.Find("Space");

        GetComponent<HouseBumper>().initialize(transform);
        var listener = GetComponent<UIEventListener>();
        listener.OnTapDelegateList += build;
        listener.OnPressEndDelegateList += build;
    }

    void Update()
    {
        // dbManager stays null until initialize runs, so Update does nothing before then.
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
        var curLevel = dbManager.tribeInfo.tribalLevel;
        var curNum = zooManager.zoos.Count;
        // buildLimit is keyed by tribal level, and its dinoZoo value is how many zoos that level
        // allows.
        var curLimit = dbManager.buildLimit[curLevel].dinoZoo;
        var nextlimitLevel = getNextBuildLimitLevel();
        // The cost comes from the same houseRequirement entry that buildZoo charges, so the shown
        // price and the charged price match.
        var cost = dbManager.houseRequirement[7].resource;
        // Example: at level 3 with a limit of 2 and two zoos built, the sign hides if no higher
        // level raises the limit; if level 5 raises it to 3, the sign shows "level 5" instead.
        if (curNum == curLimit && nextlimitLevel < 0)
        {
            hide();
        }
        else if (curNum < curLimit)
        {
            GetComponent<Collider2D>().enabled = true;
            sign.enabled = true;
            isAvailable = true;
            avatar.GetComponent<Renderer>().enabled = true;
            goldIcon.enabled = true;
            levelRequire.GetComponent<Renderer>().enabled = false;

            costLabel.text = cost.ToString();
            // The cost text turns red when coin is short and gold otherwise, while the sign stays
            // tappable so soul gems can pay instead.
            if (dbManager.tribeInfo.coin < cost)
            {
                costLabel.color = new Color(0.73f, 0.0f, 0.08f);
            }
            else
            {
                costLabel.color = new Color(1f, 0.77f, 0f);
            }
            costLabel.GetComponent<Renderer>().enabled = true;

            // The label and the icon are centred as one group around x = -0.08, with 0.36 of width
            // allowed for the icon. Example: text 0.64 wide gives costLength 1.0, label x = -0.22
            // and icon x = -0.40.
            float costLength = costLabel.GetComponent<Renderer>().bounds.size.x + 0.36f;
            costLabel.transform.localPosition = new Vector3(-0.08f - costLength / 2 + 0.36f, 0.78f, -0.1f);
            goldIcon.transform.localPosition = new Vector3(-0.08f - costLength / 2 + 0.18f, 0.78f, -0.1f);
        }
        else
        {
            // In the locked state the collider stays on, but isAvailable is false, so build
            // ignores taps.
            sign.enabled = true;
            isAvailable = false;
            avatar.GetComponent<Renderer>().enabled = true;
            GetComponent<Collider2D>().enabled = true;
            goldIcon.enabled = false;
            costLabel.GetComponent<Renderer>().enabled = false;
            levelRequire.setText(string.Format(dbManager.localeString("dialogs", "tribe", "unlockTribeLevel2"), nextlimitLevel));
            levelRequire.GetComponent<Renderer>().enabled = true;
        }
    }

    /// <summary>
    /// Scans upward from the next level for the first one whose zoo limit beats the current one,
    /// and stops with -1 at the first missing key. Example: limits {1:1, 2:1, 3:2} at level 1 check
    /// level 2 (not higher), then level 3, and return 3.
    /// </summary>
    private int getNextBuildLimitLevel()
    {
        var curLevel = dbManager.tribeInfo.tribalLevel;
        var curLimit = dbManager.buildLimit[curLevel].dinoZoo;
        var nextLevel = curLevel + 1;
        while (true)
        {
            if (!dbManager.buildLimit.ContainsKey(nextLevel))
            {
                nextLevel = -1;
                break;
            }

            if (dbManager.buildLimit[nextLevel].dinoZoo > curLimit)
            {
                break;
            }

            nextLevel++;
        }

        return nextLevel;
    }

    public void hide()
    {
        // Turning off the collider stops the sign from receiving taps at all while hidden.
        GetComponent<Collider2D>().enabled = false;
        sign.enabled = false;
        label.GetComponent<Renderer>().enabled = false;
        levelRequire.GetComponent<Renderer>().enabled = false;
        goldIcon.enabled = false;
        costLabel.GetComponent<Renderer>().enabled = false;
        avatar.GetComponent<Renderer>().enabled = false;
    }
    #endregion

    #region UIEvent
    /// <summary>
    /// Both tap and press-end call this, and only the buyable state starts a build.
    /// </summary>
    public void build(GameObject go)
    {
        if (isAvailable)
        {
            StartCoroutine(buildZoo());
        }
    }

    private IEnumerator buildZoo()
    {
        // moveTo returns the camera's travel time in seconds, and the dialogs wait until the
        // camera arrives.
        float eta = tribalManager.cameraCtrl.moveTo(transform.position);

        if (eta > 0)
        {
            yield return new WaitForSeconds(eta);
        }

        var cost = dbManager.houseRequirement[7].resource;
        var soulgemCost = dbManager.getSoulgemCost(cost);
        int resourceType = 1;   // coin
        int dialogResult = -1;
        // A dialogResult of 1 means yes. With too little of both coin and soul gems, the only
        // offer is to open the cash store, and nothing is built.
        if (dbManager.tribeInfo.coin < cost && dbManager.tribeInfo.soulGem < soulgemCost)
        {
            yield return StartCoroutine(SystemDialog.yesNoDialog(string.Format(dbManager.localeString("dialogs", "notEnoughCoinNorSoulgem"), 
                                        soulgemCost, dbManager.tribeInfo.soulGem), 
                                        result => dialogResult = result, string.Empty, string.Empty));
            if (dialogResult == 1)
            {
                windowManager.open("storeDialogs", StoreDialogs.StoreDialogEntry.cashStore);
            }

            yield break;
        }
        else if (dbManager.tribeInfo.coin < cost)
        {
            yield return StartCoroutine(SystemDialog.confirmSpendSoulgemDialog(dbManager.localeString("dialogs", "confirmExpansionZooWithSoulgem"), soulgemCost, res => dialogResult = res));
            if (dialogResult == 1)
            {
                // 2 marks payment in soul gems, while the default 1 marks coin.
                resourceType = 2;
            }
            else
            {
                yield break;
            }
        }
        else
        {
            yield return StartCoroutine(SystemDialog.yesNoDialog(string.Format(dbManager.localeString("dialogs", "tribel", "confirmExpansionZoo"), cost), 
                                        result => dialogResult = result, string.Empty, string.Empty));
            if (dialogResult != 1)
            {
                yield break;
            }
        }

        // This line is reached only after a confirmed dialog in the coin or soul-gem branch.
        zooManager.startBuilding(resourceType);
        if (resourceType == 2)
        {
            // Only a soul-gem purchase updates the shop's store event, passing the amount spent.
            yield return StartCoroutine(dbManager.shop.updateStoreEventWithUI(false, soulgemCost));
        }
    }
    #endregion
}
