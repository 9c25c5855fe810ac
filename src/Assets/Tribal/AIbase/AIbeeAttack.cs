/*
 * Runs a bee-attack event on a visiting tribe member. startEvent places the person left of the
 * tribe, spawns a Bee and installs this AI. The update coroutine steps through the waiting, panic,
 * thanks and leaving stages, driven by the public beeArrive, acceptMission and beeLeave triggers.
 * Update plays each stage's movement, handles the timeout, and ends the AI once the person is off
 * screen. Both share the stage field, and onTap can move it to panic early. ending kills the bee,
 * reports a give-up unless thanks was reached, and adds a fade-out.
 */
using UnityEngine;
using System.Collections;

public class AIbeeAttack : AIbase {
    enum BeeAttackStages
    {
        waitForBee = 0,
        panic,
        thanksPlayer,
        leaveTribe
    }

    /// <summary>
    /// Base seconds between panic actions; neuroticism lengthens it.
    /// </summary>
    const float panicTime = 3f;

    SLGtalker slgTalker;
    SLGdrager slgDrager;
    SLGwalker slgWalker;
    SkeletonAnimation sAnim;

    Transform bee;
    FriendInfoObject friend;
    float targetPosX;
    float endTime;
    BeeAttackStages stage;
    /// <summary>
    /// Counts down in Update. It starts at zero and is zeroed again when the panic stage begins, so
    /// each stage's first action runs at once.
    /// </summary>
    float panicTimer;
    bool backToVillage;
    /// <summary>
    /// Cleared only after completeEvent, so ending reports a give-up for any exit before that
    /// point.
    /// </summary>
    bool giveUp = true;
    /// <summary>
    /// Next panicMovement action: 1 waves arms, 2 runs, 3 stops and calls.
    /// </summary>
    int panicType = 1;

    public CoroutineUtility.Trigger beeArrive = new CoroutineUtility.Trigger();
    public CoroutineUtility.Trigger acceptMission = new CoroutineUtility.Trigger();
    public CoroutineUtility.Trigger beeLeave = new CoroutineUtility.Trigger();

    /// <param name="param">Transform beeGO, FriendInfoObject, Target position x</param>
    public override void begin(float duration, params object[] param)
    {
        base.begin(duration, param);
        slgTalker = slgPeople.slgTalker;
        slgDrager = slgPeople.slgDrager;
        slgWalker = slgPeople.slgWalker;
        sAnim = slgPeople.people.sAnim;

        // Expects the bee Transform, a FriendInfoObject and a boxed float target x, as startEvent
        // passes.
        bee = param[0] as Transform;
        friend = param[1] as FriendInfoObject;
        targetPosX = (float)param[2];
        aiCtrl.gossipParams = new string[]{friend.name};
        endTime = Time.time + duration;

        UIEventListener eventListener = GetComponent<UIEventListener>();
        eventListener.OnTapDelegateList.Insert(0, onTap);

        // Started by name so that Update's timeout and ending can stop it with StopCoroutine.
        StartCoroutine("update");

    }

    protected override void applyMood()
    {
        // Called from base.begin, so only aiCtrl is set at this point. With neuroticism 10,
        // tension rises by 2 + 1 = 3.
        aiCtrl.disgustLevel += 7f;
        aiCtrl.tensionLevel += 2f + 1f * aiCtrl.neuroticism * 0.1f;
        aiCtrl.updateMoods();
    }

    public override string getGossipGroupName()
    {
        switch (stage)
        {
            case BeeAttackStages.waitForBee:
                return "AIbeeAttack(Yell)";

            case BeeAttackStages.panic:
                return "AIbeeAttack(Hint)";

            case BeeAttackStages.leaveTribe:
                return "AIbeeAttack(Leave)";

            case BeeAttackStages.thanksPlayer:
                // The thanks stage gossips twice: first with AIthanks, then, once backToVillage is
                // set, with the bee-specific thanks group.
                if (backToVillage)
                {
                    return "AIbeeAttack(Thank)";
                }
                else
                {
                    return "AIthanks";
                }
        }
        return string.Empty;
    }

    IEnumerator update()
    {
        // The triggers are reset so that states left from an earlier use don't skip stages.
        beeArrive.reset();
        acceptMission.reset();
        beeLeave.reset();
        slgDrager.dragLock = true;
        slgWalker.setTarget(targetPosX, 3);


        //第一階段:等待蜜蜂出現
        stage = BeeAttackStages.waitForBee;
        // Either trigger ends this wait. Meanwhile a tap can switch stage to panic for Update, but
        // this loop keeps waiting for a trigger.
        while (true)
        {
            if (slgTalker.currentDialogBubble == null)
            {
            	slgTalker.say("EventIssuer");
            }
            if (beeArrive.isOn())
            {
                break;
            }
            if (acceptMission.isOn())
            {
                break;
            }
            yield return null;
        }

        //第二階段:恐慌時刻，奔跑、說話
        stage = BeeAttackStages.panic;
        panicTimer = 0f;
        // While acceptMission is on, the timeout is switched off each frame. The loop breaks only
        // on a frame where beeLeave is on and acceptMission is not.
        while (true)
        {
            if (slgTalker.currentDialogBubble == null)
            {
                slgTalker.say("EventIssuer");
            }
            if (acceptMission.isOn())
            {
                duration = -1;
            }
            else if (beeLeave.isOn())
            {
                break;
            }
            yield return null;
        }

        //第三階段:道謝，留在村落
        slgTalker.clear();
        yield return new WaitForSeconds(1f);
        stage = BeeAttackStages.thanksPlayer;
        slgWalker.stop();

        sAnim.state.SetAnimation(0, "action_happy_01", false);
        sAnim.state.AddAnimation(0, "action_happy_05", false, -0.05f);
        sAnim.state.AddAnimation(0, "action_happy_05", false, 0f);
        sAnim.state.AddAnimation(0, "action_happy_05", false, 0f);
        sAnim.state.AddAnimation(0, "idle_village", true, 0);
        yield return new WaitForSeconds(0.85f);

        slgPeople.startGossiping(gameObject);
        slgTribalManager.completeEvent(friend.memberId);
        // From here on, ending no longer calls giveUpEvent.
        giveUp = false;
        yield return new WaitForSeconds(2.5f);

        backToVillage = true;
        slgPeople.startGossiping(gameObject);
        yield return new WaitForSeconds(5);

        //第四階段: 離開村落
        stage = BeeAttackStages.leaveTribe;
        // After about 9.35 s of thanks (1 + 0.85 + 2.5 + 5), the person walks off toward x -500.
        slgWalker.setTarget(-500, -1);
    }

