/*
 * Ten-arrows-shot defence of defenceAttackType 2. damageSetting stores a percentage, and
 * checkDefenceAttackPercent returns it unchanged. This class overrides no per-frame update, so its
 * lifetime rests with the base class.
 */
using UnityEngine;

public class DamageS_DefenceTenArrowsShotPercent : DamageSender
{
    public override DamageType damageType
    {
        get { return DamageType.TenArrowsShot; }
        set { }
    }

    public override int defenceAttackType
    {
        get { return 2; }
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
