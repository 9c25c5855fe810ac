/*
 * One-shot rock damage. damageSetting truncates the index to an int and arms startDamage.
 * getRockDamageValue returns it on the first call only and zero afterwards, until damageSetting is
 * called again.
 */
using UnityEngine;

public class DamageS_Rock : DamageSender
{
    public override DamageType damageType
    {
        get { return DamageType.Rock; }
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

    public override int getRockDamageValue()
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
