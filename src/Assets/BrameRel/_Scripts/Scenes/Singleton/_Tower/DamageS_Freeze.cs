/*
 * Freeze slow whose non-negative factor from damageSetting is reported as both move speed and
 * animation speed. It lasts hitTime seconds, counted in game updates, and then the component
 * destroys itself.
 */
using UnityEngine;

public class DamageS_Freeze : DamageSender
{
    private int time = 0;
    public override DamageType damageType
    {
        get { return DamageType.Freeze; }
        set { }
    }

    public override bool negativeDamage
    {
        get { return true; }
        set { }
    }

    public override void damageSetting(float damageIndex)
    {
        // Negative input is clamped to zero, so neither reported speed value falls below zero.
        if (damageIndex < 0)
        {
            damageIndex = 0;
        }
        hitPercentDamage = damageIndex;
        startDamage = true;
    }

    public override void damageTimeSetting(float time)
    {
        hitTime = time;
    }

    public override void onGamePlayUpDate(int frame)
    {
        time++;
        // hitTime 1.5 at gameFrame 30 ends the effect after 45 updates.
        if (time >= (int)(hitTime / (1 / PVPGameManager.gameFrame)))
        {
            Destroy(this);
        }
    }
    public override float getMoveSpeedValue()
    {
        return hitPercentDamage;
    }

    public override float getAnimationSpeedValue()
    {
        return hitPercentDamage;
    }
}
