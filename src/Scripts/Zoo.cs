/*
 * Runs one zoo building, which holds at most one dino. initialize binds a DinoZooInfoObject, whose
 * fields the properties read and write directly, spawns the dino named by dinoInZoo, and sets up
 * the construction sign and the tap handler. Update shows the feed sprite that matches the dino's
 * zoo type while the dino heals, polls the construction sign and calls the zoo manager's
 * finishBuilding when no time is left, and shows the new-building hint. The move-in and move-out
 * methods keep the data, the scene dino and the database call in step.
 */
using UnityEngine;
using System;

public class Zoo : MonoBehaviour
{
    private const float offset = 3f;
    // common
    private DatabaseManager dbManager = null;
    private TribalManager tribalManager = null;
    private ZooManager zooManager = null;
    private WindowManager windowManager = null;
    // end of common

    public Dino dino = null;

    public SpriteRenderer[] feeds;
    public ZooConstructionSign constructionSign = null;

    private Renderer newConstructedHint = null;
    private Animator newConstructedAnim = null;
    private int ribbonGoHash = -1;

    #region Properties
    /// <summary>
    /// These properties write straight into data, so any other holder of the same DinoZooInfoObject
    /// sees the changes.
    /// </summary>
    public DinoZooInfoObject data { get; private set; }
    public int id
    {
        get { return data.id; }
        set { data.id = value; }
    }

    public int positionID
    {
        get { return data.positionID; }
        set { data.positionID = value; }
    }

    public long profitStartTime
    {
        get { return data.profitStartTime; }
        set { data.profitStartTime = value; }
    }

    public bool isBuilding
    {
        get { return data.isBuilding; }
        set { data.isBuilding = value; }
    }

    /// <summary>
    /// While this is set, the first tap plays the ribbon animation and clears the flag instead of
    /// opening the dialog.
    /// </summary>
    public bool newConstructed { get; set; }
    #endregion

    #region Functions
    public void initialize(TribalManager tribalManager, DinoZooInfoObject zio)
    {
        // common
        dbManager = DatabaseManager.getRuntime();
        windowManager = WindowManager.getRuntime();
        this.tribalManager = tribalManager;
        this.zooManager = tribalManager.zooManager;
        // end of common

        data = zio;

        newConstructed = false;
        newConstructedHint = transform.Find("NewBuildingHint/NewBuildingHint").GetComponent<Renderer>();
        newConstructedAnim = transform.Find("NewBuildingHint").GetComponent<Animator>();
        ribbonGoHash = Animator.StringToHash("go");
        newConstructedHint.enabled = false;

        instantiateDino(data.dinoInZoo);

        GetComponent<HouseBumper>().initialize(transform);

        constructionSign.initialize();

        var listener = GetComponent<UIEventListener>();
        listener.OnTapDelegateList += openZooDlg;
    }

    void Update()
    {
        // Feed i is shown only when i + 1 equals dinoZooType, so types 1 to 4 map to feeds 0 to 3
        // and any other type shows none.
        if (dino != null && dino.hp < 1f && dino.healingSpeed > 0f)
        {
            for (int i = 0; i < 4; i++)
            {
                feeds[i].enabled = (i + 1 == dino.dinoZooType);
            }
        }
        else
        {
            for (int i = 0; i < 4; i++)
            {
                feeds[i].enabled = false;
            }
        }

        if (isBuilding)
        {
            // updateTimeLeft returns -1 when the zoo is no longer building or is overdue, so a
            // zero or negative result means finished.
            var constructionTime = constructionSign.updateTimeLeft();

            bool isFinished = constructionTime <= 0;
            if (isFinished)
            {
                zooManager.finishBuilding(this);
            }
        }

        if (newConstructed && !newConstructedHint.enabled)
        {
            newConstructedHint.enabled = true;
        }
    }

    /// <summary>
    /// The dino is destroyed separately because it was instantiated at the scene root, not as a
    /// child of the zoo.
    /// </summary>
    public void destroy()
    {
        if (dino != null)
        {
            Destroy(dino.gameObject);
        }

        Destroy(gameObject);
    }

    /// <summary>
    /// The finish time is profitStartTime plus the build time on the millisecond clock. Multiplying
    /// by 10000 turns milliseconds into 100 ns ticks. Example: 90,000 ms left gives 900,000,000
    /// ticks, which is 1.5 minutes.
    /// </summary>
    public static long getConstructionTime(DinoZooInfoObject dynamicData, DatabaseManager dbManager)
    {
        var finishTime = dynamicData.profitStartTime + dbManager.houseRequirement[7].timeCost;
        return new TimeSpan((finishTime - DatabaseManager.now) * 10000).Ticks;
    }
    #endregion

    #region UIEvent

    public void openZooDlg(GameObject go)
    {
        if (newConstructed)
        {
            newConstructed = false;
            newConstructedAnim.SetTrigger(ribbonGoHash);
        }
        else
        {
            windowManager.open("houseDialogs", this);
        }
    }

    /// <summary>
    /// Spawns the dino locally first and then runs the database coroutine that records it in this
    /// zoo.
    /// </summary>
    public void moveInDino(int dinoID)
    {
        createDino(dinoID);
        StartCoroutine(dbManager.dinoSetDinoZoo(id, dinoID));
    }

    public void createDino(int dinoID)
    {
        instantiateDino(dinoID);

        dino.dinoZooID = id;
        data.dinoInZoo = dinoID;
    }

    public void moveOutDino()
    {
        // Writes the dino's current hp back to its tribe record, stops healing from now on, and
        // unlinks it from the zoo before telling the database.
        DinoDynamicInfoObject dinoData = dbManager.tribeInfo.dinos.Find(x => x.id == dino.id);
        dinoData.hp = dino.hp;
        dinoData.startHealingTime = DatabaseManager.now;
        dinoData.healingSpeed = 0f;
        dinoData.dinoZooID = -1;

        StartCoroutine(dbManager.dinoSetDinoZoo(id, -1));
        removeDino();
    }

    public void removeDino()
    {
        data.dinoInZoo = -1;
        Destroy(dino.gameObject);
        dino = null;
    }

    private void instantiateDino(int dinoID)
    {
        // Does nothing if a dino already exists or no tribe dino has this id, such as -1 for an
        // empty zoo.
        DinoDynamicInfoObject dynamicData = tribalManager.tribe.dinos.Find(x => x.id == dinoID);
        if (dynamicData != null && dino == null)
        {
            // The prefab name uses three digits, so staticDataID 7 loads "Dino/Dino_007".
            Transform thisDino = Resources.Load<Transform>("Dino/Dino_" + dynamicData.staticDataID.ToString("000"));
            dino = (Instantiate(thisDino, new Vector3(20.0f, -120.0f, -9.5f), Quaternion.identity) as Transform).GetComponent<Dino>();
            dino.initialize(tribalManager.tribe, dynamicData);
            dino.gameObject.AddComponent<SLGDino>().initialize();

            Vector3 dinoCenter = DinoUIDisplay.getDinoCenter(dino);
            // The dino is spawned off to the side and then shifted so that its visual centre lines
            // up with the zoo's x.
            dino.transform.position = transform.position - new Vector3(dinoCenter.x, 0, 0);
        }
    }
    #endregion
}
