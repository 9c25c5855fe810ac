/*
 * Buff that reports the damageSetting value two ways: as a float from getRobberPercentCoin and,
 * truncated, as an int from getRobberCoin. A setting of 12.7 therefore yields 12.7 and 12.
 */
using UnityEngine;

public class DamageS_RobberBuff : DamageSender
{
    public override DamageType damageType
    {
        get { return DamageType.RobberyBuff; }
        set { }
    }

    public override bool negativeDamage
    {
        get { return false; }
        set { }
    }

    public override bool buffType
    {
        get { return true; }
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
