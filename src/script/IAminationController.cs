// The animations of a battle actor (AnimationC_*), played by DamageController with the damage that shows on it.
public interface IAminationController
{
	void playAttackAnimation(DamageType _type);
	void playRunAnimation(DamageType _type);
	void playIdleAnimation(DamageType _type);
	void playDeadAnimation(DamageType _type);
	void playRestreatAfterDeadAnimation(DamageType _type);
	void playRetreatAnimation(DamageType _type);
	void playVictoryAnimation(DamageType _type);
	void playSkillAnimation(DamageType _type);
	void setAnimationSpeed(float speed);
}
