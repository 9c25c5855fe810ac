/*
 * Lets the player pick up a house and drop it on another slot of the row. Start offsets the house
 * on z, disables its bumper and runs the update coroutine. That coroutine waits for a press or
 * drag on the SLGHouse, plays pullupAnim, then each frame follows the pointer with trackMouse and
 * picks the nearest slot with findTarget until the mouse button is released. putDownAnim carries
 * the house to that slot, and destroy unhooks the listeners, restores z, re-enables the bumper and
 * removes this component.
 */
using UnityEngine;
using System.Collections;

public class HouseDrager : MonoBehaviour {
	private const float moveSpeed = 10; 
	private const float swingThres = 0.08f;
	private const float cameraMoveThres = 1; 
	private const float pullupSpeed = 20;
	private const float putDownSpeed = 30;

	//Unity component
	private CameraControl cameraCtrl;
	private HouseManager houseManager;
	
	//Script component
	private House house;
	private SLGHouseManager slgHouseManager;
	private SLGHouse slgHouse;
	
	public int targetPositionID;
	private Vector3 originPosition;
	private Vector3 targetPosition;
	
	private float doorOffset;
	private float dragHeight;
	public bool tracking = false;
	
	private bool dragged = false;
	
	private AverageTrack route = new AverageTrack(8);
	
	private void Start(){
		cameraCtrl = CameraControl.getRuntime();
		houseManager = GameObject.Find("Managers").GetComponent<HouseManager>();
		
		house = GetComponent<House>();
		slgHouseManager = GameObject.Find("Managers").GetComponent<SLGHouseManager>();
		slgHouse = transform.Find("SLGHouse(Clone)").GetComponent<SLGHouse>();
		
		// Vector3.back is -z, so this moves the house 2 units along -z; destroy undoes it with the
		// opposite step.
		house.transform.position += Vector3.back*2f;
		originPosition = house.transform.position;
		
		dragHeight = originPosition.y + 0.6f;
		
		// The door's local x is the horizontal offset kept between the pointer and the house
		// origin while dragging; 1 is used when there is no Door child.
		if(transform.Find("Door") != null){
			doorOffset = transform.Find("Door").localPosition.x;
		}else{
			doorOffset = 1;
		}
		
		
		// Disabled for the drag; destroy enables it again.
		slgHouse.GetComponent<HouseBumper>().enable = false;
		StartCoroutine(update());
	}
	
	private IEnumerator update(){
		slgHouseManager.turnOnGlow(slgHouse.house.positionID);
		//Regist onMouseDown event for slgHouse
		UIEventListener uie = slgHouse.GetComponent<UIEventListener>();
		uie.OnDragStartDelegateList += startTrackMouse;
		uie.OnPressStartDelegateList += pressStart;
		
		while(!dragged){
			yield return null;
		}
		
		
		//pull it up
		yield return StartCoroutine(pullupAnim());
		
		//start to track mouse
		tracking = true;
		route.clear();
		while(true){
			slgHouseManager.turnOffGlows();
			
			trackMouse();
			findTarget();
			
			// findTarget has run at least once before this check, so putDownAnim always has a
			// target position.
			if(!Input.GetMouseButton(0)){
				tracking = false;
				break;
			}
			yield return null;	
		}
		
		//put down
		yield return StartCoroutine(putDownAnim());
		//destroy
		destroy();
	}
	
	private void startTrackMouse(GameObject go, Vector2 delta){
		dragged = true;
	}

	private void pressStart(GameObject go, float delta) {
		dragged = true;
	}
	
	
	private IEnumerator pullupAnim(){
		//Don't alter x,z
		Vector3 newPosition = house.transform.position;
		newPosition.y = originPosition.y;
		house.transform.position = newPosition;
		
		//Scale up/down
		float timer = 0;
		while(timer < 0.3f){
			timer += Time.deltaTime;
			// Squashes linearly over 0.3 s toward x 0.96 and y 1.05; at 0.15 s the scale is 0.98
			// by 1.025.
			Vector3 newScale = new Vector3(1.0f - timer / 0.3f * 0.04f, 1.0f + timer / 0.3f * 0.05f, 1.0f);
			house.transform.localScale = newScale;
			yield return null;
		}
		
		//move up
		while(house.transform.position.y < dragHeight){
			house.transform.position += Vector3.up * pullupSpeed * Time.deltaTime;
			yield return null;
		}
		newPosition = house.transform.position;
		newPosition.y = dragHeight;
		house.transform.position = newPosition;
		
		house.transform.localScale = Vector3.one;
		house.gameObject.AddComponent<BouncyEffect>().begin(0.7f, 3.5f, 3.5f, -0.05f, 0.08f);

	}
	
