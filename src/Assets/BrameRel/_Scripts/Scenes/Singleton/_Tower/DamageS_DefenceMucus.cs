/*
 * Defence against mucus, reported as defenceAttackType 1. The value passed to damageSetting is
 * stored as hitPercentDamage and returned as it is by every checkDefenceAttackPercent call.
 */
using UnityEngine;

public class DamageS_DefenceMucus : DamageSender
{
    public override DamageType damageType
    {
        get { return DamageType.Mucus; }
        set { }
    }

    public override int defenceAttackType
    {
        get { return 1; }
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
    }
    public override float checkDefenceAttackPercent()
    {
        return hitPercentDamage;
    }
}
