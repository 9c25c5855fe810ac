/*
 * Runs a villager's hog-attack event. startEvent places the villager just off screen, spawns a hog
 * a few units to its left and gives the villager this AI for 45 seconds. In the hint stage, Update
 * keeps the villager asking for help: it steps away when the hog is near and otherwise wanders
 * toward targetPosX. The event ends in one of two ways. Either the timer runs out and the villager
 * cancels and walks off, or hogArrested starts a thank-you coroutine that completes the event and
 * then leaves. In both cases ending runs once the villager is off screen.
 */
using UnityEngine;
using System.Collections;

public class AIhogAttack : AIbase {
	private People people;
	private SLGtalker slgTalker;
	private SLGdrager slgDrager;
	private SLGwalker slgWalker;
	private SkeletonAnimation sAnim;
	private Hog hog;
	private FriendInfoObject friend;
	private float targetPosX;
	private float endTime;
	private float movementTimer;
	private HogAttackStages stage;
	private int currentMovement;

	private enum HogAttackStages {
		eventHint,
		thanksPlayer,
		aborted,
		leaveTribe,
		cancelEvent
	}

	public AIhogAttack() {
	}

	/// <summary>
	/// param must be (Hog, FriendInfoObject, boxed float), and param[2] must hold a boxed float or
	/// the unboxing cast throws. The tap handler goes in at index 0, ahead of the handlers already
	/// listed, and dragging stays locked for the whole event.
	/// </summary>
	public override void begin(float duration, params object[] param) {
		base.begin(duration, param);
		people=slgPeople.people;
		slgWalker=slgPeople.slgWalker;
		slgDrager=slgPeople.slgDrager;
		slgTalker=slgPeople.slgTalker;
		sAnim=slgPeople.people.sAnim;
		hog=param[0] as Hog;
		friend=param[1] as FriendInfoObject;
		targetPosX=(float)param[2];
		aiCtrl.gossipParams=new string[] {
			friend.name
		};
		endTime=Time.time+duration;
		UIEventListener listener=GetComponent<UIEventListener>();
		listener.OnTapDelegateList.Insert(0, new VoidDelegate(onTap));
		slgDrager.dragLock=true;
	}

	public override string getGossipGroupName() {
		switch(stage) {
			case HogAttackStages.eventHint:
				return "AIhogAttack(Hint)";
			case HogAttackStages.thanksPlayer:
				return "AIthanks";
			case HogAttackStages.aborted:
				return "AIhogAttack(Abort)";
			case HogAttackStages.cancelEvent:
				return "AIhogAttack(Canceled)";
			case HogAttackStages.leaveTribe:
				return "AIhogAttack(Leave)";
			default:
				return string.Empty;
		}
	}

	private void Update() {
		if(aiCtrl==null) {
			return;
		}
		if(stage==HogAttackStages.leaveTribe||stage==HogAttackStages.cancelEvent) {
			if(!CameraControl.isInScreen(transform.position, 5f)) {
				ending();
			}
			return;
		}
		if(stage!=HogAttackStages.eventHint) {
			return;
		}
		// On timeout the villager walks 100 units toward the side away from the hog. It gives up
		// the event and gossips while stage is still aborted, then switches to cancelEvent so the
		// off-screen check above can finish the AI.
		if(duration>0f&&Time.time>endTime) {
			stage=HogAttackStages.aborted;
			if(hog.transform.position.x>people.transform.position.x) {
				slgWalker.setTarget(-100f, -1);
			} else {
				slgWalker.setTarget(100f, -1);
			}
			slgTribalManager.giveUpEvent();
			slgPeople.startGossiping(gameObject);
			stage=HogAttackStages.cancelEvent;
			hog.cancelEvent();
			return;
		}
		float dist=hog.transform.position.x-people.transform.position.x;
		// If the hog is closer than 3 units, the villager flees 10 units. Example: with the hog at
		// x=5 and the villager at x=3, dist is 2 and the target is 3-10=-7. Resetting
		// currentMovement to 0 makes an idle pause follow that walk.
		if(Mathf.Abs(dist)<3f) {
			slgWalker.setTarget(people.transform.position.x-Mathf.Sign(dist)*10f, 3);
			movementTimer=Random.Range(1.5f, 3f);
			currentMovement=0;
			return;
		}
		if(slgTalker.currentDialogBubble==null) {
			slgTalker.say("EventIssuer", -1f);
		}
		movementTimer-=Time.deltaTime;
		// Mode 0 walks until the villager arrives or the timer runs out, then idles for 5.2 to 5.8
		// seconds in mode 1. Mode 1 then picks a new walk and sets the timer to float.MaxValue, so
		// only arrival ends that walk.
		if(currentMovement==0) {
			if(slgWalker.isReachTarget||movementTimer<0f) {
				slgWalker.stop();
				if(Random.Range(0, 2)==0) {
					sAnim.state.SetAnimation(0, "action_hello", false);
					sAnim.state.AddAnimation(0, "idle_village", true, 0f);
				} else {
					sAnim.state.SetAnimation(0, "idle_village", true);
				}
				movementTimer=4f+Random.Range(1.2f, 1.8f);
				currentMovement=1;
			}
		} else if(movementTimer<0f) {
			slgWalker.setTarget(transform.position.x+AIcontroller.potentialWalk(transform.position.x, targetPosX, 1.8f, 6f), -1);
			movementTimer=float.MaxValue;
			currentMovement=0;
		}
	}

