/*
 * Walks the person to their house door, or, when they are homeless, to a point one screen width
 * plus 3.4 units left of the tribal boundary, then queues AIfadeout and ends. forceUpdateHouse
 * recomputes the destination after a house change, and nothing happens while the person is lifted.
 */
using UnityEngine;


[AddComponentMenu("Scripts/AI/AIgoHome")]
public class AIgoHome : AIbase
{
	TribalManager tribalManager;

	People people;
	SLGwalker slgWalker;
	SLGtalker slgTalker;


	public override void begin(float duration, params object[] param)
	{
		base.begin(duration, param);

		// The TribalManager is taken from the house manager's object.
		tribalManager = houseManager.GetComponent<TribalManager>();

		people = slgPeople.people;
		slgWalker = slgPeople.slgWalker;
		slgTalker = slgPeople.slgTalker;

		setHouse();

		slgTalker.say("HomeBubble", 1.5f);
	}

	public override string getGossipGroupName()
	{
		return "AIstayAtHome";
	}


	private void Update()
	{
		if(aiCtrl == null)
			return;

		if(slgPeople.isInAir())
		{
			return;
		}

		if(slgWalker.isReachTarget)
		{
			aiCtrl.addAI("AIfadeout", -1f);
			ending();
		}
	}


	public void forceUpdateHouse()
	{
		setHouse();
	}

	private void setHouse()
	{
		House house = houseManager.getHouseByPeople(people.data.id);
		float homeX;

		if(house != null)
			homeX = house.transform.Find("Door").position.x;
		else
			homeX = tribalManager.tribalBoundary.xMin - CameraControl.screenBoundary.width - 3.4f;

		slgWalker.setTarget(homeX, -1);
	}
}
