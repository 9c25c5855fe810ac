// The look of a buff on its target: an ability effect that lasts as long as the buff, i.e. until its DamageSender goes.
public class BuffEffectController : AbilityEffectController
{
	void Awake()
	{
		// Set in Awake, so it already holds when this object's Start runs.
		destroyWithDamageSender = true;
	}
}
