/*
 * Sets divertDamageToDino on itself in Start and reports a defence percentage for a limited time.
 * Here damageSetting receives the duration in seconds, while damageTimeSetting receives the
 * percentage.
 */
using UnityEngine;

public class DamageS_DivertDamageToDino : DamageSender
{
    private int timer = 0;
    public override DamageType damageType
    {
        get { return DamageType.DivertDamageToDino; }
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

    public override void damageTimeSetting(float damage)
    {
        hitPercentDamage = damage;
    }


    public override float checkDefenceAttackPercent()
    {
        return hitPercentDamage;
    }
    /// <summary>
    /// Counts updates and destroys the component once hitTime seconds have passed at gameFrame
    /// updates per second: 3 seconds at 30 gives 90 updates.
    /// </summary>
    public override void onGamePlayUpDate(int frame)
    {

        timer++;
        if (timer >= (int)(hitTime / (1 / PVPGameManager.gameFrame)))
        {
            Destroy(this);
        }

    }
    void Start()
    {
        this.divertDamageToDino = true;
    }
}
