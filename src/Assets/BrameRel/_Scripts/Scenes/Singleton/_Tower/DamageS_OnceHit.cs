/*
 * Single normal hit whose index is truncated to an integer. getNormalDamageValue returns it on the
 * first call after damageSetting and zero on every later call, so the hit is counted once.
 */
using UnityEngine;

public class DamageS_OnceHit : DamageSender
{
    public override DamageType damageType
    {
        get { return DamageType.Normal; }
        set { }
    }

    public override bool negativeDamage
    {
        get { return false; }
        set { }
    }

    public override void damageSetting(float damageIndex)
    {
        startDamage = true;
        hitDamage = (int)damageIndex;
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
