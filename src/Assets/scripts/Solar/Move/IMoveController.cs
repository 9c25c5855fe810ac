using UnityEngine;

// The movement of a battle actor (MoveController_*), slowed or pushed back by DamageController.
public interface IMoveController
{
	void setMoveSpeedPercentage(float speed);
	void shockMoveBack(Vector3 targetPosition);
}
