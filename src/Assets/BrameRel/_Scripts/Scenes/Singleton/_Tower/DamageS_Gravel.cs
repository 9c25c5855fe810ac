/*
 * One-shot gravel damage. The index is truncated to an int and armed by damageSetting.
 * getGravelDamageValue returns it once and zero on every later call, until damageSetting runs
 * again.
 */
using UnityEngine;

public class DamageS_Gravel : DamageSender
{
    public override DamageType damageType
    {
        get { return DamageType.Gravel; }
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
    public override int getGravelDamageValue()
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
