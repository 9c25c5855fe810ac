/*
 * One-shot ten-arrows damage. The index is truncated to an int and armed by damageSetting.
 * getTenArrowsDamageValue returns it once and zero on later calls, until damageSetting runs again.
 */
using UnityEngine;

public class DamageS_TenArrowsShot : DamageSender
{
    public override DamageType damageType
    {
        get { return DamageType.TenArrowsShot; }
        set { }
    }

    public override bool negativeDamage
    {
        get { return true; }
        set { }
    }

    public override void damageSetting(float damageIndex)
    {
        startDamage = true;
        hitDamage = (int)damageIndex;
    }

    public override int getTenArrowsDamageValue()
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
