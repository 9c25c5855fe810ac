/*
 * Runs a lost-cat event on an AIsearch villager. startEvent places the villager off screen, spawns
 * a cat tied to it and gives it 30 seconds. The update coroutine keeps the villager searching
 * until tapCat fires. It then turns the villager toward the cat, waits for the cat to arrive,
 * thanks the player, completes the event and walks off left with the cat. Update handles the
 * timeout, which stops that coroutine and gives up, and calls ending once a leaving villager is
 * off screen.
 */
using UnityEngine;
using System.Collections;

public class AIlostCat : AIsearch {
	private Cat cat;
	private FriendInfoObject friend;
	private float endTime;
	private LostCatStages stage;
	/// <summary>
	/// Stays true unless the event completes, and tells ending whether to release the cat and give
	/// the event up.
	/// </summary>
	private bool giveUp=true;
	public CoroutineUtility.Trigger tapCat=new CoroutineUtility.Trigger();

	private enum LostCatStages {
		eventHint,
		searching,
		aborted,
		canceled,
		waitForCat,
		thanksPlayer,
		leaveTribe
	}

	public AIlostCat() {
	}

	public override void begin(float duration, params object[] param) {
		base.begin(duration, param);
		cat=param[0] as Cat;
		friend=param[1] as FriendInfoObject;
		endTime=Time.time+duration;
		UIEventListener listener=GetComponent<UIEventListener>();
		listener.OnTapDelegateList.Insert(0, new VoidDelegate(onTap));
		StartCoroutine("update");
	}

	public override string getGossipGroupName() {
		switch(stage) {
			case LostCatStages.eventHint:
				// gossipParams is filled only in this stage, so the friend's name is available to
				// the hint gossip.
				aiCtrl.gossipParams=new string[] {
					friend.name
				};
				return "AIlostCat";
			case LostCatStages.searching:
			case LostCatStages.canceled:
				return "AIsearch(Cat)";
			case LostCatStages.aborted:
				return "AIlostCat(Abort)";
			case LostCatStages.thanksPlayer:
				return "AIthanks";
			case LostCatStages.waitForCat:
			case LostCatStages.leaveTribe:
				return "AIlostCat(Leave)";
			default:
				return string.Empty;
		}
	}

	private IEnumerator update() {
		tapCat.reset();
		slgDrager.dragLock=true;
		eventIssueing=true;
		while(true) {
			// Stage is rewritten every frame, so an eventHint set by onTap lasts only until this
			// loop's next pass.
			stage=LostCatStages.searching;
			if(tapCat.isOn()) {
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
		// Turns the villager toward the cat by the sign of the x scale: negative when the cat is
		// to the left.
		if(cat.transform.position.x<transform.position.x) {
			newScale.x=-1f*Mathf.Abs(newScale.x);
		} else {
			newScale.x=Mathf.Abs(newScale.x);
		}
		people.transform.localScale=newScale;
		if(sAnim.state.GetCurrent(0)==null||sAnim.state.GetCurrent(0).ToString()!="idle_village") {
			sAnim.state.SetAnimation(0, "idle_village", true);
		}
		stage=LostCatStages.waitForCat;
		while(true) {
			// No timeout applies during this wait, because duration was made negative when the tap
			// was seen.
			if(Mathf.Abs(cat.transform.position.x-transform.position.x)<0.31f) {
				break;
			}
			yield return null;
		}
		stage=LostCatStages.thanksPlayer;
		aiCtrl.disgustLevel-=3f;
		slgWalker.stop();
		sAnim.state.SetAnimation(0, "action_touch_animal_02", false);
		sAnim.state.AddAnimation(0, "idle_village", true, -1.15f);
		yield return new WaitForSeconds(0.85f);
		slgPeople.startGossiping(gameObject);
		slgTribalManager.completeEvent(friend.memberId);
		// Cleared after completeEvent so that ending does not also give the event up.
		giveUp=false;
		yield return new WaitForSeconds(2f);
		stage=LostCatStages.leaveTribe;
		slgWalker.setTarget(tribalManager.tribalBoundary.xMin-20f, -1);
		cat.leaveWithOwner();
	}

	protected override void Update() {
		base.Update();
		// This block runs at most once, because duration is made negative at its end. A tap seen
		// by update, or onTap during searching, has already made duration negative, so a tapped
		// event never times out.
		if(duration>0f&&Time.time>endTime) {
			StopCoroutine("update");
			stage=LostCatStages.aborted;
			slgTribalManager.giveUpEvent();
			eventIssueing=false;
			cat.setEventIssuer(null);
			targetPosX=tribalManager.tribalBoundary.xMin-20f;
			slgPeople.startGossiping(gameObject);
			duration=-1f;
			stage=LostCatStages.canceled;
		}
		if(stage==LostCatStages.canceled||stage==LostCatStages.leaveTribe) {
			if(!CameraControl.isInScreen(people.transform.position, 3f)) {
				ending();
			}
		}
	}

	public override void ending() {
		if(giveUp) {
			cat.setEventIssuer(null);
			slgTribalManager.giveUpEvent();
		}
		GetComponent<UIEventListener>().OnTapDelegateList-=new VoidDelegate(onTap);
		StopCoroutine("update");
		aiCtrl.addAI("AIfadeout", -1f);
		base.ending();
	}

	public void onTap(GameObject go) {
		if(stage==LostCatStages.searching) {
			stage=LostCatStages.eventHint;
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

		Cat cat=slgTribalManager.spawnCat();

		cat.setEventIssuer(target);
		target.aiCtrl.setAI("AIlostCat", 30f, cat, friend, 1f);
	}
}