	private void trackMouse(){
		Vector3 mousePosition = CameraControl.convertMousePositionToWorld(Input.mousePosition, transform.position.z);
		
		float delta = mousePosition.x - (house.transform.position.x + doorOffset);
		Vector3 newPosition = house.transform.position;
		
		route.add(Vector3.right * delta * Time.deltaTime);
		// Within one frame's step the house snaps onto the pointer; otherwise it moves toward it
		// at 10 units per second.
		if(Mathf.Abs(delta) < moveSpeed * Time.deltaTime){
			newPosition.x = mousePosition.x - doorOffset;
		}else{	
			newPosition.x += Mathf.Sign(delta) * moveSpeed * Time.deltaTime;
		}
		newPosition.y = dragHeight;
		
		// The tilt in radians comes from the route's x value and is clamped to plus or minus 0.08
		// (about 4.6 degrees). It is converted to degrees for Euler.
		float angle = route.value().x / swingThres;
		if(angle > swingThres){
			angle = swingThres;
		}else if(angle < -swingThres){
			angle = -swingThres;
		}
		house.transform.rotation = Quaternion.Euler(0, 0, angle / Mathf.PI * 180);
		
		// Raises or lowers the house by the door offset times the sine of the tilt.
		house.transform.position = newPosition + new Vector3(0, doorOffset * Mathf.Sin(-angle), 0);
		
		//move the camera if it is necessary
		float x = cameraCtrl.transform.position.x - mousePosition.x;
		if(Mathf.Abs(x) > cameraMoveThres){
			Vector3 newCameraPosition = cameraCtrl.transform.position;
			// Moves the camera by the excess over 1 unit. For example, camera x 0 and pointer x 3
			// give x = -3, so the camera goes to x 2, leaving the pointer 1 unit away.
			newCameraPosition.x -= (Mathf.Abs(x) - cameraMoveThres) * Mathf.Sign(x);
			
			cameraCtrl.moveTo(newCameraPosition, false);
		}
	}
	
	private IEnumerator putDownAnim(){
		Vector3 delta = new Vector3(1, 1, 0);
		
		// Only x and y move toward the slot, at up to 30 units per second; z keeps its drag offset
		// until destroy.
		while(delta.magnitude != 0){
			delta.x = (targetPosition-transform.position).x;
			delta.y = (targetPosition-transform.position).y;
			
			if(delta.magnitude > putDownSpeed * Time.deltaTime){
				delta = delta.normalized * putDownSpeed * Time.deltaTime;
			}
			transform.position += delta;
			yield return null;
		}
		
		house.transform.rotation = Quaternion.identity;
		house.gameObject.AddComponent<BouncyEffect>().begin(0.6f, 3.5f, 3.5f, 0.05f, -0.05f);
	}
	
	private void findTarget(){
		float doorPosition = house.transform.position.x;
		
		int minPositionID = 1;
		float minDistance = Mathf.Abs(HouseManager.getPositionX(1) - doorPosition);
		// Candidates are position IDs 1 through houses.Count-2. The strict comparison keeps the
		// lower ID on a tie, and ID 1 wins when the range holds no other ID.
		for(int i = 2; i <= houseManager.houses.Count-2; i++){
			float distance = Mathf.Abs(HouseManager.getPositionX(i) - doorPosition);
			if(distance < minDistance){
				minPositionID = i;
				minDistance = distance;
			}
		}
		
		targetPositionID = minPositionID;
		targetPosition = houseManager.getPosition(minPositionID);
		slgHouseManager.turnOnGlow(targetPositionID);
	}
	
	public void destroy(){
		//Deregist
		UIEventListener uie = slgHouse.GetComponent<UIEventListener>();
		uie.OnDragStartDelegateList -= startTrackMouse;
		uie.OnPressStartDelegateList -= pressStart;
		
		//Go back to the starting position
		house.transform.position -= Vector3.back*2f;
		
		//Reset the other house
		slgHouseManager.turnOffGlows();
		slgHouse.GetComponent<HouseBumper>().enable = true;
		
		//Destroy
		Destroy(this);
	}
}
