/*
 * Curse debuff that lowers attack. damageSetting stores the given index negated, and
 * getAttackIncreaseValue reports that value, while damageTimeSetting sets the duration in seconds.
 * Each update adds one to a count, and the component destroys itself when the count reaches
 * hitTime times gameFrame; restDamage starts that count over.
 */
using UnityEngine;

public class DamageS_Curse : DamageSender
{
    private int timer = 0;
    public override DamageType damageType
    {
        get { return DamageType.Curse; }
        set { }
    }

    public override bool negativeDamage
    {
        get { return true; }
        set { }
    }

    public override int damageWillBeReset
    {
        get { return 3; }
        set { }
    }
    
    public override void damageSetting(float damageIndex)
    {
        // A setting of 0.2 becomes -0.2, so the reported value reads as a reduction.
        hitPercentDamage = damageIndex * -1;
    }

    public override void damageTimeSetting(float time)
    {
        hitTime = time;
    }

    public override void onGamePlayUpDate(int frame)
    {
        timer++;
        if (timer >= (int)(hitTime / (1 / PVPGameManager.gameFrame)))
        {
            Debug.Log("D");
            Destroy(this);
        }
    }

    public override float getAttackIncreaseValue()
    {
        return hitPercentDamage;
    }

    public override void restDamage()
    {
        timer = 0;
        Debug.Log("Curse restDamage");
    }


}
