/*
 * Flat form of the percentage effect: the index is truncated and then negated, so 25.8 becomes
 * -25. getNormalDamageValue yields it once per damageSetting and zero afterwards.
 */
using UnityEngine;

public class DamageS_ViolentByAtk : DamageSender
{
    public override DamageType damageType
    {
        get { return DamageType.Violent; }
        set { }
    }
    public override bool negativeDamage
    {
        get { return false; }
        set { }
    }
    public override void damageSetting(float damageIndex)
    {
        hitDamage = -(int)damageIndex;
        startDamage = true;
    }
    public override int getNormalDamageValue()
    {
        if (startDamage)
        {
            startDamage = false;
            return hitDamage;
        }
        else
        {
            return 0;
        }
    }

}
