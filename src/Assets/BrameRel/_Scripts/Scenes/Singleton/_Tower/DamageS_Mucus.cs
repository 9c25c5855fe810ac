/*
 * Mucus effect that holds movement at zero for the duration given to damageSetting. It adds one to
 * a count on each game update and destroys itself once the count reaches hitTime times gameFrame.
 */
using UnityEngine;

public class DamageS_Mucus : DamageSender
{
    private int time = 0;

    public override DamageType damageType
    {
        get { return DamageType.Mucus; }
        set { }
    }

    public override bool negativeDamage
    {
        get { return true; }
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
        time++;
        if (time >= (int)(hitTime / (1 / PVPGameManager.gameFrame)))
        {
            Destroy(this);
        }
    }

    public override float getMoveSpeedValue()
    {
        return 0;
    }
}
