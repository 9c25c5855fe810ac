/*
 * Drives the person who raises a wolf-attack event. startEvent places them off screen, spawns a
 * Wolf to their left and starts this behaviour for 45 seconds. While the stage is eventHint,
 * Update cancels the event on timeout and runs from a close wolf. Otherwise it keeps the
 * EventIssuer bubble up while pausing and wandering around targetPosX. wolfArrested switches to a
 * thanks sequence; in leaveTribe or cancelEvent, Update ends the behaviour once off screen. The
 * stage also picks the gossip group.
 */
using System.Collections;
using UnityEngine;

public class AIwolfAttack : AIbase
{
	private enum HogAttackStages
	{
		eventHint,
		thanksPlayer,
		aborted,
		leaveTribe,
		cancelEvent
	}

	private People people;

	private SLGtalker slgTalker;

	private SLGdrager slgDrager;

	private SLGwalker slgWalker;

	private SkeletonAnimation sAnim;

	private Wolf wolf;

	private FriendInfoObject friend;

	private float targetPosX;

	private float endTime;

	private float movementTimer;

	private HogAttackStages stage;

	private int currentMovement;

	public override void begin(float duration, params object[] param)
	{
		base.begin(duration, param);
		people = slgPeople.people;
		slgWalker = slgPeople.slgWalker;
		slgDrager = slgPeople.slgDrager;
		slgTalker = slgPeople.slgTalker;
		sAnim = slgPeople.people.sAnim;
		wolf = param[0] as Wolf;
		friend = param[1] as FriendInfoObject;
		targetPosX = (float)param[2];
		aiCtrl.gossipParams = new string[1] { friend.name };
		// Fixed at begin; a tap or an arrest sets duration to -1, which turns the timeout off.
		endTime = Time.time + duration;
		UIEventListener component = GetComponent<UIEventListener>();
		// Inserting at index 0 puts onTap ahead of handlers already listed.
		component.OnTapDelegateList.Insert(0, onTap);
		slgDrager.dragLock = true;
	}

	public override string getGossipGroupName()
	{
		switch (stage)
		{
		case HogAttackStages.eventHint:
			return "AIwolfAttack(Hint)";
		case HogAttackStages.thanksPlayer:
			return "AIthanks";
		case HogAttackStages.aborted:
			return "AIwolfAttack(Abort)";
		case HogAttackStages.cancelEvent:
			return "AIwolfAttack(Canceled)";
		case HogAttackStages.leaveTribe:
			return "AIwolfAttack(Leave)";
		default:
			return string.Empty;
		}
	}

	private void Update()
	{
		if (aiCtrl == null)
		{
			return;
		}
		if (stage == HogAttackStages.leaveTribe || stage == HogAttackStages.cancelEvent)
		{
			if (!CameraControl.isInScreen(base.transform.position, 5f))
			{
				ending();
			}
		}
		else
		{
			if (stage != HogAttackStages.eventHint)
			{
				return;
			}
			if (duration > 0f && Time.time > endTime)
			{
				stage = HogAttackStages.aborted;
				// Walks to the side away from the wolf. stage reads aborted while startGossiping
				// runs and cancelEvent afterwards.
				if (wolf.transform.position.x > people.transform.position.x)
				{
					slgWalker.setTarget(-100f, -1);
				}
				else
				{
					slgWalker.setTarget(100f, -1);
				}
				base.slgTribalManager.giveUpEvent();
				slgPeople.startGossiping(base.gameObject);
				stage = HogAttackStages.cancelEvent;
				wolf.cancelEvent();
				return;
			}
			// Positive num means the wolf is to the right; the target is 10 units the other way
			// and is renewed every frame the wolf is within 3.
			float num = wolf.transform.position.x - people.transform.position.x;
			if (Mathf.Abs(num) < 3f)
			{
				slgWalker.setTarget(people.transform.position.x - Mathf.Sign(num) * 10f, 3);
				movementTimer = Random.Range(1.5f, 3f);
				currentMovement = 0;
			}
			else
			{
				if (slgTalker.currentDialogBubble == null)
				{
					slgTalker.say("EventIssuer", -1f);
				}
				movementTimer -= Time.deltaTime;
				// currentMovement 0 is walking: on arrival or timeout it stops, waves with even
				// odds and waits 5.2 to 5.8 seconds in state 1.
				if (currentMovement == 0)
				{
					if (slgWalker.isReachTarget || movementTimer < 0f)
					{
						slgWalker.stop();
						if (Random.Range(0, 2) == 0)
						{
							sAnim.state.SetAnimation(0, "action_hello", loop: false);
							sAnim.state.AddAnimation(0, "idle_village", loop: true, 0f);
						}
						else
						{
							sAnim.state.SetAnimation(0, "idle_village", loop: true);
						}
						movementTimer = 4f + Random.Range(1.2f, 1.8f);
						currentMovement = 1;
					}
				}
				else if (movementTimer < 0f)
				{
					slgWalker.setTarget(base.transform.position.x + AIcontroller.potentialWalk(base.transform.position.x, targetPosX, 1.8f, 6f), -1);
					// MaxValue keeps the timer from ending this walk, so only arrival does.
					movementTimer = float.MaxValue;
					currentMovement = 0;
				}
			}
		}
	}

