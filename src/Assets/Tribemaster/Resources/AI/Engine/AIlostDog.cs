/*
 * Runs a lost-dog event on an AIsearch villager. startEvent puts the villager off screen, spawns a
 * dog bound to it and allows 30 seconds. The update coroutine searches until tapDog fires, then
 * faces the dog and waits for it to come close. It then plays the thank-you, completes the event
 * and leads the dog off past the left boundary. Update handles the timeout path, which halts that
 * coroutine and gives up, and calls ending once a canceled or leaving villager leaves the screen.
 */
using UnityEngine;
using System.Collections;

public class AIlostDog : AIsearch {
	private Dog dog;
	private FriendInfoObject friend;
	private float endTime;
	private LostDogStages stage;
	/// <summary>
	/// Remains true on every path except completion, and makes ending release the dog and give up
	/// the event.
	/// </summary>
	private bool giveUp=true;
	public CoroutineUtility.Trigger tapDog=new CoroutineUtility.Trigger();

	private enum LostDogStages {
		eventHint,
		searching,
		aborted,
		canceled,
		waitForDog,
		thanksPlayer,
		leaveTribe
	}

	public AIlostDog() {
	}

	public override void begin(float duration, params object[] param) {
		base.begin(duration, param);
		dog=param[0] as Dog;
		friend=param[1] as FriendInfoObject;
		endTime=Time.time+duration;
		UIEventListener listener=GetComponent<UIEventListener>();
		listener.OnTapDelegateList.Insert(0, new VoidDelegate(onTap));
		StartCoroutine("update");
	}

	public override string getGossipGroupName() {
		switch(stage) {
			case LostDogStages.eventHint:
				// Only the hint stage sets gossipParams, which puts the friend's name into that
				// gossip.
				aiCtrl.gossipParams=new string[] {
					friend.name
				};
				return "AIlostDog";
			case LostDogStages.searching:
			case LostDogStages.canceled:
				return "AIsearch(Dog)";
			case LostDogStages.aborted:
				return "AIlostDog(Abort)";
			case LostDogStages.thanksPlayer:
				return "AIthanks";
			case LostDogStages.waitForDog:
			case LostDogStages.leaveTribe:
				return "AIlostDog(Leave)";
			default:
				return string.Empty;
		}
	}

	private IEnumerator update() {
		tapDog.reset();
		slgDrager.dragLock=true;
		eventIssueing=true;
		while(true) {
			// Because stage is reassigned each frame, the eventHint that onTap sets is overwritten
			// on the next pass.
			stage=LostDogStages.searching;
			if(tapDog.isOn()) {
				duration=-1f;
				break;
			}
			yield return null;
		}
		stopSearching=true;
		slgWalker.stop();
		eventIssueing=false;
		slgTalker.clear();
		Vector3 newScale=people.transform.localScale;
		// The villager faces the dog through the sign of the x scale, which is negative when the
		// dog is on the left.
		if(dog.transform.position.x<transform.position.x) {
			newScale.x=-1f*Mathf.Abs(newScale.x);
		} else {
			newScale.x=Mathf.Abs(newScale.x);
		}
		people.transform.localScale=newScale;
		if(sAnim.state.GetCurrent(0)==null||sAnim.state.GetCurrent(0).ToString()!="idle_village") {
			sAnim.state.SetAnimation(0, "idle_village", true);
		}
		stage=LostDogStages.waitForDog;
		while(true) {
			// The dog must come within 0.61 units, wider than the cat's 0.31. No timeout can
			// interrupt this wait, since duration was made negative after the tap.
			if(Mathf.Abs(dog.transform.position.x-transform.position.x)<0.61f) {
				break;
			}
			yield return null;
		}
		stage=LostDogStages.thanksPlayer;
		aiCtrl.disgustLevel-=3f;
		slgWalker.stop();
		sAnim.state.SetAnimation(0, "action_touch_animal_01", false);
		sAnim.state.AddAnimation(0, "idle_village", true, -1.15f);
		yield return new WaitForSeconds(0.85f);
		slgPeople.startGossiping(gameObject);
		slgTribalManager.completeEvent(friend.memberId);
		// Set only after completeEvent, so ending skips the give-up branch.
		giveUp=false;
		yield return new WaitForSeconds(2f);
		stage=LostDogStages.leaveTribe;
		slgWalker.setTarget(tribalManager.tribalBoundary.xMin-20f, -1);
		dog.leaveWithOwner();
	}

	protected override void Update() {
		base.Update();
		// Fires once at most, because duration is made negative inside the block. Any tap already
		// seen, whether through tapDog or onTap while searching, has disabled it too.
		if(duration>0f&&Time.time>endTime) {
			StopCoroutine("update");
			stage=LostDogStages.aborted;
			slgTribalManager.giveUpEvent();
			eventIssueing=false;
			dog.setEventIssuer(null);
			targetPosX=tribalManager.tribalBoundary.xMin-20f;
			slgPeople.startGossiping(gameObject);
			duration=-1f;
			stage=LostDogStages.canceled;
		}
		if(stage==LostDogStages.canceled||stage==LostDogStages.leaveTribe) {
			if(!CameraControl.isInScreen(people.transform.position, 3f)) {
				ending();
			}
		}
	}

	public override void ending() {
		if(giveUp) {
			dog.setEventIssuer(null);
			slgTribalManager.giveUpEvent();
		}
		GetComponent<UIEventListener>().OnTapDelegateList-=new VoidDelegate(onTap);
		StopCoroutine("update");
		aiCtrl.addAI("AIfadeout", -1f);
		base.ending();
	}

	public void onTap(GameObject go) {
		if(stage==LostDogStages.searching) {
			stage=LostDogStages.eventHint;
			currentMovement=2;
			duration=-1f;
		}
	}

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

		Dog dog=slgTribalManager.spawnDog();

		dog.setEventIssuer(target);
		target.aiCtrl.setAI("AIlostDog", 30f, dog, friend, 1f);
	}
}
