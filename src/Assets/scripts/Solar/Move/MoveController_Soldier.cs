/*
 * Moves a unit along x toward a target by a fixed distance per game step. That distance comes from
 * moveSpeedMax and PVPGameManager.gameFrame and is scaled by moveSpeedPercentage. move only
 * advances toward positive x, while moveToPostion goes either way. Both snap to the target x once
 * the gap is smaller than one unscaled step.
 */
using UnityEngine;

public class MoveController_Soldier : MonoBehaviour, IMoveController {
	public	float	moveSpeedMax		=		0;
	
	public	Vector3	moveTargetPostion	=		new Vector3();
	
	private string _s = "Soldier Move :";
	private string _st = "Soldier Start Point :";
	
	private float moveSpeedPercentage = 1;
	
	void Start()
	{ 
		_st = _st +" " + transform.position.x.ToString() + " ||" ;
	}
	
	void Update() {

	}
	
	void OnDestroy()
	{
	}
	
	public void onGamePlayUpDate(int frame)
	{
	}
	
	
	public	void move()
	{
		Vector3	pos = transform.position;
		
		if(moveTargetPostion.x - transform.position.x <  everyFramSpeed())
		{			
			pos = transform.position;
			pos.x = moveTargetPostion.x;
			transform.position = pos;		
			
		}
		else
		{
			pos = transform.position + everyFramSpeed() * moveSpeedPercentage * Vector3.right;
			transform.position = pos;
		}
	}
	
	
	//移动方法
	public	void moveToTarget(object target )
	{
		Transform	trans = target as Transform;
		
		moveToPostion(trans.position);
	}
	
	public void moveToPostion(Vector3 targetPosition)
	{
		Vector3	pos = transform.position;
		
		moveTargetPostion = targetPosition;
		
		if(Mathf.Abs(moveTargetPostion.x - transform.position.x) < everyFramSpeed())
		{
			pos = transform.position;
			pos.x = moveTargetPostion.x;
			transform.position = pos;
		}
		else if(moveTargetPostion.x > transform.position.x)
		{
			pos = transform.position  + everyFramSpeed() * moveSpeedPercentage * Vector3.right ;
			transform.position = pos;
		}else{
			pos = transform.position - everyFramSpeed() * moveSpeedPercentage * Vector3.right ;
			transform.position = pos;
		}
		
		_s = _s +" "+ transform.position.x.ToString() + ",";
		
	}
	
	/// <summary>
	/// Steps a fixed 0.08 toward negative x; targetPosition is only recorded.
	/// </summary>
	public void moveBackPostion(Vector3 targetPosition)
	{
		Vector3	pos = transform.position;
		moveTargetPostion = targetPosition;
		pos = transform.position + 0.08f * Vector3.left ;
		transform.position = pos;
		
		_s = _s +" "+ transform.position.x.ToString() + ",";
	}
	
	public void shockMoveBack(Vector3 targetPosition)
	{
		Vector3	pos = transform.position;
		moveTargetPostion = targetPosition;
		// Here targetPosition.x is a distance pushed toward negative x, not a position.
		pos = transform.position + targetPosition.x * Vector3.left ;
		transform.position = pos;
	}	
	
	public	void setMoveSpeed (float speed)
	{		
		// Changes the base speed, so everyFramSpeed changes with it.
		moveSpeedMax = speed;
	}
	
	public	void setMoveSpeedPercentage(float speed)
	{
		moveSpeedPercentage = speed;
	}
	
	/// <summary>
	/// Distance per game step. Example: a moveSpeedMax of 3 with a gameFrame of 30 gives 0.1, or
	/// 0.05 after scaling by a percentage of 0.5.
	/// </summary>
	private float everyFramSpeed()
	{
		return moveSpeedMax * ( 1f / PVPGameManager.gameFrame);
	}
	
	
	//方法空实现
	public	void stop()
	{}
	
	public	void pause()
	{}
	

}
