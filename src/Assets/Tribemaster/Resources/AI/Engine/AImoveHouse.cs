/*
 * Lets the player carry a villager to another house or fling them out of the tribe. begin shows a
 * hint and registers a drag-start handler that sets tracking. The update coroutine idles until the
 * villager is lifted, then calls findTarget each frame while tracking to highlight the nearest
 * house with room. On release the drag direction chooses between banishing and walking to the
 * chosen door. The villager then fades out, a yes/no dialog confirms any change, and the villager
 * object is destroyed whatever the answer.
 */
using UnityEngine;
using System.Collections;

public class AImoveHouse : AIbase {
	private const float throwThres=0.15f;
	// The time cost to move a people between houses or destroy a people.
	// You can change this value to something larger to make moving animation looks more obvious.
	private const float rate=0.3f;
	private DatabaseManager dbManager;
	private CameraControl cameraControl;
	private TribalManager tribalManager;
	private WindowManager windowManager;
	private HouseDialogs houseDialogs;
	private People people;
	private SkeletonAnimation sAnim;
	private SLGwalker slgWalker;
	private SLGdrager slgDrager;
	private SLGtalker slgTalker;
	private bool tracking;
	private House targetHouse;
	private float alpha;

	public AImoveHouse() {
	}

	public override void begin(float duration, params object[] param) {
		dbManager=DatabaseManager.getRuntime();
		base.begin(duration, param);
		cameraControl=CameraControl.getRuntime();
		tribalManager=GameObject.Find("Managers").GetComponent<TribalManager>();
		windowManager=WindowManager.getRuntime();
		houseDialogs=windowManager.houseDialogs;
		people=slgPeople.people;
		sAnim=people.sAnim;
		slgWalker=slgPeople.slgWalker;
		slgDrager=slgPeople.slgDrager;
		slgTalker=slgPeople.slgTalker;
		slgTalker.say("say:"+dbManager.localeString("dialogs", "moveVillagerHint"), -1f);
		UIEventListener listener=GetComponent<UIEventListener>();
		listener.OnDragStartDelegateList+=new VectorDelegate(startTrackMouse);
		StartCoroutine("update");
	}

	private IEnumerator update() {
		// Has no time limit and ends once the villager is in the air or walking. action_hello
		// fills three of the four slots, so it is the wink three times in four.
		yield return StartCoroutine(AIidle.idleAnim(slgPeople, new string[] {
			"action_scratch_ass",
			"action_hello",
			"action_hello",
			"action_hello"
		}, -1f));
		slgTalker.say(string.Empty, -1f);
		bool banish=false;
		Rect originBoundary=cameraControl.mouseBoundary;
		// While the villager is carried, mouseBoundary spans from the last house's position to
		// position 0.1 with yMin equal to yMax. The original boundary is restored after the loop.
		cameraControl.mouseBoundary=Rect.MinMaxRect(
			HouseManager.getPositionX(tribalManager.tribe.houses.Count-1),
			originBoundary.yMax,
			HouseManager.getPositionX(0.1f),
			originBoundary.yMax
		);
		while(true) {
			if(tracking) {
				findTarget();
				if(Input.GetMouseButtonUp(0)) {
					Vector3 gesture=slgDrager.route.value();
					// A throw is a release moving down and to the right with magnitude above 0.15.
					// For example, a gesture of (0.2, -0.1) has magnitude about 0.22 and banishes,
					// while (0.1, -0.1), at about 0.14, does not.
					if(gesture.y<0f&&gesture.x>0f&&gesture.magnitude>throwThres) {
						banish=true;
						targetHouse=null;
					}
					if(banish) {
						// A short wait to let player see that houses are no longer selected.
						slgHouseManager.turnOffGlows();
						yield return new WaitForSeconds(rate);
						break;
					} else {
						slgWalker.setTarget(targetHouse.transform.Find("Door").position.x, 2);
						tracking=false;
					}
				}
			} else if(slgWalker.isReachTarget) {
				break;
			}
			yield return null;
		}
		cameraControl.mouseBoundary=originBoundary;
		slgTalker.say(string.Empty, -1f);
		alpha=1f;
		// alpha drops by deltaTime/rate each frame, so the fade takes about 0.3 seconds.
		while(alpha>0f) {
			alpha-=Time.deltaTime/rate;
			if(alpha<0f) {
				alpha=0f;
			}
			sAnim.skeleton.A=alpha;
			yield return null;
		}
		// Stays -1 when the target is the villager's current house, so no dialog is shown and
		// nothing is moved.
		int dialogResult=-1;
		if(banish) {
			yield return StartCoroutine(SystemDialog.yesNoDialog(string.Format(dbManager.localeString("dialogs", "AI", "comfirmBanish"), people.name), delegate(int r) {
				dialogResult=r;
			}, string.Empty, string.Empty));
		} else if(houseManager.getHouseByPeople(people.data.id)!=targetHouse) {
			yield return StartCoroutine(SystemDialog.yesNoDialog(string.Format(dbManager.localeString("dialogs", "AI", "comfirmMoveTo"), people.name, targetHouse.name, targetHouse.positionID), delegate(int r) {
				dialogResult=r;
			}, string.Empty, string.Empty));
		}
		if(dialogResult==1) {
			if(banish) {
				// Show confirmDialog with yield until player confirmed the dialog.
				yield return StartCoroutine(SystemDialog.confirmDialog(dbManager.localeString("dialogs", "AI", "banishSuccess"), string.Empty));
			} else {
				houseDialogs.moveHouseTarget=targetHouse;
			}
			// On the banish path targetHouse was set to null at the release.
			slgHouseManager.movePeople(people.data, targetHouse);
		}
		// These steps run for every outcome, including a declined dialog.
		houseDialogs.movePeopleDone.turnOn();
		slgHouseManager.turnOffGlows();
		slgPeopleManager.peopleInTribe.Remove(people);
		Destroy(people.gameObject);
	}

	public override void ending() {
		StopCoroutine("update");
		base.ending();
		Destroy(people.gameObject);
	}

	private void startTrackMouse(GameObject go, Vector2 delta) {
		tracking=true;
	}

	private void findTarget() {
		float dist;
		// The current house is the starting candidate. With the strict < below, a vacant house
		// replaces it only when nearer, so ties keep the villager at home. Distances are measured
		// to each house's position plus 1.7.
		House minHouse=houseManager.getHouseByPeople(people.data.id);
		float minDist=float.MaxValue;
		if(minHouse!=null) {
			minDist=Mathf.Abs(transform.position.x-(houseManager.getPosition(minHouse.positionID).x+1.7f));
		}
		// Reset allowed house manually.
		slgHouseManager.turnOffGlows();
		// Look up the nearest house of type 1 with a vacancy.
		foreach(House house in houseManager.houses) {
			if(house.type!=1||house.peopleInHouse.Count>=house.maxCapacity||house.profitType==6) {
				continue;
			}
			dist=Mathf.Abs(transform.position.x-(houseManager.getPosition(house.positionID).x+1.7f));
			if(dist<minDist) {
				minHouse=house;
				minDist=dist;
			}
		}
		targetHouse=minHouse;
		slgHouseManager.turnOnGlow(targetHouse.positionID);
		slgTalker.say("GoHomeBubble:"+targetHouse.positionID, -1f);
	}
}
