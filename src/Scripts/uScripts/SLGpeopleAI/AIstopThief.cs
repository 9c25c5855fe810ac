/*
 * Runs the chaser side of a thief event. startEvent spawns a thief running AIthief and gives the
 * target this behaviour. The chaser then runs right in bursts (curMovement 1), sometimes stopping
 * to wave (0). Before the catch, the event is given up if the thief gets past rightBound, or
 * caught when the two are within 0.8 units, which starts thanksPlayer (2). In state 3 the chaser
 * walks away and ends once off screen, which also ends the thief's AI.
 */
using System.Collections;
using UnityEngine;

public class AIstopThief : AIbase
{
	private SLGwalker slgWalker;

	private SLGtalker slgTalker;

	private SLGpeople thief;

	private FriendInfoObject friend;

	private float rightBound;

	private float moveTimer;

	private int curMovement;

	public override void begin(float duration, params object[] param)
	{
		base.begin(duration, param);
		slgWalker = slgPeople.slgWalker;
		slgTalker = slgPeople.slgTalker;
		thief = param[0] as SLGpeople;
		friend = param[1] as FriendInfoObject;
		// The tribe's right edge plus half the screen width plus 1; for example, xMax 20 and width
		// 16 give 29.
		rightBound = base.slgTribalManager.GetComponent<TribalManager>().tribalBoundary.xMax + CameraControl.screenBoundary.width / 2f + 1f;
		aiCtrl.gossipParams = new string[1] { friend.name };
		slgPeople.slgDrager.dragLock = true;
		pickRunMovement(15f);
	}

	public override string getGossipGroupName()
	{
		switch (curMovement)
		{
		case 0:
		case 1:
			return "AIstopThief(Hint)";
		case 2:
			return "AIstopThief(Thanks)";
		case 3:
			return "AIstopThief(Leave)";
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
		if (curMovement == 1 && slgTalker.currentDialogBubble == null)
		{
			slgTalker.say("EventIssuer", -1f);
		}
		// Escape is checked before the catch, and both only in states 0 and 1, so each fires at
		// most once.
		if (curMovement < 2)
		{
			if (thief.people.transform.position.x > rightBound)
			{
				base.slgTribalManager.giveUpEvent();
				slgWalker.setTarget(500f, -1);
				curMovement = 3;
			}
			else if (Mathf.Abs(slgPeople.people.transform.position.x - thief.people.transform.position.x) < 0.8f)
			{
				curMovement = 2;
				StartCoroutine(thanksPlayer());
			}
		}
		switch (curMovement)
		{
		case 0:
			moveTimer -= Time.deltaTime;
			if (moveTimer < 0f)
			{
				pickRunMovement(6f);
			}
			break;
		case 1:
			if (slgWalker.isReachTarget)
			{
				// The thief's current AI must still be AIthief; otherwise the as cast gives null
				// and the call throws.
				if ((thief.aiCtrl.getCurrentAI() as AIthief).isStopping())
				{
					pickRunMovement(6f);
				}
				else
				{
					pickStopMovement();
				}
			}
			break;
		case 3:
			if (!CameraControl.isInScreen(base.transform.position, 10f))
			{
				ending();
			}
			break;
		}
	}

	private void pickStopMovement()
	{
		// Stops to wave only when potentialWalk returns a point left of the chaser; the wave lasts
		// 2.5 seconds in state 0 before another burst.
		bool flag = AIcontroller.potentialWalk(slgPeople.people.transform.position.x, thief.people.transform.position.x, 1f, 2f) < slgPeople.people.transform.position.x;
		if (flag)
		{
			slgPeople.people.sAnim.state.SetAnimation(0, "action_hello", loop: false);
			slgPeople.people.sAnim.state.AddAnimation(0, "idle_village", loop: true, 0f);
			slgPeople.startGossiping(base.gameObject);
			moveTimer = 2.5f;
			curMovement = 0;
		}
		else
		{
			pickRunMovement(6f);
		}
	}

	private void pickRunMovement(float range)
	{
		// Both factors are positive, so each burst heads right: range 6 gives 4.8 to 7.2 units.
		float position = slgPeople.people.transform.position.x + Random.Range(0.8f, 1.2f) * range;
		slgWalker.setTarget(position, 2);
		curMovement = 1;
	}

	/// <summary>
	/// Gossip shows Thanks for 0.85 seconds, then Leave as the event completes for friend.memberId.
	/// 2.5 seconds later the chaser heads for x -100, where state 3 ends it once off screen.
	/// </summary>
	private IEnumerator thanksPlayer()
	{
		(thief.aiCtrl.getCurrentAI() as AIthief).underArrest();
		slgWalker.stop();
		faceToTarget(thief.transform.position);
		slgPeople.startGossiping(base.gameObject);
		slgPeople.people.sAnim.state.SetAnimation(0, "action_happy_01", loop: false);
		slgPeople.people.sAnim.state.AddAnimation(0, "action_happy_05", loop: false, -0.05f);
		slgPeople.people.sAnim.state.AddAnimation(0, "action_happy_05", loop: false, 0f);
		slgPeople.people.sAnim.state.AddAnimation(0, "action_happy_05", loop: false, 0f);
		slgPeople.people.sAnim.state.AddAnimation(0, "idle_village", loop: true, 0f);
		yield return new WaitForSeconds(0.85f);
		curMovement = 3;
		slgPeople.startGossiping(base.gameObject);
		base.slgTribalManager.completeEvent(friend.memberId);
		yield return new WaitForSeconds(2.5f);
		slgWalker.setTarget(-100f, 1);
	}

	/// <summary>
	/// Queues AIfadeout and also ends the thief's AI, which must still be AIthief.
	/// </summary>
	public override void ending()
	{
		aiCtrl.addAI("AIfadeout", -1f);
		(thief.aiCtrl.getCurrentAI() as AIthief).ending();
		base.ending();
	}

	public static void startEvent(SLGtribalManager slgTribalManager, SLGpeople target, FriendInfoObject friend)
	{
		Vector3 position = target.people.transform.position;
		// The chaser starts off screen, left of the tribe, and the thief spawns 3 units to its
		// right.
		position.x = slgTribalManager.GetComponent<TribalManager>().tribalBoundary.xMin - CameraControl.screenBoundary.width / 2f - 4f;
		PeopleInfoObject peopleInfoObject = new PeopleInfoObject();
		// Random.Range(1, 3) gives 1 or 2.
		peopleInfoObject.gender = Random.Range(1, 3);
		peopleInfoObject.firstName = DatabaseManager.getRuntime().createFirstName(peopleInfoObject.gender);
		peopleInfoObject.lastName = DatabaseManager.getRuntime().createLastName();
		peopleInfoObject.avatar = DatabaseManager.getRuntime().GetComponent<PeopleAtlasManager>().createRandomAvatar(peopleInfoObject.gender);
		SLGpeople thiefPeople = slgTribalManager.GetComponent<SLGpeopleManager>().instantiateSLGPeople(peopleInfoObject, position.x + 3f, Random.Range(1, 4)).slgPeople;
		thiefPeople.people.attachBackpack(-1);
		thiefPeople.aiCtrl.setAI("AIthief", -1f, target);
		target.people.transform.position = position;
		target.people.attachBackpack(-1);
		target.aiCtrl.setAI("AIstopThief", -1f, thiefPeople, friend);
	}
}
