/*
 * Single percentage effect in which damageSetting stores the negated index, so 0.3 becomes -0.3.
 * getNormalPercentDamageValue returns it on the first call after setting and zero on later calls.
 */
using UnityEngine;

public class DamageS_Violent : DamageSender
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
        hitPercentDamage = -damageIndex;
        startDamage = true;
    }
    public override float getNormalPercentDamageValue()
    {
        if (startDamage)
        {
            startDamage = false;
            return hitPercentDamage;
        }
        else
        {
            return 0;
        }
    }
}