	public void onTap(GameObject go)
	{
		duration = -1f;
	}

	public void wolfArrested()
	{
		stage = HogAttackStages.thanksPlayer;
		duration = -1f;
		slgTalker.clear();
		// Started by name; Unity finds the private coroutine by its method name.
		StartCoroutine("thanksToPlayer");
	}

	/// <summary>
	/// Faces the wolf for 1.6 seconds and celebrates. After 0.85 seconds it lowers disgust by 6,
	/// gossips thanks and completes the event. 2.5 seconds later it gossips leave, and 2.5 seconds
	/// after that it walks to x -100.
	/// </summary>
	private IEnumerator thanksToPlayer()
	{
		slgWalker.stop();
		sAnim.state.SetAnimation(0, "idle_village", loop: true);
		faceToTarget(wolf.transform.position);
		yield return new WaitForSeconds(1.6f);
		sAnim.state.SetAnimation(0, "action_happy_01", loop: false);
		sAnim.state.AddAnimation(0, "action_happy_05", loop: false, -0.05f);
		sAnim.state.AddAnimation(0, "action_happy_05", loop: false, 0f);
		sAnim.state.AddAnimation(0, "action_happy_05", loop: false, 0f);
		sAnim.state.AddAnimation(0, "idle_village", loop: true, 0f);
		yield return new WaitForSeconds(0.85f);
		aiCtrl.disgustLevel -= 6f;
		slgPeople.startGossiping(base.gameObject);
		base.slgTribalManager.completeEvent(friend.memberId);
		yield return new WaitForSeconds(2.5f);
		stage = HogAttackStages.leaveTribe;
		slgPeople.startGossiping(base.gameObject);
		yield return new WaitForSeconds(2.5f);
		slgWalker.setTarget(-100f, -1);
	}

	public override void ending()
	{
		GetComponent<UIEventListener>().OnTapDelegateList -= onTap;
		aiCtrl.addAI("AIfadeout", -1f);
		base.ending();
	}

	public static void startEvent(SLGtribalManager slgTribalManager, SLGpeople target, FriendInfoObject friend)
	{
		target.people.attachBackpack(-1);
		Vector3 position = target.people.transform.position;
		// Spawn x is drawn between the tribe's left edge and 2 units left of the camera, or up to
		// 0 when the camera is at or right of 0, then moved off screen.
		if (Camera.main.transform.position.x < 0f)
		{
			position.x = Random.Range(slgTribalManager.GetComponent<TribalManager>().tribalBoundary.xMin, Camera.main.transform.position.x - 2f);
		}
		else
		{
			position.x = Random.Range(slgTribalManager.GetComponent<TribalManager>().tribalBoundary.xMin, 0f);
		}
		position = CameraControl.nearestOffscreenPosition(position, 7f);
		target.people.transform.position = position;
		Transform original = Resources.Load<Transform>("Tribe/Wolf");
		// The wolf appears 3 to 6 units to the left.
		Wolf component = (Object.Instantiate(original, position + Vector3.left * Random.Range(3f, 6f), Quaternion.identity) as Transform).GetComponent<Wolf>();
		component.initialize(target);
		// 1f must stay a float literal, since begin unboxes param[2] as float.
		target.aiCtrl.setAI("AIwolfAttack", 45f, component, friend, 1f);
	}
}
