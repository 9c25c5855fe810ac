// The animation that DamageController.sendAnimationType asks of an attacker's IAminationController.
public enum AttackerAnimationState
{
	/// <summary>
	/// Reordering changes the members' int values (attack is 0, skill is 7).
	/// </summary>
	attack,
	walk,
	idle,
	dead,
	deadRetreat,
	retreat,
	victory,
	skill,
}
