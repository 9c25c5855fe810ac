// What takes the hits of a DamageController (its GetComponents<IHitTarget>()).
public interface IHitTarget
{
	void onHit(int damage, CreatHitFloatTextController.FloatTextType type);
}
