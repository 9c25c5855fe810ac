/*
 * Scripts a newcomer's arrival, which starts with the person hanging from the Maiasaura's mouth
 * until they reach the ground, sliding to a stop and waiting to be dragged. While the person is
 * dragged, the nearest eligible house is highlighted each frame. Releasing over a house assigns
 * the person to it through a database call. A down-right throw sends them out of the tribe, and
 * any other release walks them back to wait. It ends by queuing AIgoHome and signalling the people
 * manager.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using Spine;


[AddComponentMenu("Scripts/AI/AIenterTribe")]
public class AIenterTribe : AIbase
{
	private const float throwThres = 0.15f;


	private DatabaseManager dbManager;
	private TribalManager tribalManager;
	private CameraControl cameraControl;

	private People people;
	private SLGdrager slgDrager;
	private SLGtalker slgTalker;
	private SLGwalker slgWalker;
	private SkeletonAnimation sAnim;

	private Maiasaura maiasaura;
	private Transform hanger;
	private StopSign stopSign;

	private bool tracking;
	private House targetHouse;

	private Vector2 headOffset = new Vector2(0.15f, -0.55f);




	public override void begin(float duration, params object[] param)
	{
		base.begin(duration, param);

		dbManager = DatabaseManager.getRuntime();
		tribalManager = GameObject.Find("Managers").GetComponent<TribalManager>();
		slgPeopleManager = GameObject.Find("Managers").GetComponent<SLGpeopleManager>();
		cameraControl = CameraControl.getRuntime();

		people = slgPeople.people;
		slgDrager = slgPeople.slgDrager;
		slgTalker = slgPeople.slgTalker;
		slgWalker = slgPeople.slgWalker;
		sAnim = people.sAnim;


		// Without a Maiasaura in the scene the entrance cannot play, so the AI ends at once.
		GameObject go = GameObject.Find("Maiasaura(Clone)");
		if(go == null)
		{
			ending();
			return;
		}
		maiasaura = go.GetComponent<Maiasaura>();

		hanger = maiasaura.transform.Find("Mouth");
		stopSign = GameObject.Find("StopSign(Clone)").GetComponent<StopSign>();


		UIEventListener listener = GetComponent<UIEventListener>();
		// Drag start sets tracking, which releases the waiting loop in update.
		listener.OnDragStartDelegateList += startTrackMouse;

		// Started by name so that ending can stop it with StopCoroutine("update").
		StartCoroutine("update");
	}

	private IEnumerator update()
	{
		// normalSelect around neuroticism returns 0-2, so one of hang_01 to hang_03 plays.
		int index = AIcontroller.normalSelect(slgPeople.aiCtrl.neuroticism, 1, new int[]{3, 7, 9}) + 1;
		sAnim.state.SetAnimation(0, "hang_0" + index, true);
		// Dragging and walking stay locked until the person has landed and slid to a stop.
		slgDrager.dragLock = true;
		slgWalker.walkLock = true;

		while(true)
		{
			Vector3 newPosition = people.transform.position;
			newPosition.x = hanger.position.x + headOffset.x;
			newPosition.y = hanger.position.y + headOffset.y;
			people.transform.position = newPosition;

			if(people.transform.position.y <= peopleManager.ground)
			{
				newPosition = people.transform.position;
				newPosition.y = peopleManager.ground;
				people.transform.position = newPosition;

				break;
			}

			yield return null;
		}


		sAnim.state.SetAnimation(0, "put_dino", false);
		yield return new WaitForSeconds(0.8f);

		stopSign.startPopup();


		float speed = 1f;
		float accel = -0.4f;
		// Speed falls by 0.4 per second from 1 to 0.2, which takes about 2 seconds and about 1.2
		// units of travel to the right.
		while(speed > 0.2f)
		{
			people.transform.position += Vector3.right * speed * Time.deltaTime;
			speed += accel * Time.deltaTime;

			yield return null;
		}
		slgWalker.stop();


		slgTalker.say("StatusBubble");

		// The position the person walks back to after a drag that lands on no house.
		float waitPosition = transform.position.x;
		slgDrager.dragLock = false;
		slgWalker.walkLock = false;

		StartCoroutine(AIidle.idleAnim(slgPeople, new string[]{
			"action_scratch_ass",
			"action_hello",
			"action_hello",
			"action_hello",
			},
			-1
		));

		while(! tracking)
		{
			if(slgTalker.isGossiping() == false &&
				slgTalker.currentDialogBubble == null)
			{
				slgTalker.say("StatusBubble");
			}

			yield return null;
		}
		maiasaura.startDrag.turnOn();

		slgTalker.say(string.Empty, -1);

		stopSign.startDropdown();


		Rect originBoundary = cameraControl.mouseBoundary;
		bool banish = false;
		bool setIdle = false;

		while(true)
		{
			if(tracking)
			{
				stopSign.startDropdown();
				setIdle = false;

				// While dragging, the mouse boundary is capped horizontally at HouseManager
				// position 0.1 and pinned vertically to the top edge.
				cameraControl.mouseBoundary = Rect.MinMaxRect(
					originBoundary.xMin, originBoundary.yMax, HouseManager.getPositionX(0.1f), originBoundary.yMax
				);

				findTarget();

				if(Input.GetMouseButtonUp(0))
				{
					tracking = false;
					slgHouseManager.turnOffGlows();

					Vector3 gesture = slgDrager.route.value();
					// A down-right gesture longer than throwThres banishes the person even if a
					// house is highlighted.
					if(gesture.y < 0 && gesture.x > 0 && gesture.magnitude > throwThres)
					{
						banish = true;
						break;
					}

					if(targetHouse != null)
					{
						banish = false;
						break;
					}
					else
					{
						cameraControl.mouseBoundary = originBoundary;
						slgWalker.setTarget(waitPosition, -1);
					}
				}
			}
			else
			{
				// setIdle makes the idle, bubble and sign reset run once per return to
				// waitPosition.
				if(slgWalker.isReachTarget && setIdle == false)
				{
					StartCoroutine(AIidle.idleAnim(slgPeople, new string[]{
						"action_scratch_ass",
						"action_hello",
						"action_hello",
						"action_hello",
						},
						-1
					));
					people.transform.localScale = Vector3.one;
					slgTalker.head.transform.localScale = Vector3.one;
					slgTalker.say("StatusBubble");
					stopSign.startPopup();

					setIdle = true;
				}
			}

			yield return null;
		}


		cameraControl.mouseBoundary = originBoundary;
		maiasaura.endDrag.turnOn();
		if(banish == false)
		{
			SystemDialog.showConnectingSplash(0.1f);
			// Waits for the database assignment before adding the person to the tribe lists and
			// moving them into the house.
			yield return StartCoroutine(DBCpeopleSetHosueExt.peopleSetHouse(dbManager, people.data, targetHouse.id));
			SystemDialog.hideConnectingSplash();

			slgPeopleManager.addPeople(people.data);
			slgPeopleManager.peopleInTribe.Add(people);

			slgHouseManager.movePeople(people.data, targetHouse);
			slgWalker.setTarget(targetHouse.transform.Find("Door").position.x, -1);
		}
		else
		{
			// Banished people walk to 6 units left of the tribal boundary.
			slgWalker.setTarget(tribalManager.tribalBoundary.xMin - 6f, -1);
		}

		aiCtrl.addAI("AIgoHome", -1f);

		slgPeopleManager.moveInPeopleDone.turnOn();

		ending();
	}

	private void startTrackMouse(GameObject go, Vector2 delta)
	{
		tracking = true;
	}


	public override void ending()
	{
		StopCoroutine("update");
		UIEventListener listener = GetComponent<UIEventListener>();
		listener.OnDragStartDelegateList -= startTrackMouse;
		base.ending();
	}


	private void findTarget()
	{
		slgHouseManager.turnOffGlows();

		float distance;
		// Starts from the person's current house, if any, which wins ties because later houses
		// must be strictly closer. Distance is measured to the house position plus 1.7.
		House result = houseManager.getHouseByPeople(people.data.id);
		float resultDistance = float.MaxValue;
		if(result != null)
		{
			resultDistance = Mathf.Abs(transform.position.x - (houseManager.getPosition(result.positionID).x + 1.7f));
		}


		foreach(House house in houseManager.houses)
		{
			// Skips full houses and those whose type is other than 1 or whose profit type is 6.
			if(house.type != 1 ||
				house.peopleInHouse.Count >= house.maxCapacity ||
				house.profitType == 6
				)
				continue;

			distance = Mathf.Abs(transform.position.x - (houseManager.getPosition(house.positionID).x + 1.7f));
			if(distance < resultDistance)
			{
				result = house;
				resultDistance = distance;
			}
		}


		targetHouse = result;
		if(targetHouse != null)
		{
			slgHouseManager.turnOnGlow(targetHouse.positionID);
			slgTalker.say("GoHomeBubble:" + targetHouse.positionID);
		}
		else
		{
			slgTalker.say("GoHomeBubble:X");
		}
	}
}
