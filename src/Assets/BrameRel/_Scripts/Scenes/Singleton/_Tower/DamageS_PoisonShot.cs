/*
 * Poison over time. damageSetting stores the amount for each tick, and damageTimeSetting stores
 * the duration. Every gameFrame updates, startDamage is re-armed so getPoisonShotDamageValue
 * yields the amount once. After hitTime seconds the component destroys itself, and restDamage
 * restarts that clock.
 */
using UnityEngine;

public class DamageS_PoisonShot : DamageSender
{
    private int timer = 0;

    public override DamageType damageType
    {
        get { return DamageType.PoisonShot; }
        set { }
    }

    public override bool negativeDamage
    {
        get { return true; }
        set { }
    }

    public override int damageWillBeReset
    {
        get { return 1; }
        set { }
    }

    public override void damageSetting(float damageIndex)
    {
        hitPercentDamage = damageIndex;
        startDamage = true;
    }

    public override void damageTimeSetting(float time)
    {
        hitTime = time;
    }
    public override void onGamePlayUpDate(int frame)
    {
        timer++;
        // With gameFrame 30 this re-arms at updates 30, 60 and 90, while the first tick comes from
        // damageSetting arming startDamage.
        if (timer % (int)PVPGameManager.gameFrame == 0)
        {
            startDamage = true;
        }

        if (timer >= (int)(hitTime / (1 / PVPGameManager.gameFrame)))
        {
            Destroy(this);
        }
    }

    public override float getPoisonShotDamageValue()
    {
        if (startDamage)
        {
            startDamage = false;
            return hitPercentDamage;
        }
        else
        {
            return 0;
        }
    }

    public override void restDamage()
    {
        timer = 0;
    }
}
