/*
 * Stacking curse that lowers attack by hitPercentDamage for each stack. The stack count follows
 * how many actors are in pvpAttackStartActorList, capped by hitTime, which here serves as the
 * stack limit. Whenever that list changes (a new source, a source dying, a source being
 * destroyed), restDamage recounts, and the component removes itself once no source remains.
 */
using System.Collections.Generic;
using UnityEngine;

public class DamageS_CurseSoldier : DamageSender
{
    private int stackNumber = 1;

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
        get { return 2; }
        set { }
    }

    public override void damageSetting(float damageIndex)
    {
        hitPercentDamage = damageIndex;
    }

    public override void damageTimeSetting(float time)
    {
        hitTime = time;
    }


    public override float getAttackIncreaseValue()
    {
        // Negated so the result reads as a reduction: 0.1 with 3 stacks gives -0.3.
        return hitPercentDamage * stackNumber * -1;
    }

    protected override void onSetDamagePVPActor()
    {
        restDamage();
    }

    public override void onPVPAttackStartActorDead(GameObject obj)
    {
        PVPActor p_AS = obj.GetComponent<PVPActor>();
        pvpAttackStartActorList.Remove(p_AS);
        restDamage();
    }

    public override void onPVPAttackStartActorDestroy(GameObject obj)
    {
        base.onPVPAttackStartActorDestroy(obj);
        restDamage();
    }

    public override void restDamage()
    {
        stackNumber = pvpAttackStartActorList.Count;
        // hitTime is truncated to an int before the comparison, so a limit of 4.9 caps the stacks
        // at 4.
        stackNumber = stackNumber > (int)hitTime ? (int)hitTime : stackNumber;

        if (stackNumber == 0)
        {
            Destroy(this);
        }
    }
}
