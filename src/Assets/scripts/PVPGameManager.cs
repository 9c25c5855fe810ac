/*
 * Runs one battle scene from setup to the return to another scene. Start finds the UI objects and
 * calls onGameStart, which builds the enemy tribe, spawns the dino and wires the sibling
 * create-managers. Start then launches the gameStepCheck coroutine, which walks PVPGameStep
 * through a countdown, a frame-stepped play loop, reward tallying and a game-over camera sequence.
 * During play, onGamePlay advances gamePlayFrame and hands the same frame number to every manager.
 * UI taps only set flags, which skillController consumes on the next simulated frame.
 * Destroyed-house coins and totem coins arrive through the houseDestroy and defenseBuildingDestory
 * callbacks, and gameOver turns them into a combatResult and a DB coroutine chosen by isPvP.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System;



public class PVPGameManager : MonoBehaviour 
{
    public PVPGameManager()
    {

    }

    /// <summary>
    /// gameStepCheck handles these values in declared order from GamePrepare to GameOverShow, then
    /// sets GameEnd and leaves its loop.
    /// </summary>
    public enum PVPGameStep
    {
        GamePrepare = 0,
        GameStart = 1,
        GameCountDown = 2,
        GamePlay = 3,
        GameOver = 4,
        GameOverShow = 5,
        GameQuit = 6,
        GameEnd = 7,
    }

    /// <summary>
    /// Seconds of play allowed. onGamePlay removes 1/gameFrame per simulated frame, so 120 seconds
    /// lasts 3600 frames at gameFrame 30.
    /// </summary>
    private const float maxPlayGameTime = 120f;

    /// <summary>
    /// skillItemUse, skillItemUseInt, skillController and upDaterScoreTarget all ignore input or
    /// scoring unless this equals GamePlay.
    /// </summary>
    public PVPGameStep gameStep;

    public PVPProjectileCreateManager pvpProjectileCreateManager = null;

    public PVPEffectCreateManager pvpEffectCreateManager = null;

    public PVPHouseCreateManger pvpHouseCreateManger = null;

    public PVPSoldierCreateManager pvpSoldierCreateManager = null;

    public PVPParticleManager pvpParticleManager = null;

    public PVPDino dino;

    public CharmPointTouchPointer touchPointer;

    public GameResultInfo gameResultInfo = new GameResultInfo();

    public List<ItemInfoObject> passGift = new List<ItemInfoObject>();

    /// <summary>
    /// These counters forward to pvpSoldierCreateManager, so they only work after onGameStart has
    /// fetched that component.
    /// </summary>
    public int soldierNumber
    {
        get
        {
            return pvpSoldierCreateManager.getPrepareSoldiersNumber();
        }
    }

    public int soldier01Number
    {
        get
        {
            return pvpSoldierCreateManager.getSoldier01Number();
        }
    }

    public int soldier02Number
    {
        get
        {
            return pvpSoldierCreateManager.getSoldier02Number();
        }
    }

    /// <summary>
    /// Float ratio of current to maximum anger, for example 30 of 60 gives 0.5.
    /// </summary>
    public float angerPoint
    {
        get
        {
            float maxAngry = dino.angerPointMax;
            float currentAngry = dino.angerPoint;
            return currentAngry / maxAngry;
        }
    }
 
    /// <summary>
    /// Uses the same dino check that skillController runs before useAngerPointAtk, so the UI state
    /// matches what a tap would do.
    /// </summary>
    public bool angerPointCanUse
    {
        get
        {
            return dino.cheeckAngerPointToAtk();
        }
    }

    /// <summary>
    /// onGameStart adds this with AddComponent rather than fetching an existing one like the other
    /// managers.
    /// </summary>
    public PVPEnemyPeopleCreateManager pvpEnemyPeopleCreateManager;

    private DatabaseManager dbManager;

    private TribalManager tribalManager;

    private HouseManager houseManager;

    private PVPDinoCreateManager pvpDinoCreateManager;

    /// <summary>
    /// An HP bar reused as the round timer. Start sets its max to 120, and onGamePlay feeds it the
    /// remaining fraction from 0 to 1.
    /// </summary>
    private HPController timerBarController;

    /// <summary>
    /// Remaining seconds. It only goes down once the tutorial is finished.
    /// </summary>
    private float playGameTime = maxPlayGameTime;

    private GameObject creatPoint;

    private Transform bounceGround;

    /// <summary>
    /// Fixed Y used by every camera and dino target position, so the camera only tracks along X.
    /// </summary>
    private float camerPointY = 2f;

    public Texture2D gameOverShot;

    public PVEScorerController scorerController = null;

    private CameraControl cameraCtrl;

    /// <summary>
    /// Set to -1 just before GamePlay so that the first increment in onGamePlay produces frame 0.
    /// During the countdown it stays 0.
    /// </summary>
    public int gamePlayFrame { get; private set; }

    /// <summary>
    /// Frames per second used to turn countdown thresholds and the timer step into frame counts.
    /// </summary>
    public static float gameFrame = 30;

    private string soldierCreateString = "Soldier Create :";

    public HealthBar angerBar;

    /// <summary>
    /// Counts countdown frames and is never reset, so the countdown runs once per scene.
    /// </summary>
    private float countDownTimer = 0;

    public int soldierID_01, soldierID_02, skillID;

    /// <summary>
    /// Each play frame moves the soldier spawn point to this distance behind the dino's X.
    /// </summary>
    public static float creatPointBackDistance = 3.5f;

    /// <summary>
    /// Input flags. skillItemUse sets them and skillController clears them after acting, so a tap
    /// triggers at most one action. They are also cleared when GamePlay begins.
    /// </summary>
    private bool soldier01Use = false, soldier02Use = false, skillUse = false, soldierRetreat = false;

    private bool inTimeOut = false;

    /// <summary>
    /// 0 while playing. gameOverCheck sets 1 when the last house falls and 2 when the dino dies or
    /// time runs out.
    /// </summary>
    private int gameResult = 0;

    /// <summary>
    /// Non-null only when isPvP is 5. In that case skillController hands each frame to it instead
    /// of reading the input flags.
    /// </summary>
    private PlayGamePlay playGamePlay;

    /// <summary>
    /// Accumulates Time.deltaTime during GameOver. Its zero value marks the first GameOver pass,
    /// which is the only pass that starts gameOver.
    /// </summary>
    private float updataTimer = 0;

    /// <summary>
    /// Number of simulated frames run per coroutine tick, for example 2 doubles the game speed.
    /// </summary>
    public int gamePlaySpeed = 1;

    /// <summary>
    /// Cursor into randomList for getRandomNumber. It grows without bound and is wrapped by the
    /// modulo.
    /// </summary>
    private int randomPick;

    public List<int> randomList { get; private set; }

    /// <summary>
    /// While true, onGamePlay returns without advancing any frame, so the round and the timer
    /// freeze.
    /// </summary>
    public bool pause = false;

    private DinoSkillActor dinoSkillActor;

    /// <summary>
    /// Sum of totemShareCoin values received through defenseBuildingDestory. It is added to the
    /// coin totals at game end.
    /// </summary>
    private int totemCoin = 0;

    private Transform hightLightLayer;

    /// <summary>
    /// Camera X target for the GameOver pan, computed when GamePlay ends.
    /// </summary>
    private float endCameraPostionX;

    private Frontgate frontgate;

    /// <summary>
    /// Filled by houseDestroy. It is summed separately for the reward display and in gameOver, and
    /// passed to the DB end calls.
    /// </summary>
    private List<PvPHouseCoinInfoObject> destroyHouseCoins = new List<PvPHouseCoinInfoObject>();

    /// <summary>
    /// The dino's "Gate" child. When it is missing, checkFrontgateBreakIn measures from the dino's
    /// own position instead.
    /// </summary>
    private Transform aimingSpot_Gate;

    private GameObject soldierHpBG;

    private GameObject defensePlayerIcon;

    private GameObject offensivePlayerIcon;

    public bool inTutrorial = false;

    /// <summary>
    /// Cache for getRuntime. Because Unity's == treats a destroyed object as null, a stale
    /// reference from an earlier scene triggers a new lookup.
    /// </summary>
    private static PVPGameManager currentRuntime;

    /// <summary>
    /// Finds the manager on the object named "PVPManagers" on first use. It returns null if no such
    /// object exists.
    /// </summary>
    public static PVPGameManager getRuntime()
    {
        if (currentRuntime == null)
        {
            GameObject go = GameObject.Find("PVPManagers");
            if (go != null)
            {
                currentRuntime = go.GetComponent<PVPGameManager>();
            }
        }
        return currentRuntime;
    }

    // Use this for initialization
    void Start () 
    {
        // Set before onGameStart so the step and frame start from a known state.
        gamePlayFrame = 0;
        gameStep = PVPGameStep.GamePrepare;

        // Hierarchy paths are fixed. If any object is missing, Find returns null and the chained
        // GetComponent throws.
        timerBarController = GameObject.Find("CameraPivot/UIAnchors/Top/TimeBar").GetComponent<HPController>();

        touchPointer = GameObject.Find("CameraPivot/UIAnchors/Center/CharmPointTouch").GetComponent<CharmPointTouchPointer>();

        bounceGround = GameObject.Find("BounceGround").transform;

        // The maximum of 120 matches maxPlayGameTime, and a current value of 1 is a full bar,
        // because the bar receives fractions.
        timerBarController.setMaxHP(120);
        timerBarController.setCurrentHP(1f);
        timerBarController.GetComponent<HealthBar>().initialize(1f);
        // Must exist before onGameStart, which fills it.
        randomList = new List<int>();

        hightLightLayer = GameObject.Find("HightLightLayer").transform;


        soldierHpBG = GameObject.Find("CameraPivot/UIAnchors/BottomRight/SoliderHpCreat/BG");
        soldierHpBG.GetComponent<SpriteRenderer>().color = new Color(255, 255, 255, 0);

        defensePlayerIcon = GameObject.Find("CameraPivot/UIAnchors/TopRight/DefensePlayerIcon");
        offensivePlayerIcon = GameObject.Find("CameraPivot/UIAnchors/TopLeft/OffensivePlayerIcon");

        // onGameStart assigns dbManager, and every line below reads it, so this call has to come
        // first.
        onGameStart() ;


        // Only the isPvP 0 mode hides both player icons and creates a scorer. Without a scorer,
        // upDaterScoreTarget does nothing.
        if (dbManager.pvpSetInfoObject.isPvP == 0)
        {
            defensePlayerIcon.SetActive(false);
            offensivePlayerIcon.SetActive(false);

            Stage findMyStage = new Stage(dbManager.pvpSetInfoObject.memberName);
            // stageID is 1-based, hence the -1 index. A negative progress value is clamped to 0,
            // so -1 becomes 0 stars.
            int nowNodeStar = dbManager.tribeInfo.pveProgress[findMyStage.stageID-1];
            nowNodeStar = nowNodeStar < 0 ? 0 : nowNodeStar;
            scorerController = this.gameObject.AddComponent<PVEScorerController>();
            scorerController.init(0, 60, nowNodeStar);
        }

        // Before the tutorial is finished, the tutorial controller is attached and the end call is
        // sent right away. It carries the tribe's total coin: totem plus every house's coin and
        // profit, for example 100 + (50+10) + (20+5) = 185.
        if(!dbManager.missionCenter.isTutorialFinished())
        {
            this.gameObject.AddComponent<PVPTutorialController>().initiailze(this);

            int mainTribeCoinBeforePVE = dbManager.pvpSetInfoObject.totemCoin;
            for(int i = 0; i < dbManager.pvpSetInfoObject.houseCoin.Count;i++)
            {
                mainTribeCoinBeforePVE += dbManager.pvpSetInfoObject.houseCoin[i].coin;
                mainTribeCoinBeforePVE += dbManager.pvpSetInfoObject.houseCoin[i].profit;
            }
            StartCoroutine(DBCendPveExt.endPvE(dbManager, dbManager.pvpSetInfoObject.id, 1, 4, mainTribeCoinBeforePVE,
                dbManager.tribeInfo.dinos[0].id, 1f, destroyHouseCoins));

            // Replaces the whole mission list with a single entry.
            dbManager.missionCenter.missions.Clear();
            dbManager.missionCenter.missions.Add(new MissionDynamicInfoObject(1012, 1000, 0, false));
        }
        // Started by name so that StopCoroutine("gameStepCheck") in quiteToSLG and replayPVP can
        // stop it, because Unity only stops string-started coroutines by name.
        StartCoroutine("gameStepCheck");
	}

    void Update()
    {
    }

    /// <summary>
    /// Returns the first house of type middleHouse. Otherwise it returns the second-to-last house
    /// when there are more than two, for example index 3 of 5, or else the first house. An empty
    /// list throws.
    /// </summary>
    Vector3 camerStartAnimationFirstPostion()
    {
        House targetHouse = null;
        for (int i = 0; i < houseManager.houses.Count; i++)
        {
            House house = houseManager.houses[i];
            if (house.type == (int)PvPHouseType.middleHouse)
            {
                targetHouse = house;
                break;
            }
        }
        if (targetHouse == null)
        {
            if (houseManager.houses.Count > 2)
                targetHouse = houseManager.houses[houseManager.houses.Count - 2];
            else
                targetHouse = houseManager.houses[0];
        }
            
        return targetHouse.transform.position;
    }

    /// <summary>
    /// The gate's X at camera height. onGameStart spawns the dino 6 units left of this point.
    /// </summary>
    Vector2 dinoStartPosition()
    {
        return new Vector2(frontgate.transform.position.x,camerPointY);
    }

    /// <summary>
    /// The first house's X at camera height. It throws if there are no houses.
    /// </summary>
    Vector2 camerStartPosition()
    {
        Vector2 camerStartPostion;
        
        House firstHouse = houseManager.houses[0];
        camerStartPostion = new Vector2(firstHouse.transform.position.x, camerPointY);

        return camerStartPostion;
    }

    /// <summary>
    /// Follows the dino while it is not dead, then switches to the first house. If the dino is null
    /// or no first house exists, the default (0,0) is returned.
    /// </summary>
    Vector2 camerPositionCreat()
    {
        Vector2 camerPositon;
        camerPositon = new Vector2();
        if(dino != null)
        {
            if(dino.state != PVPDino.AttackerState.dead )
            {
                camerPositon = new Vector2(dino.transform.position.x, camerPointY);
            }
            else
            {
                PVPHouse targetHouse = pvpHouseCreateManger.getFirstHouse();
                if(targetHouse != null)
                {
                    float housex = pvpHouseCreateManger.getFirstHouse().transform.position.x;
                    camerPositon = new Vector2(housex, camerPointY);
                }
            }
        }
        return camerPositon;
    }

    /// <summary>
    /// Each branch ends at the yield at the bottom of the loop, so every step change costs at least
    /// one frame. GameOver repeats once per frame until it moves on.
    /// </summary>
    IEnumerator gameStepCheck()
    {
        while(true)
        {
            if(gameStep == PVPGameStep.GamePrepare)
            {
                // Enemy people are created under a black fader. The yield gives them a frame
                // before the fade-in runs and is awaited.
                pvpEnemyPeopleCreateManager.cteatEnemyPeople();
                cameraCtrl.resetFaderToBlack();
                yield return null;
                yield return StartCoroutine(cameraCtrl.fadeIn());               
                soldierHpBG.GetComponent<SpriteRenderer>().color = new Color(255, 255, 255, 0);
                gameStep = PVPGameStep.GameStart;
            }
            else if (gameStep == PVPGameStep.GameStart)
            {
                pvpEnemyPeopleCreateManager.setPeopleIdleState();
                gameStep = PVPGameStep.GameCountDown;
            }
            else if (gameStep == PVPGameStep.GameCountDown)
            {
                Vector3 camPos = this.cameraCtrl.transform.position;
                // Pans the camera to the last house over 1.5 seconds. The pan is started without
                // waiting, so the frame counting below runs alongside it.
                StartCoroutine(AnimationManager.smoothMove(this.cameraCtrl.transform, new Vector3(pvpHouseCreateManger.getLastHouse().transform.position.x, camPos.y, camPos.z), Vector3.one, 1.5f, 0.05f));
                // Frame-counted phases: gate checks until 30 frames, scared people until 45, then
                // until 120 the camera follows the dino and the dino manager updates. At 30 frames
                // per second this is about 4 seconds.
                while(countDownTimer < 1.0f * gameFrame)
                {
                    checkFrontgateBreakIn();
                    countDownTimer += 1;
                    yield return null;
                }
                pvpEnemyPeopleCreateManager.setPeopleScaredState();
                while(countDownTimer < 1.5f * gameFrame)
                {
                    checkFrontgateBreakIn();
                    countDownTimer += 1;
                    yield return null;
                }
                while(countDownTimer < 4f * gameFrame)
                {
                    checkFrontgateBreakIn();
                    cameraCtrl.moveTo(camerPositionCreat(),false);

                    // gamePlayFrame is still 0 here, so the dino manager sees the same frame for
                    // the whole walk-in.
                    pvpDinoCreateManager.onGamePlayUpDate((int)(gamePlayFrame));

                    countDownTimer += 1;
                    yield return null;
                }
                // Ends the countdown: the dino becomes active, houses may attack, and inputs and
                // the soldier HP background are reset before play.
                pvpEnemyPeopleCreateManager.remmoveAllEnemyPeople();
                dino.state = PVPDino.AttackerState.action;
                pvpHouseCreateManger.stopHouseAtk = false;

                soldier01Use = false;
                soldier02Use = false;
                skillUse = false;
                soldierRetreat = false;
                soldierHpBG.GetComponent<SpriteRenderer>().color = new Color(255, 255, 255, 255);
                gamePlayFrame = -1;
                // Notifies other components on this object. It raises no error if none has
                // onStartGamePlay.
                SendMessage("onStartGamePlay", SendMessageOptions.DontRequireReceiver);
                gameStep = PVPGameStep.GamePlay;
            }
            else if (gameStep == PVPGameStep.GamePlay)
            {
                // One onGamePlay call per rendered frame, until it returns false at game end.
                while(true)
                {
                    if(!onGamePlay())
                        break;
                    yield return null;
                }
                // Freezes the battle: houses stop attacking, managers' useUpdate is switched on,
                // dino damage is removed, and the timer and music stop.
                pvpHouseCreateManger.stopHouseAtk = true;
                pvpHouseCreateManger.useUpdate = true;
                pvpSoldierCreateManager.useUpdate = true;
                pvpDinoCreateManager.useUpdate = true;
                pvpEffectCreateManager.useUpdate = true;
                dino.BroadcastMessage("removeAllDamage",SendMessageOptions.DontRequireReceiver);
                timerBarController.gameObject.SetActive(false); 
                cameraCtrl.GetComponent<BGMspeaker>().stop();

                
                int getCoin = 0;
                int getExp = 0;
                int getRank = 0;
                int getSummonPoint = 0;

                List<ItemInfoObject> thisRoundGetGifts = new List<ItemInfoObject>();

                // On a loss this is called before destroyHouseCoins is summed below.
                if(gameResult == 2)
                {
                    pvpHouseCreateManger.setFirstHouseRobberCoinAtLose();
                }

                // Coin total, for example houses (50,10) and (20,5) plus a totem of 30 gives 115.
                for (int i = 0; i < destroyHouseCoins.Count; i++)
                {
                    getCoin += destroyHouseCoins[i].coin;
                    getCoin += destroyHouseCoins[i].profit;
                }
                getCoin = getCoin + totemCoin;

                // gameStep is still GamePlay at this point, so upDaterScoreTarget accepts the
                // pass-level result. After the switch to GameOver it would be ignored.
                upDaterScoreTarget(PVEScorerController.ChallengeType.PassLevelChallenge, gameResult);

                gameResultInfo.playerName = dbManager.username;
                gameResultInfo.playerLevel = dbManager.tribeInfo.tribalLevel;
                gameResultInfo.dinoHP = Convert.ToDouble(pvpDinoCreateManager.getDinoHp());
                gameResultInfo.dinoLevel = pvpDinoCreateManager.dinoInfo.level;
                gameResultInfo.dinoSpriteID = dino.GetComponent<Dino>().staticDataID;
                gameResultInfo.summonGem = dbManager.tribeInfo.summonGem;
                gameResultInfo.addEnemySummonGem = 0;//Default is 0 unless condition was matched with next if statement.
                gameResultInfo.houseCoin = dbManager.pvpSetInfoObject.houseCoin;


                // A win in any mode except isPvP 3 adds the configured summon, experience and
                // standing points, then splits passGifts by type. Types 1, 3 and 5 fold into the
                // coin, summon and experience sums, and every other type is copied unchanged.
                if (gameResult == 1)
                {
                    gameResultInfo.gameResult = true;
                    if (dbManager.pvpSetInfoObject.isPvP != 3)
                    {
                        if (dbManager.pvpSetInfoObject.isPvP != 0)
                        {
                            gameResultInfo.getExtraSummonPoint = false;
                        }
                        else
                        {
                            //PVE First Blood Rule. if tutorial is not completed, the result is all victory.
                            gameResultInfo.pveStartType = !dbManager.missionCenter.isTutorialFinished() ? 0 : scorerController.startType;
                            gameResultInfo.pveStarNumber = !dbManager.missionCenter.isTutorialFinished() ? 4 : scorerController.checkStarNumber();
                        }

                        getSummonPoint += dbManager.pvpSetInfoObject.deffSummonPoint;
                        getExp += dbManager.pvpSetInfoObject.winExp;
                        getRank += dbManager.pvpSetInfoObject.winStandingsPoint;
                        // For example, passGifts [(1,200),(5,40),(9,1)] add 200 coin and 40
                        // experience here, and (9,1) is copied at the second loop.
                        for (int i = 0; i < dbManager.pvpSetInfoObject.passGifts.Count; i++)
                        {
                            ItemInfoObject itemInfo = dbManager.pvpSetInfoObject.passGifts[i];
                            if (itemInfo.type == 3)
                            {
                                getSummonPoint += itemInfo.amount;
                            }
                            else if (itemInfo.type == 1)
                            {
                                getCoin += itemInfo.amount;
                            }
                            else if (itemInfo.type == 5)
                            {
                                getExp += itemInfo.amount;
                            }
                        }
                        // isPvP 1 and 2 always list the type 8 entry, even with 0. Other modes
                        // list it only when it is non-zero. The summon entry below follows the
                        // same rule.
                        if (dbManager.pvpSetInfoObject.isPvP == 1 || dbManager.pvpSetInfoObject.isPvP == 2)
                        {
                            thisRoundGetGifts.Add(new ItemInfoObject(8, getRank));
                        }
                        else 
                        {
                            //dino battle will count pass gift at first time amount.
                            if(getRank != 0)
                                thisRoundGetGifts.Add(new ItemInfoObject(8, getRank));
                        }

                        if (dbManager.pvpSetInfoObject.isPvP == 1 || dbManager.pvpSetInfoObject.isPvP == 2 )
                        {
                            thisRoundGetGifts.Add(new ItemInfoObject(3, getSummonPoint));
                        }
                        else
                        {
                            //dino battle will count pass gift at first time amount.
                            if(getSummonPoint != 0)
                                thisRoundGetGifts.Add(new ItemInfoObject(3, getSummonPoint));
                        }

                        // The list ends up ordered as type 8, type 3, type 1, type 5, then the
                        // remaining pass gifts.
                        if (getCoin != 0)
                            thisRoundGetGifts.Add(new ItemInfoObject(1, getCoin));
                        if (getExp != 0)
                            thisRoundGetGifts.Add(new ItemInfoObject(5, getExp));
                        for (int i = 0; i < dbManager.pvpSetInfoObject.passGifts.Count; i++)
                        {
                            ItemInfoObject itemInfo = dbManager.pvpSetInfoObject.passGifts[i];
                            if (itemInfo.type != 3 && itemInfo.type != 1 && itemInfo.type != 5)
                            {
                                thisRoundGetGifts.Add(new ItemInfoObject(itemInfo.type, itemInfo.amount));
                            }
                        }
                        // Assigned only when non-empty. Otherwise gameResultInfo keeps its earlier
                        // value.
                        if (dbManager.pvpSetInfoObject.firstTimeGifts.Count != 0)
                        {
                            gameResultInfo.firstTimeGifts = dbManager.pvpSetInfoObject.firstTimeGifts;
                        }

                        //condition : last round gem less than 3 & Enemy tribe has gem , add 1 enemy gem.
                        if (dbManager.tribeInfo.summonGem < 3 && dbManager.enemyTribeInfo.summonGem > 0)
                            gameResultInfo.addEnemySummonGem = 1;
                    }
                    else
                    {
                        // isPvP 3 shows passGifts exactly as configured. The computed coin still
                        // reaches gameResultInfo.coin below.
                        if (dbManager.pvpSetInfoObject.passGifts.Count != 0)
                        {
                            thisRoundGetGifts.AddRange(dbManager.pvpSetInfoObject.passGifts);
                        }
                    }
                }
                else if (gameResult == 2)
                {
                    // A loss grants loseExp and loseStandingsPoint, and the coin from destroyed
                    // houses is still counted.
                    gameResultInfo.gameResult = false;
                    if (dbManager.pvpSetInfoObject.isPvP != 3)
                    {
                        getExp += dbManager.pvpSetInfoObject.loseExp;
                        getRank += dbManager.pvpSetInfoObject.loseStandingsPoint;
                        if (dbManager.pvpSetInfoObject.isPvP == 1 || dbManager.pvpSetInfoObject.isPvP == 2)
                        {
                            thisRoundGetGifts.Add(new ItemInfoObject(8, getRank));
                        }
                        else
                        {
                            //dino battle will count pass gift at first time amount.
                            if(getRank != 0)
                                thisRoundGetGifts.Add(new ItemInfoObject(8, getRank));
                        }
                        if (getSummonPoint != 0)
                            thisRoundGetGifts.Add(new ItemInfoObject(3, getSummonPoint));
                        if (getCoin != 0)
                            thisRoundGetGifts.Add(new ItemInfoObject(1, getCoin));
                        if (getExp != 0)
                            thisRoundGetGifts.Add(new ItemInfoObject(5, getExp));

                        
                        gameResultInfo.getExtraSummonPoint = false;
                    }
                    else
                    {
                        if (dbManager.pvpSetInfoObject.passGifts.Count != 0)
                        {
                            thisRoundGetGifts.AddRange(dbManager.pvpSetInfoObject.passGifts);
                        }
                    }
                }

                // Written for both outcomes, and gameResultInfo then serves as the result display
                // data.
                gameResultInfo.summonPoint = getSummonPoint;
                gameResultInfo.coin = getCoin;
                gameResultInfo.exp = getExp;
                gameResultInfo.rank = getRank;
                gameResultInfo.passGifts = thisRoundGetGifts;

                //record total get pass gifts from pvp
                passGift.AddRange(thisRoundGetGifts);

                // The dino's X plus the center offset reported by DinoUIDisplay becomes the pan
                // target for GameOver.
                endCameraPostionX = dino.transform.position.x + DinoUIDisplay.getDinoCenter(dino.GetComponent<Dino>()).x;
                gameStep = PVPGameStep.GameOver;
            }
            else if (gameStep == PVPGameStep.GameOver)
            {
                // updataTimer is still 0 only on the first GameOver pass, so gameOver starts once.
                // It is never started for isPvP 5.
                if (updataTimer == 0 && dbManager.pvpSetInfoObject.isPvP != 5)
                {
                    StartCoroutine(gameOver());
                }
                dino.gameObject.BroadcastMessage("hide");
                pvpHouseCreateManger.houseMiniMapIconCreater.gameObject.SetActive(false);
                soldierHpBG.GetComponent<SpriteRenderer>().color = new Color(255, 255, 255, 0);
                updataTimer += Time.deltaTime;
                pvpProjectileCreateManager.destroyAllProjectiles();
                // Within 0.05 the pan is done, and a win plays the victory state. setDinoState
                // ignores a dead dino.
                if (Mathf.Abs(endCameraPostionX - cameraCtrl.transform.position.x) < 0.05f)
                {
                    if (gameResult == 1)
                    {
                        setDinoState(PVPDino.AttackerState.victory);
                    }
                }
                else
                {
                    // Eases left by 8 percent of the remaining gap each frame, for example a gap
                    // of 2.0 moves 0.16, then 0.1472, and so on.
                    float movex = Mathf.Abs(endCameraPostionX - cameraCtrl.transform.position.x) * 0.08f;
                    float _x = cameraCtrl.transform.position.x - movex;
                    cameraCtrl.moveTo(new Vector2(_x, camerPointY),true);
                }
                // A win in isPvP 1 or 2 waits for dino.dinoWinShot plus one second. Every other
                // case waits 3 seconds of accumulated deltaTime.
                if (dbManager.pvpSetInfoObject.isPvP == 1 || dbManager.pvpSetInfoObject.isPvP == 2)
                {
                    if (gameResult == 1)
                    {
                        if (dino.dinoWinShot)
                        {
                            yield return new WaitForSeconds(1f);
                            cameraCtrl.showFilter(hightLightLayer.position.z - 20f);
                            gameStep = PVPGameStep.GameOverShow;
                        }                       
                    }
                    else
                    {
                        if (updataTimer >= 3)
                        {
                            cameraCtrl.showFilter(hightLightLayer.position.z - 20f);
                            gameStep = PVPGameStep.GameOverShow;
                        }
                    }
                }
                else
                {
                    if (updataTimer >= 3)
                    {
                        cameraCtrl.showFilter(hightLightLayer.position.z - 20f);
                        gameStep = PVPGameStep.GameOverShow;
                    }
                }
            }
            else if (gameStep == PVPGameStep.GameOverShow)
            {
                // Plays SFX index 0 on a win and 1 on a loss, stops and clears effects, then sets
                // GameEnd and breaks out, ending the coroutine.
                defensePlayerIcon.SetActive(false);
                offensivePlayerIcon.SetActive(false);
                SFXPlayer sfx = this.gameObject.GetComponent<SFXPlayer>();

                if (gameResult == 1)
                {
                    sfx.playSFX(0);
                }
                else if (gameResult == 2)
                {
                    sfx.playSFX(1);
                }

                pvpEffectCreateManager.stopEffectCtreat = true;
                pvpEffectCreateManager.removeAllEffect();
                gameStep = PVPGameStep.GameEnd;
                break;
            }
            yield return null;

        }
    }
	
	private void onGameStart()
	{
        // Order matters: dbManager first, then the seed, then the 301 draws (i runs 0 to 300), so
        // randomList is reproducible from the seed.
        dbManager = DatabaseManager.getRuntime();

        setRandomSeed();

        //   make random 
        for (int i = 0; i <= 300; i++)
        {
            int randomNumber = UnityEngine.Random.Range(0, 100);
            randomList.Add(randomNumber);
        }

        // Builds the enemy tribe with the player's background photo ID, then finds the gate that
        // the dino must reach.
        tribalManager = ((TribeCreator)this.gameObject.AddComponent<TribeCreator>()).create(dbManager.enemyTribeInfo, TribeCreator.InstantiateOption.PvP, dbManager.tribeInfo.photoID_Background);
        houseManager = tribalManager.houseManager;
        Transform frontgateTransfrom = GameObject.Find("Frontgate").transform;
        frontgate = frontgateTransfrom.gameObject.GetComponent<Frontgate>();
        //創建彈力地板
        bounceGround.transform.position = new Vector3(0, -0.01f, 0);
        BoxCollider2D bounceGroundCollider = bounceGround.GetComponent<BoxCollider2D>();
        bounceGroundCollider.size = new Vector2((Mathf.Abs(frontgateTransfrom.position.x) + 10) * 2, bounceGroundCollider.size.y);

        // The charm point creator sits at the gate one unit deeper in Z. The aiming spot sits half
        // a unit left of the gate, and both are parented to it.
        Transform dinoCharmPointCreater = Instantiate(Resources.Load<Transform>("PVP/DinoCharmPointCreater"), frontgateTransfrom.position + new Vector3(0, 0, 1), Quaternion.identity) as Transform;
        dinoCharmPointCreater.name = "DinoCharmPointCreater";
        dinoCharmPointCreater.parent = frontgateTransfrom;
        
        Transform houseAimingSpot = Instantiate(Resources.Load<Transform>("Houses/PVPHouseItem/HouseAimingSpot"), new Vector3(0, 0, 0), Quaternion.identity) as Transform;
        houseAimingSpot.parent = frontgateTransfrom;
        houseAimingSpot.localPosition = new Vector3(-0.5f, 0, 0);



        // The first dino in tribeInfo.dinos is the fighter. Every end and quit call sends
        // dinos[0].id.
        DinoDynamicInfoObject dinoInfo = dbManager.tribeInfo.dinos[0];

        // These managers must already be on this GameObject, because GetComponent does not create
        // them.
        pvpDinoCreateManager = this.gameObject.GetComponent<PVPDinoCreateManager>();
        pvpDinoCreateManager.dbManager = dbManager;
        pvpHouseCreateManger = this.gameObject.GetComponent<PVPHouseCreateManger>();
        pvpSoldierCreateManager = this.gameObject.GetComponent<PVPSoldierCreateManager>();
        pvpSoldierCreateManager.dbManager = dbManager;
        pvpProjectileCreateManager = this.gameObject.GetComponent<PVPProjectileCreateManager>();
        pvpEffectCreateManager = this.gameObject.GetComponent<PVPEffectCreateManager>();
        pvpParticleManager = this.gameObject.GetComponent<PVPParticleManager>();

        // Spawns 6 units left of the gate, and idle keeps the dino still until the countdown sets
        // it to action.
        dino = pvpDinoCreateManager.creatDino(dbManager.tribeInfo, dinoInfo, dinoStartPosition() + new Vector2(-6f,0));
        dino.state = PVPDino.AttackerState.idle;

        pvpHouseCreateManger.stopHouseAtk = true;

        pvpHouseCreateManger.pvpGameManager = this;

        pvpHouseCreateManger.initialize(houseManager, dbManager.pvpSetInfoObject.houseCoin,
            dbManager.pvpSetInfoObject.totemCoin);

        pvpSoldierCreateManager.pvpProjectileCreateManager = pvpProjectileCreateManager;

        // True if any blessing's setting has type dinoAtk, since FindIndex returns -1 when none
        // match.
        bool canAddDamage = dbManager.tribeInfo.blessings.FindIndex(x => dbManager.blessingSettings[x.id].type == DatabaseManager.BlessingEffect.dinoAtk) >= 0;
      
        soldierID_01 = dino.GetComponent<Dino>().soldier1ID;
        soldierID_02 = dino.GetComponent<Dino>().soldier2ID;

        pvpSoldierCreateManager.init(soldierID_01, soldierID_02, dbManager.dinoSettings[dinoInfo.staticDataID].passiveAbilityID, canAddDamage, dbManager.tribeInfo, dinoInfo);

        skillID = dbManager.dinoSettings[dinoInfo.staticDataID].abilityID;

        // Projectiles share the same seeded list as getRandomNumber.
        pvpProjectileCreateManager.setRandomList(randomList);

        cameraCtrl = GameObject.Find("CameraPivot").GetComponent<CameraControl>();

        cameraCtrl.initialize();

        // The camera is limited to the tribe's boundary.
        cameraCtrl.mouseLock = true;
        cameraCtrl.mouseBoundary = tribalManager.tribalBoundary;

        String getBgmName = dbManager.enemyTribeInfo.id > 10000 ? "bg_countrywarbattle_v1.0" : "bg_countrywarbattle_v1.0";
        cameraCtrl.GetComponent<BGMspeaker>().initialize();
        cameraCtrl.GetComponent<BGMspeaker>().play(getBgmName, BGMspeaker.BGMplayMode.repeatOne);

        SpriteRenderer lastFight = GameObject.Find("LastFight").GetComponent<SpriteRenderer>();
        lastFight.enabled = false;


        // SpawnSpot's local X and Y are set to 400/14 (about 28.57). onGamePlay then overwrites
        // its world X on every frame.
        creatPoint = dino.transform.FindChild("SpawnSpot").gameObject;
        creatPoint.transform.localPosition = new Vector3(400f / 14f, 400f / 14f, 1f);
        pvpSoldierCreateManager.creatPoint = creatPoint;


        // The ability actor is instantiated once. onGamePlay switches its highlight on and off
        // every frame.
        Transform skillActor = getAbilityActor(skillID);
        dinoSkillActor = skillActor.GetComponent<DinoSkillActor>();


        pvpEnemyPeopleCreateManager = this.gameObject.AddComponent<PVPEnemyPeopleCreateManager>();
        pvpEnemyPeopleCreateManager.initialize();

        // Null if the dino has no "Gate" child, which selects the fallback in
        // checkFrontgateBreakIn.
        aimingSpot_Gate = dino.transform.FindChild("Gate");//攻擊點
        // Only copies data when a SaveGamePlay was added, which is every mode except isPvP 5.
        setTribeInfoToSaveData();
    }


    /// <summary>
    /// Uses a CenterPoint child if present. Otherwise, with both parts present it returns chest
    /// plus half of (chest - torso), for example torso (0,0) and chest (2,1) give (3,1.5). A torso
    /// alone returns the torso.
    /// </summary>
    public Vector3 getDinoCenter(Dino dino)
    {
        Transform torso = dino.transform.Find("torso");
        Transform chest = dino.transform.Find("chest");
        Transform centerPoint = dino.transform.FindChild("CenterPoint");
        if (centerPoint != null)
        {
            return centerPoint.position;
        }
        else
        { 
            Vector3 center;
            if (chest != null && torso != null)
            {
                Vector3 direction = (chest.position - torso.position);
                center = chest.position + direction * 0.5f;
            }
            else if (chest == null && torso != null)
            {
                center = torso.position;
            }
            else
            {
                // A chest without a torso also lands here. The result comes from local mesh
                // bounds, for example center (1,2) with extents (3,4) gives (-3,4).
                Bounds dinoBound = dino.GetComponent<MeshFilter>().mesh.bounds;
                center = new Vector3(dinoBound.center.x - dinoBound.max.x, dinoBound.center.y - dinoBound.min.y);
            }

            center.z = 0;
            return center;
        }
    }

    /// <summary>
    /// 技能的外觀實例化
    /// </summary>
    /// <param name="skill"></param>
    /// <returns></returns>
    private Transform getAbilityActor(int skill)
    {
        string effect = "Ability/AbilityActor_";
        switch (skill)
        {
            case 101:
                effect = effect + "DinoSoldier";
                break;
            case 102:
                effect = effect + "Dino";
                break;
            case 103:
                effect = effect + "Dino";
                break;
            case 104:
                effect = effect + "Dino";
                break;
            case 105:
                effect = effect + "Dino";
                break;
            case 106:
                effect = effect + "DinoSoldier";
                break;
            case 107:
                effect = effect + "DinoSoldier";
                break;
            case 108:
                effect = effect + "DinoSoldier";
                break;
            case 109:
                effect = effect + "DinoSoldier";
                break;
            case 110:
                effect = effect + "DinoSoldier";
                break;
            case 111:
                effect = effect + "Dino";
                break;
            case 112:
                effect = effect + "Dino";
                break;
            case 113:
                effect = effect + "Dino";
                break;
            case 114:
                effect = effect + "Dino";
                break;
            case 115:
                effect = effect + "Dino";
                break;
            case 116:
                effect = effect + "DinoHouse";
                break;
            case 117:
                effect = effect + "DinoHouse";
                break;
            case 118:
                effect = effect + "DinoHouse";
                break;
            case 119:
                effect = effect + "DinoSoldier";
                break;
            case 120:
                effect = effect + "DinoSoldier";
                break;
            case 121:
                effect = effect + "DinoSoldier";
                break;
            case 122:
                effect = effect + "DinoHouse";
                break;
            case 123:
                effect = effect + "DinoHouse";
                break;
            case 124:
                effect = effect + "DinoHouse";
                break;
            case 125:
                effect = effect + "DinoHouse";
                break;
            case 126:
                effect = effect + "DinoHouse";
                break;
            case 127:
                effect = effect + "DinoHouse";
                break;
        }
        Transform skillActor = Instantiate(Resources.Load<Transform>(effect), new Vector3(0, 0, 0), Quaternion.identity) as Transform;
        return skillActor;
    }


    /// <summary>
    /// 檢查城門是否要被破壞
    /// </summary>
    private void checkFrontgateBreakIn()
    {
        //aim point
        if (aimingSpot_Gate != null)
        {
            // Breaks the gate once the measured point is within 0.3 units of it. This runs on
            // every countdown and play frame.
            if (Mathf.Abs(aimingSpot_Gate.position.x - frontgate.transform.position.x) < 0.3f)
            {
                frontgateBreak();
            }
        }
        else
        {
            if (Mathf.Abs(dino.transform.position.x - frontgate.transform.position.x) < 0.3f)
            {
                frontgateBreak();
            }
        }
    }

    private void frontgateBreak()
    {
        // Repeated calls after the first break return here, so per-frame checking triggers the
        // break only once.
        if (frontgate.isBreakIn) return;

        //城門破壞之後，開始增加憤怒值
        if( dbManager.missionCenter.isTutorialFinished()  &&  dbManager.pvpSetInfoObject.isPvP != 5)
        {
            frontgate.BroadcastMessage("setEruptDirction", -1d,SendMessageOptions.DontRequireReceiver);
            
            frontgate.gameObject.BroadcastMessage("eruptAngeryPoint", 8, SendMessageOptions.DontRequireReceiver);
        }
        frontgate.startBreakIn();

        // generate shake effect when breaking
        cameraCtrl.gameObject.AddComponent<ShakeEffect>().begin(0.2f, null, 0.01f, 0.01f, 0, 0.4f);
    }

    private void setRandomSeed()
    {
        // isPvP 5 gets a PlayGamePlay. Every other mode gets a SaveGamePlay that sets the seed
        // before onGameStart draws randomList.
        if (dbManager.pvpSetInfoObject.isPvP == 5)
        {
            playGamePlay = this.gameObject.AddComponent<PlayGamePlay>();
            if (playGamePlay != null)
            {
                playGamePlay.init();
            }
        }
        else
        {
            Debug.Log("AddSaveGamePlay");
            SaveGamePlay saveGamePlay = this.gameObject.AddComponent<SaveGamePlay>();
            if (saveGamePlay != null)
            {
                saveGamePlay.setRandomSeed();
            }
        }
    }

    private void setDinoState(PVPDino.AttackerState dinoState)
    {
        // A null or dead dino is left unchanged, so later victory, idle or fail states cannot
        // override death.
        if (dino == null)
            return;
        if (dino.state == PVPDino.AttackerState.dead)
            return;
        dino.state = dinoState;
    }

    private bool onGamePlay()
   {

       // Returning true keeps the play loop alive while paused.
       if(pause == true)
       {
           return true;
       }

       checkFrontgateBreakIn();
      // Runs gamePlaySpeed frames per tick. When the round ends, the remaining frames in the batch
      // are skipped.
      for (int i = 0; i < gamePlaySpeed; i++)
       {
           gamePlayFrame++;
           pvpDinoCreateManager.onGamePlayUpDate((int)gamePlayFrame);
           pvpEffectCreateManager.onGamePlayUpDate((int)gamePlayFrame);

           // While the dino is in the skill action, houses, soldiers and projectiles stop updating
           // and the highlight filter shows. The dino and effects keep advancing.
           if (dino.actionState != PVPDino.ActionState.skill)
           {
               pvpHouseCreateManger.onGamePlayUpDate((int)gamePlayFrame);
               pvpSoldierCreateManager.onGamePlayUpDate((int)gamePlayFrame);
               pvpProjectileCreateManager.onGamePlayUpDate((int)gamePlayFrame);
               cameraCtrl.hideFilter();
               dinoSkillActor.hightLightReset();
           }
           else
           {
               pvpHouseCreateManger.pauesAllHouse();
               cameraCtrl.showFilter(hightLightLayer.position.z);
               dinoSkillActor.setHightLightTarget();
           }

           cameraCtrl.moveTo(camerPositionCreat(),false);
           


           // Keeps the spawn point creatPointBackDistance units behind the dino, for example dino
           // x = 10 puts it at 6.5.
           Vector3 creatPointPosition = new Vector3(dino.transform.position.x - creatPointBackDistance,
               creatPoint.transform.position.y, creatPoint.transform.position.z);
           creatPoint.transform.position = creatPointPosition;

           // In the tutorial the bar stays full and playGameTime never drops, so the timeout in
           // gameOverCheck cannot fire.
           if (!dbManager.missionCenter.isTutorialFinished())
           {
               timerBarController.setCurrentHP(1.0f);
           }
           else
           {
               // For example, after 300 frames 10 seconds are gone, leaving 110 and a bar of about
               // 0.917. Time is clamped at 0.
               playGameTime -= (1 / gameFrame);
               if (playGameTime < 0)
                   playGameTime = 0;
               timerBarController.setCurrentHP(playGameTime / maxPlayGameTime);
               if (playGameTime <= 10 && inTimeOut == false)
               {
                   inTimeOut = true;
               }

               // Reports elapsed seconds (120 minus remaining) to the timer challenge.
               upDaterScoreTarget(PVEScorerController.ChallengeType.TimerChallenge, maxPlayGameTime - playGameTime);
           }

           if (gameOverCheck())
               return false;

           // Input runs after the end check, so no action is taken on the frame the round ends.
           skillController((int)gamePlayFrame);
       }

       return true;
   }

   private bool gameOverCheck()
   {
       // No result is decided while the dino is in its skill action.
       if (dino.actionState == PVPDino.ActionState.skill)
           return false;

       //贏

       if (pvpHouseCreateManger.checkLastHouseLive() == false)
       {
           pvpSoldierCreateManager.setSoldiersVoctory();
           setDinoState(PVPDino.AttackerState.idle);
           gameResult = 1;
           return true;
       }
       //輸
       else if (dino != null && dino.state == PVPDino.AttackerState.dead )
       {
           pvpSoldierCreateManager.setSoldiersFail();
           gameResult = 2;
           return true;
       }
       // A timeout counts as a loss, but only once the tutorial is finished.
       if(dbManager.missionCenter.isTutorialFinished() && playGameTime <= 0 )
       {
           pvpSoldierCreateManager.setSoldiersFail();
           setDinoState(PVPDino.AttackerState.fail);
           gameResult = 2;
           return true;
       }
       return false;
   }

   private void skillController(int frame)
   {
       if (gameStep != PVPGameStep.GamePlay)
           return;

       // Replays feed the frame to PlayGamePlay, and recorded flags are not read.
       if (playGamePlay != null)
       {
           playGamePlay.onGamePlayUpDate(frame);
           return;
       }

       if (soldier01Use == true)
       {
           soldier01Use = false;
           // Soldiers are created only when the manager allows it. buttonAction records the button
           // and frame so the action can be replayed.
           if(pvpSoldierCreateManager.checkSoliderToCreat(1))
           {
               SendMessage("soldierAttack", 1);
               SendMessage("buttonAction", new ButtonSaveInfo((int)PVPButtonFunction.Soldier01, frame), SendMessageOptions.DontRequireReceiver);
           }
       }
       if (soldier02Use == true)
       {
           soldier02Use = false;
           if(pvpSoldierCreateManager.checkSoliderToCreat(2))
           {
               SendMessage("soldierAttack", 2);
               SendMessage("buttonAction", new ButtonSaveInfo((int)PVPButtonFunction.Soldier02, frame), SendMessageOptions.DontRequireReceiver);
           }
       }
       if (skillUse == true)
       {
           skillUse = false;
           if (dino.cheeckAngerPointToAtk())
           {
               dino.useAngerPointAtk();
               SendMessage("buttonAction", new ButtonSaveInfo((int)PVPButtonFunction.Skill, frame), SendMessageOptions.DontRequireReceiver);
           }
       }
       if (soldierRetreat == true)
       {
           soldierRetreat = false;
           // A retreat needs soldiers present and no retreat already in progress.
           if (!pvpSoldierCreateManager.inRetreatType && pvpSoldierCreateManager.getAllSoldier().Count != 0
               && gameStep == PVPGameStep.GamePlay)
           {
               pvpSoldierCreateManager.setSoldierRetreat();
               SendMessage("buttonAction",
                   new ButtonSaveInfo((int)PVPButtonFunction.Retreat, frame),
                   SendMessageOptions.DontRequireReceiver);
           }
       }
   }

   //UI次呼叫

   public void skillItemUse(GameObject go)
   {
       // A UI callback keyed by button name. Any name other than the three listed is treated as
       // retreat.
       if (gameStep != PVPGameStep.GamePlay)
           return;
       if (go.name == "Soldier_01")
       {
           // Soldier taps are dropped while a retreat is in progress.
           if (!pvpSoldierCreateManager.inRetreatType)
               soldier01Use = true;
           return;
       }
       if (go.name == "Soldier_02")
       {
           if (!pvpSoldierCreateManager.inRetreatType)
               soldier02Use = true;
           return;
       }
       if (go.name == "Skill")
       {
           skillUse = true;
           return;
       }

       soldierRetreat = true;
   }

   public void skillItemUseInt(int skill)
   {
       // Every call is logged into soldierCreateString, even outside GamePlay.
       soldierCreateString += " F:" + gamePlayFrame.ToString() + ", S:" + skill.ToString() + "||";
       if (gameStep != PVPGameStep.GamePlay)
           return;
       // Acts immediately, with no flag and no checkSoliderToCreat or anger check: 1 and 2 send
       // soldiers, 3 uses anger, and any other value retreats.
       if (skill == 1)
       {
           SendMessage("soldierAttack", 1);
           return;
       }
       if (skill == 2)
       {
           SendMessage("soldierAttack", 2);
           return;
       }
       if (skill == 3)
       {
           dino.useAngerPointAtk();
           return;
       }
       pvpSoldierCreateManager.setSoldierRetreat();
   }

   //畫面被破壞的房子
   public void houseDestroy(PvPHouseCoinInfoObject infoObject)
   {
       // Kept in arrival order. Each entry's coin and profit are summed at game end.
       destroyHouseCoins.Add(infoObject);
   }

   public void defenseBuildingDestory(int totemShareCoin)
    {
        // Accumulates, so several destroyed buildings add up.
        totemCoin += totemShareCoin;
        Debug.Log("defenseBuildingDestory : " + totemShareCoin.ToString());
    }


   IEnumerator gameOver()
   {
       // On a win the summon points are deffSummonPoint plus systemSummonPoint. On a loss they are
       // 0.
       int sP = gameResult == 1 ? dbManager.pvpSetInfoObject.deffSummonPoint
           + dbManager.pvpSetInfoObject.systemSummonPoint : 0;
       int getAllCoin = totemCoin;
       float hp = pvpDinoCreateManager.getDinoHp();
       // Without a SaveGamePlay there is no recording, so no result is sent.
       if (this.gameObject.GetComponent<SaveGamePlay>() == null)
           yield break;

       SaveGamePlay saveGamePlay = this.gameObject.GetComponent<SaveGamePlay>();
       saveGamePlay.setresultInfo(gameResultInfo);
       saveGamePlay.creatActionJsonString();

       for (int i = 0; i < destroyHouseCoins.Count; i++)
       {
           getAllCoin += destroyHouseCoins[i].coin;
           getAllCoin += destroyHouseCoins[i].profit;
       }

       // An id of -1 sends nothing and sets no combatResult.
       if (dbManager.pvpSetInfoObject.id != -1)
       {
           if (dbManager.pvpSetInfoObject.isPvP == 1 ||
               dbManager.pvpSetInfoObject.isPvP == 2)
           {
               int playerSummonGem = dbManager.tribeInfo.summonGem;
               int enemySummonGem = dbManager.enemyTribeInfo.summonGem;
               // One gem is granted only on a win when the player holds fewer than 3 and the enemy
               // has any. A type 7 entry is appended even when the amount is 0.
               int addSummonGem = playerSummonGem < 3 && enemySummonGem > 0 && gameResult == 1 ? 1 : 0;
               int getExp = gameResult == 1 ? dbManager.pvpSetInfoObject.winExp : dbManager.pvpSetInfoObject.loseExp;
               int getRank = gameResult == 1 ? dbManager.pvpSetInfoObject.winStandingsPoint : dbManager.pvpSetInfoObject.loseStandingsPoint;

               passGift.Add(new ItemInfoObject(7, addSummonGem));
               dbManager.combatResult = new PvPresultInfoObject(dbManager.pvpSetInfoObject.id, gameResult, getAllCoin, sP, getRank, getExp, dbManager.tribeInfo.dinos[0].id, hp, addSummonGem,false, passGift);
               Dictionary<string, string> replayDataDic = saveGamePlay.createRePlayData();
               StartCoroutine(DBCendPvpExt.endPvP(dbManager, dbManager.pvpSetInfoObject.id, 
                   gameResult, totemCoin, dbManager.tribeInfo.dinos[0].id, hp, destroyHouseCoins, replayDataDic));
               yield break;
           }
           else if (dbManager.pvpSetInfoObject.isPvP == 0)
           {
               // After the tutorial, a win adds firstTimeGifts and sends the score's stars. During
               // the tutorial only combatResult is set, with 4 stars, because Start already sent
               // the end call.
               if (dbManager.missionCenter.isTutorialFinished())
               {
                   if (gameResult == 1 && dbManager.pvpSetInfoObject.firstTimeGifts.Count != 0)
                   {
                       passGift.AddRange(dbManager.pvpSetInfoObject.firstTimeGifts);
                   }

                   //發送獎勵
                   dbManager.combatResult = new PvPresultInfoObject(dbManager.pvpSetInfoObject.id, gameResult, getAllCoin,
                       0, 0, 0, dbManager.tribeInfo.dinos[0].id, hp, 0, false, passGift, scorerController.checkStarNumber());

                   StartCoroutine(DBCendPveExt.endPvE(
                       dbManager,
                       dbManager.pvpSetInfoObject.id,
                       gameResult,
                       scorerController.checkStarNumber(),
                       totemCoin,
                       dbManager.tribeInfo.dinos[0].id,
                       hp,
                       destroyHouseCoins));
               }
               else
               {
                   //教學關不顯示獎勵，等到顯示Missioncentor再領取就好
                   dbManager.combatResult = new PvPresultInfoObject(
                       dbManager.pvpSetInfoObject.id, gameResult, 
                       getAllCoin,
                       0, 0, 0, dbManager.tribeInfo.dinos[0].id, 
                       hp, 0, false, passGift, 4);
               }

               yield break;
           }

           else if (dbManager.pvpSetInfoObject.isPvP == 3)
           {
               // isPvP 3 records zero rewards and full HP, then sends only the result.
               dbManager.combatResult = new PvPresultInfoObject(dbManager.pvpSetInfoObject.id, gameResult, 0, 0, 0, 0, dbManager.tribeInfo.dinos[0].id, 1f, 0, false, passGift);
               StartCoroutine(DBCendFriendPVPExt.endFriendPvP(dbManager, dbManager.pvpSetInfoObject.id, gameResult));
           }
       }
   }


   public int getRandomNumber()
   {
       // Wraps around, so with 301 entries pick 301 returns index 0 again. Both sides of a replay
       // see the same sequence from the same seed.
       int getRandomNumber = randomList[randomPick % randomList.Count];
       randomPick++;
       return getRandomNumber;
   }

   private void setTribeInfoToSaveData()
   {
       SaveGamePlay saveGamePlay = this.gameObject.GetComponent<SaveGamePlay>();
       if (saveGamePlay != null)
       {
           saveGamePlay.setTribeInfo(dbManager.tribeInfo, dbManager.enemyTribeInfo);
       }
   }

   //send next scene
   public void backToSLG(GameObject go)
   {
        if (playGamePlay != null)
        {
            playGamePlay.resetInfoAtDBTribe();
        }
       // Relies on combatResult having been set by gameOver or quiteToSLG. quickRematch is true
       // for any button whose name contains "RetryButton".
       dbManager.combatResult.quickRematch = go.name.Contains("RetryButton");
       StartCoroutine(gotoSLG());
   }

   public void quiteToSLG(GameObject go)
   {
       // Quitting costs 0.5 HP, clamped at 0, for example 0.8 becomes 0.3 and 0.3 becomes 0.
       float hp = pvpDinoCreateManager.getDinoHp() - 0.5f >= 0 ? pvpDinoCreateManager.getDinoHp() - 0.5f : 0;

       //quit change state to fail.
       StopCoroutine("gameStepCheck");

       switch (dbManager.pvpSetInfoObject.isPvP)
       { 
           case 0:
               StartCoroutine(DBCquitPVEExt.quitPVE(dbManager, dbManager.tribeInfo.dinos[0].id , hp));
               break;
           case 1:
               StartCoroutine(DBQuitPVPExt.quitPVP(dbManager,dbManager.tribeInfo.dinos[0].id , hp));
               break;
           case 2:
               StartCoroutine(DBQuitPVPExt.quitPVP(dbManager, dbManager.tribeInfo.dinos[0].id, hp));          
               break;
           case 3:
               StartCoroutine(DBCquitFriendPVPExt.quitFriendPvP(dbManager));
               break;
           default:
               break;
       }
       // Quits record a loss (2) with no rewards. isPvP 5 keeps its existing combatResult.
       if(dbManager.pvpSetInfoObject.isPvP != 5)
            dbManager.combatResult = new PvPresultInfoObject(dbManager.pvpSetInfoObject.id, 2, 0, 0, 0, 0, dbManager.tribeInfo.dinos[0].id, hp, 0, false,passGift);
       
        if (playGamePlay != null)
        {
            playGamePlay.resetInfoAtDBTribe();
        }
       

       StartCoroutine(gotoSLG());
   }


   IEnumerator gotoSLG()
   {
       // Clears the enemy tribe before the fade-out and scene load.
       dbManager.enemyTribeInfo = null;
       cameraCtrl.resetFaderToTransparent();
       yield return StartCoroutine(cameraCtrl.fadeOut());

       // Only isPvP 0 after the tutorial returns to "PVE". Everything else loads "SLG" through the
       // Loading scene.
       if (dbManager.pvpSetInfoObject.isPvP == 0 && dbManager.missionCenter.isTutorialFinished())
            LoadingScreen.loadName = "PVE";
       else
            LoadingScreen.loadName = "SLG";
       Application.LoadLevel("Loading");
   }

    public void replayPVP(GameObject go)
    {
        // Stops the battle loop before fading to the "PVPTest" scene.
        StopCoroutine("gameStepCheck");
        StartCoroutine(gotoPVPTest());
    }

    IEnumerator gotoPVPTest()
    {
        cameraCtrl.resetFaderToTransparent();
        yield return StartCoroutine(cameraCtrl.fadeOut());

        LoadingScreen.loadName = "PVPTest";
        Application.LoadLevel("Loading");
    }


    public void upDaterScoreTarget(PVEScorerController.ChallengeType type, float count)
    {
        // Does nothing without a scorer, which exists only for isPvP 0, or outside GamePlay.
        if (scorerController == null || this.gameStep != PVPGameStep.GamePlay)
        { return; }
        scorerController.updateChallenge(type, count);
    }
}
