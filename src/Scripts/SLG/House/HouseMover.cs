/*
 * Slides a house sideways into the slot of its positionID, keeping its height, then removes
 * itself. It starts at 7 units per second. Once the remaining distance is under speed squared over
 * friction (3.5 units at the start), it slows by 14 per second per second. Reaching or passing the
 * target, or running out of speed, snaps it there.
 */
using UnityEngine;

[RequireComponent(typeof(House))]
public class HouseMover : MonoBehaviour {
	private const float startSpeed = 7f;
	private const float friction = 14f;
	
	private HouseManager houseManager;
	private House house;
	
	private bool isMovingLeft;
	private float speed;
	private Vector3 target;
	
	private void Start(){
		house = GetComponent<House>();
		houseManager = GameObject.Find("Managers").GetComponent<HouseManager>();
		
		Vector3 newTarget = houseManager.getPosition(house.positionID);
		target = transform.position;
		target.x = newTarget.x;
		target.z = newTarget.z;
		
		isMovingLeft = target.x < transform.position.x;
		
		speed = startSpeed;
	}
	
	private void Update(){
		if(isMovingLeft && target.x >= transform.position.x || speed <= 0){
			transform.position = target;
			Destroy(this);
			return;
		}else if(!isMovingLeft && target.x <= transform.position.x || speed <= 0){
			transform.position = target;
			Destroy(this);
			return;
		}
		
		float delta = target.x - transform.position.x;
		if(Mathf.Abs(delta) < speed*speed/friction){
			speed -= friction*Time.deltaTime;
		}
		Vector3 newPosition = transform.position;
		if(Mathf.Abs(delta) < speed * Time.deltaTime){
			newPosition.x = target.x;
		}else{	
			newPosition.x += Mathf.Sign(delta) * speed * Time.deltaTime;
		}

		transform.position = newPosition;
	}
}
