/*
 * Invincibility with no time limit: checkDefenceAttackPercent always reports 1. Each update
 * re-arms startDamage instead of counting down, so nothing in this class ends the effect.
 */
using UnityEngine;

public class DamageS_TutorialInvincible : DamageSender
{
    public override DamageType damageType
    {
        get { return DamageType.Invincible; }
        set { }
    }

    public override bool negativeDamage
    {
        get { return false; }
        set { }
    }

    public override void damageSetting(float damageIndex)
    {
        hitTime = damageIndex;
        startDamage = true;
    }

    public override void onGamePlayUpDate(int frame)
    {
        startDamage = true;
    }

    public override float checkDefenceAttackPercent()
    {
        return 1;
    }
}
