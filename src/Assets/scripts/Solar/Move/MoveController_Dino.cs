/*
 * Moves the body along x by the distance its left or right foot has travelled since the last
 * sample, not by a speed. lastPosL and lastPosR hold those samples. moveStop zeroes them, so the
 * next moveToPostion takes fresh samples instead of applying the feet's travel while stopped.
 * moveSpeed only gates movement: at 0 or below, moveToPostion does nothing.
 */
using UnityEngine;

public class MoveController_Dino : MonoBehaviour , IMoveController
{
	public	float	moveSpeedMax		=		0;
  
	private	float	moveSpeed			=		0;
	
	public	Vector3	moveTargetPostion	=		new Vector3();
	
	public	Transform	leftFeet;
	public	Transform	rightFeet;
	
	private float lastPosL = 0;
	private float lastPosR = 0;
	
	void Start()
	{ 
		lastPosL = leftFeet.position.x;
		lastPosR = rightFeet.position.x;
		moveSpeed =  moveSpeedMax;
	}
	
	void Update()
	{
	}
	
	public void moveStop ()
	{
		lastPosL = 0;
		lastPosR = 0;
	}

	public void move ()
	{

	}

	public void moveToTarget ( object target)
	{
		Transform	trans = target as Transform;
		moveToPostion(trans.position);
	}


	public void moveToPostion (Vector3 targetPosition)
	{
		if(moveSpeed <= 0) return;
		
		if(lastPosL ==0 && lastPosR ==0)
		{
			lastPosL = leftFeet.position.x;
			lastPosR = rightFeet.position.x;
		}
			
		Vector3	pos = transform.position;
		
		moveTargetPostion = targetPosition;
		float movePosition = 0;

			
		// Uses the left foot's shift when it moved toward negative x, otherwise the right foot's
		// shift. Example: a left foot going from 1.0 to 0.9 gives -0.1, and subtracting that moves
		// the body 0.1 toward positive x.
		if(leftFeet.position.x - lastPosL <0)
		{
			movePosition = leftFeet.position.x - lastPosL;
		}else{
			movePosition = rightFeet.position.x - lastPosR;
		}
			
		if(moveTargetPostion.x - transform.position.x <  movePosition)
		{
			pos = transform.position;
			pos.x = moveTargetPostion.x;
			transform.position = pos;
			
			lastPosL = transform.position.x;
			lastPosR = transform.position.x;			
		}
		else
		{			
			pos = transform.position - Vector3.right * movePosition;
			transform.position = pos;
			
			lastPosL = leftFeet.position.x;
			lastPosR = rightFeet.position.x;
		}
	}
	
	public void shockMoveBack(Vector3 targetPosition)
	{
		Vector3	pos = transform.position;
		moveTargetPostion = targetPosition;
		pos = transform.position + targetPosition.x * Vector3.left ;
		transform.position = pos;
		lastPosL = leftFeet.position.x;
		lastPosR = rightFeet.position.x;		

	}	

	public void setMoveSpeed (float speed)
	{
		moveSpeed = speed;
	}
	
	public	void setMoveSpeedPercentage (float speed)
	{		
		moveSpeed = moveSpeedMax * speed;
	}	
	
	public void stop ()
	{}
	
	public void pause()
	{}
		
}
