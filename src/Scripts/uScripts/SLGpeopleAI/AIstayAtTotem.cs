/*
 * Keeps an idling person facing a point one unit right of a totem whenever it is grounded and not
 * walking; param[0] must be the Totem.
 */
using UnityEngine;

public class AIstayAtTotem : AIidle
{
	private Vector3 targetHousePos;

	public override void begin(float duration, params object[] param)
	{
		base.begin(duration, param);
		Totem totem = param[0] as Totem;
		targetHousePos = totem.transform.position + Vector3.right;
	}

	public override string getGossipGroupName()
	{
		return "AIstayAtTotem";
	}

	private void Update()
	{
		if (!slgPeople.isInAir() && !slgPeople.isWalking())
		{
			faceToTarget(targetHousePos);
		}
	}
}
