using UnityEngine;

// A point on an actor (soldier, dino, house) where an effect appears: when the actor's animation event, or a message,
// has this maker's effect name, a copy of the effect prefab is made here and removed after its life time.
public class EffectMaker : MonoBehaviour
{
	public string effectName;
	public Transform effectPrefab;
	public float lifeTime = 2f;

	public void effectMakeWithName(string name)
	{
		if (effectPrefab == null || string.IsNullOrEmpty(effectName) || name != effectName)
			return;
		Transform effect = Instantiate(effectPrefab, transform.position, transform.rotation) as Transform;
		Destroy(effect.gameObject, lifeTime);
	}
}
