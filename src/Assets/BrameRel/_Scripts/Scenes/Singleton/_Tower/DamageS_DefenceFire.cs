/*
 * Defence against fire, reported with defenceAttackType 1. checkDefenceAttackPercent returns the
 * percentage set through damageSetting. The per-frame update is left empty, so this class sets no
 * expiry for the effect.
 */
using UnityEngine;

public class DamageS_DefenceFire : DamageSender
{
    public override DamageType damageType
    {
        get { return DamageType.Fire; }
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

    public override void onGamePlayUpDate(int frame)
    {
        
    }

    public override float checkDefenceAttackPercent()
    {
        return hitPercentDamage;
    }

}
