using UnityEngine;
using System;

/*
 * Drag a People around
 */
public class SLGdrager: MonoBehaviour {
	// settings
	const float		cameraMoveThres		= 1.0f;									// trigger camera to follow it when moving to the edge of screen
	const float		swingThres			= 0.5f;									// the length of pulling drag 
	/// <summary>
	/// This is 0.4π radians, which is 72 degrees of tilt either way.
	/// </summary>
	const float		maxAngle			= 1.2566371f;							// swing angle limitation
	const float		throwSpeedLimit		= 20f;									// the max throw away speed
	const float		fallingHighThres	= 3f;									// above this hight use the put_player_high otherwise put_player_low
	
	private CameraControl cameraCtrl;
	private People people;
	private SkeletonAnimation sAnim;
	private SLGpeople slgPeople;
	private Vector3	headOffset;													// distance between head and feet
	private Vector3	lastPosition;												// (head position) in local space of last frame
	private Vector2	speed;														// the falling speed
	private float	highestPoint;												// the top position in a falling event
	private float	gravity;													// gravity when falling
	private float	ground;														// ground height
	private bool	tracking;													// track mouse move if it is true

	public AverageTrack route = new AverageTrack(8);

	public bool dragLock = false;												// disable drag behaviors if it's true
	
	/*
	 * Initialize reference to Status, SkeletonAnimation and CameraControl.
	 */
	public void initialize(SLGpeople slgPeople) {
		this.cameraCtrl =  CameraControl.getRuntime();
		this.slgPeople = slgPeople;
		this.people = slgPeople.people;
		this.sAnim = people.sAnim;
		this.headOffset = slgPeople.slgTalker.head.localPosition;
		this.ground = slgPeople.peopleManager.ground;
		this.gravity = Physics2D.gravity.y;
		this.highestPoint = ground;
		UIEventListener uiEventListener = GetComponent<UIEventListener>();
		uiEventListener.OnDragStartDelegateList += new VectorDelegate(startTrackMouse);
	}
	
	void Update() {
		if (dragLock) { return; }

		if (tracking) {
			Vector3 mouse = CameraControl.convertMousePositionToWorld(Input.mousePosition, transform.position.z);
			// This is the last frame's position minus this frame's, so it points opposite to the
			// drag motion.
			Vector3 distance = lastPosition - (mouse - headOffset);

			route.add(distance);

			// start falling with the tracked speed when mouse button is released
			if (Input.GetMouseButtonUp(0)) {
				tracking = false;
				// Dividing by deltaTime turns the per-frame displacement into a speed. That speed
				// keeps the reversed sign, and freefall subtracts it from the position, so the
				// throw follows the drag direction.
				startFalling(route.value() / Time.deltaTime);
				return;
			}
			
			// swing effect
			float swing = Mathf.Abs(distance.x / swingThres);
			// The ratio saturates at 1. For example, distance.x = 0.25 gives swing 0.5 and an
			// angle of 0.5 × 1.2566 ≈ 0.628 rad.
			float angle = (swing >= 1.0f ? Mathf.Sign(distance.x) : Mathf.Sign(distance.x) * swing) * maxAngle;
			people.transform.rotation = Quaternion.Euler(0, 0, angle /  Mathf.PI * 180);
			// The feet hang headOffset.magnitude below the mouse along the tilted axis, so the
			// head stays under the cursor.
			people.transform.position = mouse - new Vector3(headOffset.magnitude * Mathf.Sin(-1 * angle), headOffset.magnitude * Mathf.Cos(-1 * angle), 0);
			
			// camera moves with drag
			if ((cameraCtrl.transform.position.x - mouse.x) > cameraMoveThres || (cameraCtrl.transform.position.x - mouse.x) < -cameraMoveThres) {
				Vector3 cameraTarget = cameraCtrl.transform.position;
				cameraTarget.x = cameraTarget.x < mouse.x ? mouse.x - cameraMoveThres : mouse.x + cameraMoveThres;
				cameraCtrl.moveTo(cameraTarget);
			}

			lastPosition = mouse - headOffset;
		} else {
			freefall();
		}
	}

	/*
	 * Turn on tracking.
	 */
	private void startTrackMouse(GameObject go, Vector2 delta) {
		if (dragLock) { return; }

		tracking = true;
		lastPosition = transform.position - headOffset;
		route.clear();
		// hang animation
		int hangSelect = AIcontroller.normalSelect(slgPeople.aiCtrl.neuroticism, 1.0f, new int[]{3,7,9}) + 1;
		sAnim.state.SetAnimation(0, "hang_0" + hangSelect.ToString(), true);
		//set AI state
		if (slgPeople.aiCtrl.getCurrentAIname() != "AImoveHouse" && slgPeople.aiCtrl.getCurrentAIname() != "AIenterTribe") {			// exception for throwing people when moveHouse
			slgPeople.aiCtrl.setAI("AIpanic", -1f);
			slgPeople.aiCtrl.addAI("AIhesitate", UnityEngine.Random.Range(0.5f, 1.0f));
		}
	}

	/*
	 * Start falling with given inital speed.
	 */
	private void startFalling(Vector2 initialSpeed) {
		sAnim.state.SetAnimation(0, "falling", true);
		// The clamp keeps the direction and caps only the length.
		speed = initialSpeed.magnitude > throwSpeedLimit ? initialSpeed.normalized * throwSpeedLimit : initialSpeed;  	// apply speed limit
		// The starting height decides which landing animation touchDown plays.
		highestPoint = transform.position.y;
	}
	
	/*
	 * Stop falling and reset swing, and tracking.
	 */
	private void touchDown() {
		speed = Vector2.zero;
		people.transform.rotation = Quaternion.identity;
		// Snapping to exactly ground is what freefall's equality test and SLGpeople.isInAir rely
		// on.
		people.transform.position = new Vector3(people.transform.position.x, ground, people.transform.position.z);
		// play animation
		if (highestPoint < fallingHighThres) {
			sAnim.state.SetAnimation(0, "put_player_low", false);
		} else {
			sAnim.state.SetAnimation(0, "put_player_high", false);
		}
        
		// Resetting this stops a people resting on ground from triggering touchDown again every
		// frame.
		highestPoint = ground;
	}
	
	/* 
	 * Falling motion, touchDown when reach the ground.
	 */
	private void freefall() {
		// filter bounced people
		if (people.transform.position.y == ground) {
			// Only a fall with a recorded peak lands. Resting at ground does nothing.
			if (highestPoint > ground) {
                touchDown();
            }
			return;
		}
		// check if it is out
		if (people.transform.position.y < ground) {
			touchDown();
			return;
		}
			
		// With gravity negative, speed.y grows. Because position subtracts speed, this pulls the
		// body down.
		speed.y -= gravity * Time.deltaTime;
		
		float distance = ground - people.transform.position.y;
		
		// track highest point during negative speed
		if (speed.y < 0.0f && speed.y + (gravity * Time.deltaTime) >= 0.0f) {
			highestPoint = transform.position.y;
		}
		
		// prevent going through ground 
		if (Mathf.Abs(distance) < speed.y * Time.deltaTime) {
			touchDown();  
		} else {
			people.transform.position -= new Vector3(speed.x, speed.y) * Time.deltaTime;
		}
	}
}