    void Update()
    {
        // The timeout applies only until a tap or accepted mission sets duration to -1. It stops
        // the coroutine, reports the give-up, sends the person away and kills the bee; setting
        // duration to -1 keeps it from running again.
        if (duration > 0f && Time.time > endTime)
        {
            StopCoroutine("update");
            stage = BeeAttackStages.leaveTribe;
            slgTalker.clear();
            slgTribalManager.giveUpEvent();
            slgWalker.setTarget(-500, -1);
            bee.GetComponent<Bee>().die();
            duration = -1f;
        }

        switch (stage)
        {
            case BeeAttackStages.waitForBee:
                //回到主線恐慌，閒晃
                panicTimer -= Time.deltaTime;
                if (panicTimer < 0)
                {
                    runningMovement();
                }
                break;

            case BeeAttackStages.panic:
                panicTimer -= Time.deltaTime;
                if (panicTimer < 0)
                {
                    panicMovement();
                }
                break;

            case BeeAttackStages.leaveTribe:
                if (!CameraControl.isInScreen(slgPeople.people.transform.position, 3f))
                {
                    ending();
                }
                break;
        }
    }

    /// <summary>
    /// Gossips and sets the next wait; with neuroticism 10 that is 3 + 1.5 = 4.5 s.
    /// </summary>
    void runningMovement()
    {
        slgPeople.startGossiping(gameObject);
        panicTimer = panicTime + 1f * aiCtrl.neuroticism * 0.15f;
    }

    void panicMovement()
    {
        // Random.Range with ints excludes its upper bound. After waving, the next action is 2 or
        // 3; after running, 1 or 3 with equal odds; after calling, 1 or 2.
        switch (panicType)
        {
            case 1:     //揮舞手臂
                slgWalker.stop();
                sAnim.state.SetAnimation(0, "action_hitten", true);
                panicTimer = panicTime + 1f * aiCtrl.neuroticism * 0.15f;
                panicType = Random.Range(2, 4);
                break;

            case 2:     //跑
                // Runs to the current x plus the offset potentialWalk returns for targetPosX.
                slgWalker.setTarget(transform.position.x + AIcontroller.potentialWalk(transform.position.x, targetPosX, 1.8f, 6f), 3);
                panicTimer = 2.5f + 1f * aiCtrl.neuroticism * 0.15f;
                panicType = (Random.Range(0, 2) == 1 ? 1 : 3);
                break;

            case 3:     //停下來叫
                slgWalker.stop();
                sAnim.state.SetAnimation(0, "action_hello", true);
                panicTimer = 1.8f;
                panicType = Random.Range(1, 3);
                break;
        }
    }

    public override void ending()
    {
        if (bee != null)
        {
            bee.GetComponent<Bee>().die();
        }
        if (giveUp)
        {
            slgTribalManager.giveUpEvent();
        }

        // Removing onTap stops later taps from reaching this component once it is gone.
        GetComponent<UIEventListener>().OnTapDelegateList -= onTap;
        StopCoroutine("update");
        aiCtrl.addAI("AIfadeout", -1f);
        base.ending();
    }

    public void onTap(GameObject go)
    {
        // Only a tap during the wait counts: it starts panic movement and cancels the timeout.
        if (stage == BeeAttackStages.waitForBee)
        {
            stage = BeeAttackStages.panic;
            duration = -1;
        }
    }

    /// <param name="target">GiveFood or Attack target</param>
    public static void startEvent(SLGtribalManager slgTribalManager, SLGpeople target, FriendInfoObject friend)
    {
        target.people.attachBackpack(-1);
        Vector3 pos = target.people.transform.position;
        // Places the person half a screen width left of the tribe's left edge. For xMin -30 and
        // width 20 that is x -40, and the bee spawns 4 to 8 units further left.
        pos.x = slgTribalManager.GetComponent<TribalManager>().tribalBoundary.xMin - CameraControl.screenBoundary.width / 2;
        target.people.transform.position = pos;

        Transform bee = Instantiate(Resources.Load<Transform>("Tribe/Bee"), pos + Vector3.left * Random.Range(4f, 8f), Quaternion.identity) as Transform;
        bee.GetComponent<Bee>().initialize(target);

        // Runs a 45-second event; the arguments follow begin's order of bee, friend and target x
        // 1f.
        target.aiCtrl.setAI("AIbeeAttack", 45, bee, friend, 1f);
    }
}
