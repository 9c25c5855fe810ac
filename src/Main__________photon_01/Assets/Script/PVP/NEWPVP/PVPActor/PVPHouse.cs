/*
 * Defensive building actor in PvP, stepped by onGamePlayUpDate(frame) from the game loop rather
 * than by Update. In the attack state it fires at a soldier or the dino on a timer, chosen from a
 * shared random list, and rotates through special attacks. In the dead state it triggers collapse,
 * coin, gem and flag effects as its HouseFlow child sinks. When the "collapse" animation ends it
 * runs the destroy delegates and removes itself. Start must run before game ticks (it creates
 * _damageController), and init builds HouseFlow, which dead() needs.
 */
using UnityEngine;
using System.Collections.Generic;


public class PVPHouse : PVPActor, IHitTarget
{


    /// <summary>
    /// In onGamePlayUpDate only attack and dead do work; idle and pause only advance the animation.
    /// </summary>
    public enum DefenserState
    {
        attack,
        idle,
        dead,
        pause
    }

    public UnityEngine.Transform attackTarget = null;
    public PVPHouse.DefenserState state = PVPHouse.DefenserState.idle;
    public VoidDelegate HouseTargetChangeDelegate = null;
    public PvPHouseCoinInfoObject houseCoinInfoObject = null;
    public int shareTotemCoin = 0;
    CameraControl cameraControl = null;
    private SkeletonFixedAnimation sAnim = null;


    /// <summary>
    /// Seconds between normal attacks, converted to ticks with gameFrame; 0 disables them.
    /// </summary>
    public float atkSpeed = 1.0f;
    public float atk = 0;
    int atkTimer = 0;
    /// <summary>
    /// Start sets this to 30, so the first special comes earlier than a full period.
    /// </summary>
    int specialAtkTimer = 0;
    /// <summary>
    /// Rotating index into specialAtksList.
    /// </summary>
    int skillOrder = 0;
    public float specialAtkSpeed = 3.0f;
    public PVPSoldierCreateManager pvpSoldierCreateManager = null;
    public PVPDinoCreateManager pvpDinoCreateManager = null;
    public PVPHouseCreateManger pvpHouseCreateManger = null;
    public Transform houseFlow = null;
    public int houseID = 0;
    public bool openSpecialAttack = false;
    public List<SpecialAttackType> specialAtksList = new List<SpecialAttackType>();
    public House houseInfo = null;
    public PVPHouseAbilityWarning pvpHouseAbilityWarning = null;
    public CreatCharmPointController creatCharmPointController = null;

    Transform flagTransform = null;

    /// <summary>
    /// Holds a list reference; setRandomList keeps the caller's list rather than copying it.
    /// Indexing it by frame and houseID makes target choice depend on the list, the frame and the
    /// id, not on Unity's Random.
    /// </summary>
    List<int> randomList = new List<int>();

    int framNumber = 0;

    private DamageController _damageController = null;


    /// <summary>
    /// One-shot flags so each collapse effect fires once.
    /// </summary>
    bool collapseEffect = true;
    bool coinEffect = true;
    bool summenGenEffect = true;

    public int robberCoin = 0;
    /// <summary>
    /// Appended on every target pick and never trimmed.
    /// </summary>
    string attackTargetRecord = "";



    //  初始化
    void Start()
    {

        atkTimer = 0;
        specialAtkTimer = 30;

        _damageController = this.gameObject.AddComponent<DamageController>();


        sAnim = transform.GetComponentInChildren<SkeletonFixedAnimation>();

        if (sAnim != null) {

            sAnim.state.Event += new Spine.AnimationState.EventDelegate(onSpineEvent);
            sAnim.state.End += new Spine.AnimationState.StartEndDelegate(onSpineEndEvent);
            sAnim.state.Start += new Spine.AnimationState.StartEndDelegate(onSpineStartEvent);


        }

        // Needed later by houseShake.
        cameraControl = GameObject.Find("CameraPivot").GetComponent<CameraControl>();
    }


    //  目標產生
    public void init(Transform effectMaker, Transform houseFlow) {


        Transform bloodEffect = Instantiate(effectMaker, new Vector3(0, 0, 0), Quaternion.identity) as Transform;

        bloodEffect.parent = transform;

        bloodEffect.localPosition = new Vector3(1, 0, -0.05f);


        // HouseFlow tracks the "building" bone, including z, and serves as the height gauge in
        // dead().
        Transform hFlow = Instantiate(houseFlow, this.transform.position, Quaternion.identity) as Transform;
        hFlow.name = "HouseFlow";
        hFlow.parent = this.transform;

        BoneFollower _BoneFollower = hFlow.GetComponent<BoneFollower>();
        _BoneFollower.skeletonRenderer = transform.GetComponentInChildren<SkeletonAnimation>();
        _BoneFollower.boneName = "building";
        _BoneFollower.followBoneRotation = false;
        _BoneFollower.followZPosition = true;

        this.houseFlow = hFlow;


        flagTransform = transform.FindChild("Flag");

        if (flagTransform != null) {
            flagTransform.gameObject.AddComponent<FlagCollapseEffect>().setFlowTarget(this.houseFlow);
        }
    }


