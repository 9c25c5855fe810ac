/*
 * Runs an ask-for-water event for a visiting tribe member. begin caches components from SLGpeople,
 * stores the friend and target x, and hooks onTap into the UIEventListener. Update then loops: the
 * person walks toward the target, stops to greet, then walks again. A tap, the timeout, or walking
 * off screen changes the stage. The first tap repeats the greeting and switches off the timeout.
 * The second tap starts thanksPlayer, which plays the drink sequence, completes the event and
 * sends the person away. Once off screen, ending adds an AIfadeout AI. startEvent places the
 * person using nearestOffscreenPosition and installs this AI.
 */
using UnityEngine;
using System.Collections;

public class AIaskForWater : AIbase {
    /// <summary>
    /// Both getGossipGroupName and Update switch on this. The stage starts at eventHint, the enum's
    /// zero value.
    /// </summary>
    enum AskForWaterStages
    {
        eventHint = 0,
        walk,
        thanksPlayer,
        leaveTribe,
        cancelEvent
    }

    //element
    People people;
    SLGtalker slgTalker;
    SLGdrager slgDrager;
    SLGwalker slgWalker;
    SkeletonAnimation sAnim;

    FriendInfoObject friend;
    float targetPosX;
    /// <summary>
    /// Absolute Time.time after which Update cancels the event; the check only runs while duration
    /// is above zero.
    /// </summary>
    float endTime;
    AskForWaterStages stage;
    /// <summary>
    /// Counts down during eventHint. It starts at zero, so the first Update goes straight to walk;
    /// showHint later sets it to 2.6 seconds.
    /// </summary>
    float movementTimer;
    /// <summary>
    /// Counts taps made during eventHint or walk; the second tap starts the thanks sequence.
    /// </summary>
    int tapCounter;

    /// <param name="param">FriendInfoObject, Target position x</param>
    public override void begin(float duration, params object[] param)
    {
        base.begin(duration, param);
        people = slgPeople.people;
        slgTalker = slgPeople.slgTalker;
        slgDrager = slgPeople.slgDrager;
        slgWalker = slgPeople.slgWalker;
        sAnim = people.sAnim;

        // param[0] must be a FriendInfoObject and param[1] a boxed float, as startEvent passes. An
        // int in param[1] would make the unboxing cast throw.
        friend = param[0] as FriendInfoObject;
        targetPosX = (float)param[1];
        aiCtrl.gossipParams = new string[]{friend.name};
        endTime = Time.time + duration;

        UIEventListener eventListener = GetComponent<UIEventListener>();
        // Inserted at index 0, so onTap sits ahead of any tap delegates already in the list.
        eventListener.OnTapDelegateList.Insert(0, onTap);
        
        slgDrager.dragLock = true;

        // These mood changes come after base.begin has already called updateMoods through
        // applyMood.
        aiCtrl.disgustLevel -= 4f;
        aiCtrl.tensionLevel -= 3f;

        tapCounter = 0;
    }

	public override string getGossipGroupName()
	{
		switch(stage)
		{
		case AskForWaterStages.eventHint:
		case AskForWaterStages.walk:
            return "AIaskForWater(Hint)";
		case AskForWaterStages.thanksPlayer:
            return "AIthanks";
		case AskForWaterStages.leaveTribe:
            return "AIaskForWater(Leave)";
		case AskForWaterStages.cancelEvent:
            return "AIaskForWater(Canceled)";
		}
		return string.Empty;
	}

	void Update()
    {
        if (aiCtrl == null)//在物件被銷毀後若還沒刪除script，會出現此現象
        {
            return;
        }

        //event timeout, cancel event
        if (duration > 0f && Time.time > endTime)
        {
            stage = AskForWaterStages.cancelEvent;
            // Setting duration to -1 makes this block run only once. A tap also sets it, so once
            // the person has been tapped the event never times out.
            duration = -1f;
            slgTribalManager.giveUpEvent();
            slgPeople.startGossiping(gameObject);
            slgWalker.setTarget(-100f, 4);
        }

        // eventHint and walk form a loop: walk to a spot near targetPosX, stop and greet for 2.6
        // seconds via showHint, then walk again. The EventIssuer line is said again whenever no
        // bubble is showing.
        switch (stage)
        {
            case AskForWaterStages.eventHint:
                if (slgTalker.currentDialogBubble == null)
                {
                	slgTalker.say("EventIssuer");
                }
                movementTimer -= Time.deltaTime;
                if (movementTimer < 0f)
                {
                    stage = AskForWaterStages.walk;
                    slgWalker.setTarget(AIcontroller.potentialWalk(people.transform.position.x, targetPosX, 1.8f, 3.5f), 4);
                }
                break;

            case AskForWaterStages.walk:
                if (slgTalker.currentDialogBubble == null)
                {
                    slgTalker.say("EventIssuer");
                }
                if (slgWalker.isReachTarget)
                {
                    stage = AskForWaterStages.eventHint;
                    showHint();
                }
                break;

            case AskForWaterStages.thanksPlayer:
                break;

            // Both departing stages end the AI only once the person is outside the screen plus a
            // margin of 3.
            case AskForWaterStages.leaveTribe:
            case AskForWaterStages.cancelEvent:
                if (!CameraControl.isInScreen(people.transform.position, 3f))
                {
                    ending();
                }
                break;
        }
    }

