/*
 * Timed invincibility. damageSetting takes the duration in seconds, and checkDefenceAttackPercent
 * reports 1 throughout. The component destroys itself after that many seconds' worth of updates.
 */
using UnityEngine;

public class DamageS_Invincible : DamageSender
{
    private int time = 0;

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
        time++;
        if (time >= (int)(hitTime / (1 / PVPGameManager.gameFrame)))
        {
            Destroy(this);
        }
    }

    public override float checkDefenceAttackPercent()
    {
        return 1;
    }
}
