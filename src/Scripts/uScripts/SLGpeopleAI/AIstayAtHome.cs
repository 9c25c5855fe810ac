/*
 * Keeps an idling person turned toward a house door whenever it is grounded and not walking.
 */
using UnityEngine;

public class AIstayAtHome : AIidle
{
	private Vector3 targetHousePos;

	public override void begin(float duration, params object[] param)
	{
		base.begin(duration, param);
		House house = param[0] as House;
		// Only the door's local x is used, and it is added unscaled to the house position.
		Vector3 vector = new Vector3(house.transform.Find("Door").localPosition.x, 0f, 0f);
		targetHousePos = house.transform.position + vector;
	}

	public override string getGossipGroupName()
	{
		return "AIstayAtHome";
	}

	private void Update()
	{
		if (!slgPeople.isInAir() && !slgPeople.isWalking())
		{
			faceToTarget(targetHousePos);
		}
	}
}
