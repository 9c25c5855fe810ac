/*
 * Buff, marked by buffType, that raises outgoing damage by the percentage given to damageSetting.
 * It keeps no timer and its per-frame update is empty, so nothing in this class ends the effect.
 */
using UnityEngine;

public class DamageS_DamageIncreaseBuff : DamageSender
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

    public override bool buffType
    {
        get { return true; }
        set { }
    }

    public override void damageSetting(float damageIndex)
    {
        hitPercentDamage = damageIndex;
    }

    public override void onGamePlayUpDate(int frame)
    {

    }

    public override float getDamageIncreaseValue()
    {
        return hitPercentDamage;
    }
}