	public void onTap(GameObject go) {
		// A negative duration turns off the timeout check in Update.
		duration=-1f;
	}

	public void hogArrested() {
		// Leaving eventHint makes Update return early, so from here the coroutine alone drives the
		// villager.
		stage=HogAttackStages.thanksPlayer;
		duration=-1f;
		slgTalker.clear();
		StartCoroutine("thanksToPlayer");
	}

	private IEnumerator thanksToPlayer() {
		slgWalker.stop();
		sAnim.state.SetAnimation(0, "idle_village", true);
		faceToTarget(hog.transform.position);
		yield return new WaitForSeconds(1.6f);
		sAnim.state.SetAnimation(0, "action_happy_01", false);
		sAnim.state.AddAnimation(0, "action_happy_05", false, -0.05f);
		sAnim.state.AddAnimation(0, "action_happy_05", false, 0f);
		sAnim.state.AddAnimation(0, "action_happy_05", false, 0f);
		sAnim.state.AddAnimation(0, "idle_village", true, 0f);
		yield return new WaitForSeconds(0.85f);
		aiCtrl.disgustLevel-=6f;
		slgPeople.startGossiping(gameObject);
		slgTribalManager.completeEvent(friend.memberId);
		yield return new WaitForSeconds(2.5f);
		stage=HogAttackStages.leaveTribe;
		slgPeople.startGossiping(gameObject);
		yield return new WaitForSeconds(2.5f);
		slgWalker.setTarget(-100f, -1);
	}

	public override void ending() {
		GetComponent<UIEventListener>().OnTapDelegateList-=new VoidDelegate(onTap);
		aiCtrl.addAI("AIfadeout", -1f);
		base.ending();
	}

	/// <summary>
	/// Spawn x is random between the tribe's left boundary and a limit: 2 units left of the camera,
	/// or 0 when the camera is at x&gt;=0. The point is then moved to the nearest spot at least 7
	/// off screen, and the hog appears 3 to 6 units further left. The trailing 1f becomes
	/// targetPosX.
	/// </summary>
	public static void startEvent(SLGtribalManager slgTribalManager, SLGpeople target, FriendInfoObject friend) {
		target.people.attachBackpack(-1);
		Vector3 pos=target.people.transform.position;
		if(Camera.main.transform.position.x<0f) {
			pos.x=Random.Range(slgTribalManager.GetComponent<TribalManager>().tribalBoundary.xMin, Camera.main.transform.position.x-2f);
		} else {
			pos.x=Random.Range(slgTribalManager.GetComponent<TribalManager>().tribalBoundary.xMin, 0f);
		}
		pos=CameraControl.nearestOffscreenPosition(pos, 7f);
		target.people.transform.position=pos;
		Hog hog=((Transform)GameObject.Instantiate(Resources.Load<Transform>("Tribe/Hog"), pos+Vector3.left*Random.Range(3f, 6f), Quaternion.identity)).GetComponent<Hog>();
		hog.initialize(target);
		target.aiCtrl.setAI("AIhogAttack", 45f, hog, friend, 1f);
	}
}
