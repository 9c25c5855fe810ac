/*
 * A charm that deals anger point damage. Start finds the game manager, layer and move target by
 * scene path. Update fires useCharm when a touch lands inside its collider, and OnMouseDown fires
 * it as well. Once it rests with gravityScale 0, it counts up toward disappearTime and then starts
 * disappearing.
 */
using UnityEngine;

public class PVPAngryPointButton : PVPCharmButton
{
	void Start()
	{
		gameManager = GameObject.Find("PVPManagers").GetComponent<PVPGameManager>();
		showLayer = GameObject.Find("AbilityLayer").transform;
		moveTarget = GameObject.Find("CameraPivot/UIAnchors/BottomLeft/SoldierUIContent/AngryPointTarget").transform;
		touchPointer = gameManager.touchPointer;
	}


	void Update ()
	{

		if(inUse)
			return;		 

		if(touchPointer.getIsTouching())
		{
			// z is replaced with the charm's own z, so Contains tests only x and y.
			Vector3 pos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
			Bounds bounds = GetComponent<Collider2D>().bounds;
			if(bounds.Contains(new Vector3(pos.x, pos.y, transform.position.z)))
			{
				useCharm();
			}
		}

		// A disappearTime of 0 or less turns off the timed disappearance.
		if(GetComponent<Rigidbody2D>().gravityScale == 0 && disappearTime > 0)
		{
			if(timer >= disappearTime)
			{
				if(!inDisappear)
					startDisappear();
			}
			else
				timer += Time.deltaTime;
		}
	}

	void OnMouseDown()
	{
		useCharm();
	}
	
	protected override void useCharm()
	{
		// inUse blocks a second use, for example touch and mouse in the same frame.
		if(inUse)
			return;

		// pointNumber is passed to the dino's angerPointAtk before the animation and delegates
		// run.
		gameManager.pvpSoldierCreateManager.pvpDinoCreateManager.pvpDino.angerPointAtk(pointNumber);
			
		useCharmAnimation();
			
		for(int i=0; i < useCharmDelegateList.Count ; ++i)
		{
			useCharmDelegateList[i](gameObject);
		}
	}
}
