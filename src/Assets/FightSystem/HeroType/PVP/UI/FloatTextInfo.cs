// One hit to show over its target: the HP it took, the target's max HP and the kind of hit.
public class FloatTextInfo
{
	public int hitHP;
	public int maxHP;
	public CreatHitFloatTextController.FloatTextType type;

	public FloatTextInfo(int hitHP, int maxHP, CreatHitFloatTextController.FloatTextType type)
	{
		this.hitHP = hitHP;
		this.maxHP = maxHP;
		this.type = type;
	}
}