    //  這幀更新
    void Update()
    {
    }

    void OnDestroy()
    {

    }

    // 外面號碼牌指定
    public void setAttackTarget(Transform _target)
    {
    }

    public void setRandomList(List<int> list)
    {

        randomList = list;
    }




    //  GamePlayManager遊戲更新時的幀
    public void onGamePlayUpDate(int frame) {

		// Stored for getAttackerTarget's index into randomList.
		this.framNumber = frame;


		
		if (sAnim != null)
			sAnim.Update (1/PVPGameManager.gameFrame);

		switch (state) {


			case PVPHouse.DefenserState.attack:

                attack();

                if (openSpecialAttack) {
                    specialAttack();
                }

                _damageController.sendAnimationType(AttackerAnimationState.attack);

				break;


			case PVPHouse.DefenserState.dead:

                dead();

                _damageController.sendAnimationType(AttackerAnimationState.dead);
				break;
		}


    }

    public void onSpineEvent(Spine.AnimationState state, int trackIndex, Spine.Event e)
    {

        // Type-3 houses attack on the animation's "attack" event instead of the timer, sending the
        // attack with a null target.
        if (houseInfo.type == 3 && e.ToString().Contains("attack") && this.state != PVPHouse.DefenserState.dead)
        {
            
            _damageController.setAttackerFloatTextType(CreatHitFloatTextController.FloatTextType.HOUSE_HIT_NORMAL);
            _damageController.setDamageForce(atk);
            _damageController.sendAttack (null);
			BroadcastMessage("setPVPActor", this, SendMessageOptions.DontRequireReceiver);

        }
    }

    public void onSpineEndEvent(Spine.AnimationState state, int trackIndex)
    {

        // When the track name reads "collapse" at its end, the destroy delegates run before the
        // object is destroyed.
        if (state.ToString() == "collapse")
        {
            onActorDestroy();
            GameObject.Destroy(this.gameObject);
        }

    }


    public void onSpineStartEvent(Spine.AnimationState state, int trackIndex)
    {

        if (state.ToString() == "collapse")
        {

        }

    }


    /// <summary>
    /// Only the first call acts, so children are hidden and the dead delegates fire once.
    /// </summary>
    public void onHPClearn() {

        if (state != PVPHouse.DefenserState.dead)
        {

            state = PVPHouse.DefenserState.dead;
            BroadcastMessage("hide");
            onActorDead();
        }
    }


    void attack() {

        if (pvpSoldierCreateManager == null){

            return;
        }

        if (houseInfo.type == 3){
            return;
        }


        atkTimer ++;


        // Example: with gameFrame 30 and atkSpeed 1.0, an attack happens every 30 ticks.
        if (atkTimer >= (int)(atkSpeed*PVPGameManager.gameFrame) && atkSpeed != 0) {

            atkTimer = 0;

            attackTarget = getAttackerTarget();

            // The timer is already reset, so a missing target waits a full period.
            if (attackTarget == null){

                return;
            }
            
            
            _damageController.setAttackerFloatTextType(CreatHitFloatTextController.FloatTextType.HOUSE_HIT_NORMAL);
            _damageController.setDamageForce(atk);
            _damageController.sendAttack(attackTarget);

        }

    }

    void dead() {

        _damageController.removeAllDamage();

        // Thresholds on HouseFlow's y: below -0.1 the collapse effect plays, below -0.8 coins and
        // gems follow.
        if (houseFlow.position.y < -0.1f && collapseEffect)
        {
            Debug.Log("house_collapse!");
            BroadcastMessage("effectMakeWithName", "house_collapse_01", SendMessageOptions.DontRequireReceiver);
            collapseEffect = false;
            
        }

        if (houseFlow.position.y < -0.8f && houseCoinInfoObject != null && coinEffect)
        {
            gameObject.BroadcastMessage("targetEruptCoin", houseCoinInfoObject.coin, SendMessageOptions.DontRequireReceiver);
            
            coinEffect = false;
        }

        // The first coin branch clears coinEffect, so house coins win and at most one eruption
        // happens.
        if (houseFlow.position.y < -0.8f && shareTotemCoin != 0 && coinEffect)
        {
            gameObject.BroadcastMessage("targetEruptCoin", shareTotemCoin, SendMessageOptions.DontRequireReceiver);
            
            coinEffect = false;
        }

        if (houseFlow.position.y < -0.8f && summenGenEffect)
        {

            if(houseInfo.type == 8)
            {
                gameObject.BroadcastMessage("creatsummonGem", SendMessageOptions.DontRequireReceiver);
                gameObject.BroadcastMessage("eruptTreasure", SendMessageOptions.DontRequireReceiver);
            }
            // Cleared for every type, so the gem check happens only once.
            summenGenEffect = false;
        }

        // Flag topples (2) once HouseFlow's world y drops below the flag's local y, otherwise
        // wobbles (1). Type 8 without a Flag child uses y 0 and broadcasts to children.
        if (flagTransform != null) {
            
            if (houseFlow.position.y < flagTransform.localPosition.y)
            {
                flagTransform.gameObject.SendMessage("flagCollapseEffectType", 2, SendMessageOptions.DontRequireReceiver);
            }
            else
            {
                flagTransform.gameObject.SendMessage("flagCollapseEffectType", 1, SendMessageOptions.DontRequireReceiver);
            }
        }else if(houseInfo.type == 8){

            if (houseFlow.position.y < 0)
            {
                BroadcastMessage("flagCollapseEffectType", 2, SendMessageOptions.DontRequireReceiver);
            }
            else
            {
                BroadcastMessage("flagCollapseEffectType", 1, SendMessageOptions.DontRequireReceiver);
            }
        }

        


    }

