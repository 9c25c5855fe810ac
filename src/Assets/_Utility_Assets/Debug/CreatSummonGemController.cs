using UnityEngine;

// The summon gem that falls out of the destroyed totem (AnimationC_SummonGem): type 1 one the attacker gains,
// 2 one that breaks (the attacker's gems are full), 0 none (the defender has none, or not a PvP battle).
public class CreatSummonGemController : MonoBehaviour
{
	public Transform summonGem;
	public float eruptSpeed = 4f;
	public int type = 0;

	public void creatsummonGem()
	{
		if (type == 0)
		{
			return;
		}
		Transform gem = Instantiate(summonGem, transform.position, Quaternion.identity) as Transform;
		gem.GetComponent<AnimationC_SummonGem>().setSummonGemType(type);
		gem.GetComponent<Rigidbody2D>().velocity = new Vector2(0, eruptSpeed);
	}
}
