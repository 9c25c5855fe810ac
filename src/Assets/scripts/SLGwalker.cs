using UnityEngine;

/* 
 * Apply 2D navigation steering to a People.
 */
public class SLGwalker : MonoBehaviour {
	// settings
	const float	walkDepressed	= 0.9f;											// meter/second
	const float	walkSlowSpeed	= 1.5f;											// meter/second
	const float	walkFastSpeed	= 1.9f;											// meter/second
	const float	runSpeed		= 2.5f;											// meter/second
	
	// runtime variables
	public  float targetX;														// the target position of people on x coordinate
	/// <summary>
	/// setTarget accepts only overrides above 0, so style 0 comes only from this default or
	/// getWalkingStyle.
	/// </summary>
	private int walkingStyle = 0;												// the walking style {slow = 0, fast = 1, run = 2, escape = 3, depressed = 4}

	// references
	private People people;														// people reference
	private SkeletonAnimation sAnim;											// a reference of current animation
	private SLGpeople slgPeople;
		
	public bool isReachTarget;													// true if the people reach target position
	public bool walkLock = false;												// disable walk behavior if it's true
	

    /*
	===========================================================================
	EVENTS
	===========================================================================
	*/
	/*
	 * Initialize current position.
	 */
	public void initialize(SLGpeople slgPeople) {
		this.slgPeople = slgPeople;
		this.people = slgPeople.people;
		this.sAnim = people.sAnim;
		targetX = people.transform.position.x;
		isReachTarget = true;
	}
	
	/*
	 * Update people's position and animation during moving.
	 */
	void Update() {
		if (walkLock) { return; }
		if (people == null) { return; }                        // make sure people exists before the scene is destroying
		
		// Being marked not reached while airborne or landing keeps isWalking true until walking
		// resumes.
		if (slgPeople.isInAir()) {
			isReachTarget = false;
			return;
		}

		// Exact equality works because arrival snaps the position to targetX.
		if (people.transform.position.x == targetX) {
			isReachTarget = true;
			return;
		} else {
			isReachTarget = false;
		}
 
		float speed = 0f;										// meter per second - 1 unit = 1 meter
		
		// Any style outside 0..4 leaves speed at 0, and the people does not move.
		switch (walkingStyle) {
		case 0:
			// The clip is only set when it changes, so the looping animation is not restarted
			// every frame.
			if (sAnim.state.GetCurrent(0) == null || sAnim.state.GetCurrent(0).ToString() != "walk_village_slow") 
				sAnim.state.SetAnimation(0, "walk_village_slow", true);

			speed = walkSlowSpeed;
			break;
		case 1:
			if (sAnim.state.GetCurrent(0) == null || sAnim.state.GetCurrent(0).ToString() !=  "walk_village_fast" ) 
				sAnim.state.SetAnimation(0, "walk_village_fast", true);

			speed = walkFastSpeed;
			break;
		case 2:
			if (sAnim.state.GetCurrent(0) == null || sAnim.state.GetCurrent(0).ToString() !=  "run_village" ) 
				sAnim.state.SetAnimation(0, "run_village", true);

			speed = runSpeed;
			break;
		case 3:
			if (sAnim.state.GetCurrent(0) == null || sAnim.state.GetCurrent(0).ToString() !=  "escape" ) 
				sAnim.state.SetAnimation(0, "escape", true);

			speed = runSpeed;
			break;
		case 4:
			if (sAnim.state.GetCurrent(0) == null || sAnim.state.GetCurrent(0).ToString() !=  "walk_village_depress" ) 
				sAnim.state.SetAnimation(0, "walk_village_depress", true);

			speed = walkDepressed;
			break;
		}

		// This converts speed to one frame's step, e.g. 1.5 m/s at 60 fps is 0.025 per frame.
		speed *= Time.deltaTime;

		// calcuate the distance
		float distance = targetX - people.transform.position.x;
		
		// rotate body look at target direction
		Vector3 vec = people.transform.localScale;
		// Only the sign of x changes and the magnitude is kept. A distance of zero keeps the
		// current facing.
		if (distance < 0) {
			vec.x = -1 * Mathf.Abs(vec.x);
		} else if (distance > 0) {
			vec.x = Mathf.Abs(vec.x);
		}
		people.transform.localScale = vec;

		// take a step closer if target is far
		if (Mathf.Abs(distance) <= speed) {
			people.transform.position = new Vector3(targetX, people.transform.position.y, people.transform.position.z);
			sAnim.state.SetAnimation(0, "idle_village", true);
		} else {
			people.transform.position += Mathf.Sign(distance) * speed * Vector3.right;
		}
	}
    /*
	===========================================================================
	GLOBAL METHODS
	===========================================================================
	*/
	/*
	 * Set the target position and walking mode(walking style). If current position equals to target position and
	 * no overwritten style is provided then people will not perform walking behaviors.
	 */
	public void setTarget(float targetX, int walkingStyleOverwrite = -1) {
		this.targetX = targetX;

		// assign walking style after target is assigned
		if (walkingStyleOverwrite > 0) {
			this.walkingStyle = walkingStyleOverwrite;
		} else {
			this.walkingStyle = getWalkingStyle();
		}

		// false if target is not reached
		if (targetX == people.transform.position.x) {
			isReachTarget = true;
		} else {
			isReachTarget = false;
		}
	}
	/*
	 * Stop walking and do not walk.
	 */
	public void stop() {
		// Stopping also re-picks the walking style from the current mood.
		setTarget(people.transform.position.x);
	}
    /*
	===========================================================================
	PRIVATE METHOD
	===========================================================================
	*/
	/*
	 * Walking style depends on mood meter, value represents (0 = slow, 1 = fast, 2 = run, 3 = escape, 4 = depress).
	 */
	private int getWalkingStyle() {
		// Tension is shifted by 4.5 and rounded before selection. For example, tension 0.2 gives
		// 4.7, which rounds to 5.
		return AIcontroller.normalSelect(Mathf.RoundToInt(slgPeople.aiCtrl.tensionLevel + 4.5f), 1f, new int[]{3,7,9});
	}
}