    /// <summary>
    /// Stops walking, restarts gossip, plays hello once and then loops idle, and sets the
    /// 2.6-second pause before the next walk.
    /// </summary>
    void showHint()
    {
        slgWalker.stop();
        slgPeople.startGossiping(gameObject);
        sAnim.state.SetAnimation(0, "action_hello", false);
        sAnim.state.AddAnimation(0, "idle_village", true, 0);
        movementTimer = 2.6f;
    }

    /// <summary>
    /// A Cup is spawned and follows the arm_right bone while the drink plays. After 2 s the water
    /// sound plays. After 0.95 s more, disgust drops by 6 and the cup is destroyed. Happy
    /// animations then run for 3.35 s before the event completes and the person walks away, about
    /// 6.3 s in total.
    /// </summary>
    IEnumerator thanksPlayer()
    {
        slgWalker.stop();

        Transform cup = Instantiate(Resources.Load<Transform>("Tribe/Cup")) as Transform;
        cup.parent = transform;
        cup.localPosition = Vector3.zero;
        BoneFollower boneFlower = cup.GetComponent<BoneFollower>();
        boneFlower.skeletonRenderer = sAnim;
        boneFlower.boneName = "arm_right";

        sAnim.state.SetAnimation(0, "action_drink", false);
        yield return new WaitForSeconds(2f);
        SFXspeaker.play(gameObject, "random_water");

        sAnim.state.AddAnimation(0, "idle_village", true, 0);
        yield return new WaitForSeconds(0.95f);
        aiCtrl.disgustLevel -= 6f;
        slgPeople.startGossiping(gameObject);
        Destroy(cup.gameObject);

        sAnim.state.SetAnimation(0, "action_happy_01", false);
        sAnim.state.AddAnimation(0, "action_happy_05", false, -0.05f);
        sAnim.state.AddAnimation(0, "action_happy_05", false, 0f);
        sAnim.state.AddAnimation(0, "action_happy_05", false, 0f);
        sAnim.state.AddAnimation(0, "idle_village", true, 0);
        yield return new WaitForSeconds(3.35f);

        slgTribalManager.completeEvent(friend.memberId);
        stage = AskForWaterStages.leaveTribe;
        slgWalker.setTarget(-100f, -1);
    }

    /// <summary>
    /// After the second tap the stage is thanksPlayer, and after a timeout it is cancelEvent, so
    /// later taps are ignored.
    /// </summary>
    public void onTap(GameObject go)
    {
        if (stage == AskForWaterStages.eventHint ||
            stage == AskForWaterStages.walk)
        {
            duration = -1f;
            tapCounter++;
            if (tapCounter == 2)        //第二次點擊
            {
                stage = AskForWaterStages.thanksPlayer;
                StartCoroutine(thanksPlayer());
            }
            else        //第一次點擊
            {
                stage = AskForWaterStages.eventHint;
                showHint();
            }
        }
    }

    public override void ending()
    {
        // AIfadeout is added before base.ending calls nextAI and destroys this component.
        aiCtrl.addAI("AIfadeout", -1f);
        base.ending();
    }

    /// <param name="target">AskForWater target</param>
    public static void startEvent(SLGtribalManager slgTribalManager, SLGpeople target, FriendInfoObject friend)
    {
        target.people.attachBackpack(-1);
        Vector3 pos = target.people.transform.position;
        // The spawn x is random between the tribe's left boundary and an upper limit. The limit is
        // 2 units left of the camera when the camera is left of zero, otherwise zero. For xMin -20
        // and camera x -5 the range is -20 to -7.
        if (Camera.main.transform.position.x < 0)
        {
            pos.x = Random.Range(slgTribalManager.GetComponent<TribalManager>().tribalBoundary.xMin, Camera.main.transform.position.x - 2);
        }
        else
        {
            pos.x = Random.Range(slgTribalManager.GetComponent<TribalManager>().tribalBoundary.xMin, 0);
        }
        pos = CameraControl.nearestOffscreenPosition(pos, 7);

        target.people.transform.position = pos;
        // Runs the event for 30 seconds. The arguments after the duration become begin's param,
        // with 1f as the target x.
        target.aiCtrl.setAI("AIaskForWater", 30, friend, 1f);
    }
}
