/*
 * Robbery effect that reports the damageSetting value both as a float percentage and as a
 * truncated integer coin count. It does not override buffType.
 */
using UnityEngine;

public class DamageS_RobberCoin : DamageSender
{
    public override DamageType damageType
    {
        get { return DamageType.Robbery; }
        set { }
    }

    public override bool negativeDamage
    {
        get { return false; }
        set { }
    }

    public override void damageSetting(float damageIndex)
    {
        hitPercentDamage = damageIndex;
        hitDamage = (int)damageIndex;
    }

    public override float getRobberPercentCoin()
    {
        return hitPercentDamage;
    }

    public override int getRobberCoin()
    {
        return hitDamage;
    }
}