    public void paues() {

        sAnim.timeScale = 0.0f;
    }



    void specialAttack() {

        // Without specials, or while under ConcussiveShot, the timer does not advance.
        if (specialAtksList.Count == 0 || _damageController.checkDamageType() == DamageType.ConcussiveShot) {
            return;
        }


        specialAtkTimer ++;

        // specialAtkSpeed/(1/gameFrame) is specialAtkSpeed×gameFrame ticks, and the warning shows
        // gameFrame×2 ticks (two seconds) earlier. With 3.0 and 30: the warning shows from tick 30
        // and fires at 90, with the icon of the next skill.
        if (specialAtkTimer >= (int)(specialAtkSpeed/(1/PVPGameManager.gameFrame)) - PVPGameManager.gameFrame*2 && specialAtkSpeed != 0 && pvpHouseAbilityWarning != null && !pvpHouseAbilityWarning.inEffect)
        {
            pvpHouseAbilityWarning.setAbilityIcon((int)(specialAtksList[skillOrder % specialAtksList.Count]));
            pvpHouseAbilityWarning.abilityIconShow();
        }

        if (specialAtkTimer >= (int)(specialAtkSpeed/(1/PVPGameManager.gameFrame)) && specialAtkSpeed != 0) {
            

            // Incremented first, so nextSkill equals the old order modulo the count, matching the
            // icon shown.
            skillOrder ++;
            int nextSkill = (skillOrder - 1) % specialAtksList.Count;


            SpecialAttackType spt = specialAtksList[nextSkill];

            BroadcastMessage("specilAttack", spt);
           

            specialAtkTimer = 0;
        }

    }


    Transform getAttackerTarget() {

        List<Soldier> allSoldier = pvpSoldierCreateManager.getAllSoldier();


        int soldierCount = allSoldier.Count;
        Transform t = null;

        // With no soldiers the dino is always the target.
        if (allSoldier.Count == 0) {

            t = pvpDinoCreateManager.pvpDino.transform;
        }
        else {

            // ran is 1–100 for non-negative entries. The dino chance is 50 minus (soldiers−1),
            // floored at 35: 6 soldiers give 45%, 16 or more give 35%.
            int ran = randomList[(framNumber + houseID *4) % randomList.Count] % 100 + 1;
            

            int cofe = 50 - (soldierCount - 1);

            if (cofe <= 35)
                cofe = 35;

            if (ran <= cofe)
                t = pvpDinoCreateManager.pvpDino.transform;
            else
                t = pvpSoldierCreateManager.getOneSoldier().transform;


        }

        string record = "= House : " + houseID.ToString() + " Attack Target : " + t.name + " Frame : " + framNumber.ToString() + " =";

        attackTargetRecord += record;

        return t;

    }
    
    /// <summary>
    /// Only hits above 100 play the shake animation, and never when dead or on type 3.
    /// </summary>
    public void onHit(int _damge,CreatHitFloatTextController.FloatTextType type) {

        if(_damge > 100 && state != PVPHouse.DefenserState.dead && houseInfo.type != 3) {

            sAnim.state.SetAnimation(0, "shake", false);
        }

    }

    public void robberyHouseMoney(float coin) {

        if (houseCoinInfoObject == null){

            return;
        }

        // Example: profit 200, coin 100, rate 0.05 gives 15. At least 1 is taken per call, and the
        // running total is capped at profit.
        int steakMoney = (int)((houseCoinInfoObject.profit + houseCoinInfoObject.coin) * coin);
        steakMoney = steakMoney < 1 ? 1 : steakMoney;
        robberCoin += steakMoney;

        if(robberCoin > houseCoinInfoObject.profit) {

            robberCoin = houseCoinInfoObject.profit;
        }

    }

    public void houseShake(int shakeLevel) {
        // Example: level 3 gives a shake of 0.3 duration with final argument 0.8. Type-8 houses
        // never shake the camera.
        float shakeForce = Mathf.Pow(2, (float)shakeLevel);

        if (houseInfo.type != 8)
        {
            cameraControl.gameObject.AddComponent<ShakeEffect>().begin(0.1f * shakeLevel, null, 0.01f, 0.01f, 0.0f, 0.1f * shakeForce);

        }
    }

}
