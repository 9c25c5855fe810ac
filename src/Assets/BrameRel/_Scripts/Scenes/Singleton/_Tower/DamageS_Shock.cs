/*
 * Knock-back effect in which damageSetting sets a backward distance. For a fixed 0.3 seconds,
 * getMoveSpeedValue returns that distance spread over the frames, and then the component destroys
 * itself.
 */
using UnityEngine;

public class DamageS_Shock : DamageSender
{
    private int time = 0;
    private float atkTimer = 0.3f;
    private float backrange = -10;

    public override DamageType damageType
    {
        get { return DamageType.Shock; }
        set { }
    }

    public override bool negativeDamage
    {
        get { return true; }
        set { }
    }

    public override void damageSetting(float damageIndex)
    {
        backrange = -damageIndex;
        hitDamage = 0;
        startDamage = true;
        hitTime = atkTimer;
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
        // A distance of 6 gives -6 / 0.3 = -20 per second, or about -0.67 per update at gameFrame
        // 30.
        return (backrange / atkTimer) / PVPGameManager.gameFrame;
    }
}
