/*
 * Concussive-shot effect that holds its target in place. While attached it reports zero move speed
 * and zero animation speed. restDamage restarts its countdown from the current update.
 */
using UnityEngine;

public class DamageS_ConcussiveHouse : DamageSender
{
    private int timer = 0;

    public override DamageType damageType
    {
        get { return DamageType.ConcussiveShot; }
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
        hitTime = damageIndex;
        hitDamage = 0;
        startDamage = true;
    }

    public override void onGamePlayUpDate(int frame)
    {
        timer++;
        // Seconds times frames per second: hitTime 2 at gameFrame 30 gives 60 updates before the
        // component destroys itself.
        if (timer >= (int)(hitTime / (1 / PVPGameManager.gameFrame)))
        {
            Destroy(this);
        }
    }

    public override float getMoveSpeedValue()
    {
        return 0;
    }

    public override float getAnimationSpeedValue()
    {
        return 0;
    }

    public override void restDamage()
    {
        timer = 0;
    }
}
