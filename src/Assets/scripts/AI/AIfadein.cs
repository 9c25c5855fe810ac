/*
 * Fades the person's skeleton from transparent to opaque over 0.3 seconds while the village idle
 * loop plays and dragging is locked. Ending forces full opacity and unlocks dragging, so an early
 * end never leaves the person faded.
 */
using UnityEngine;
using Spine;


[AddComponentMenu("Scripts/AI/AIfadein")]
public class AIfadein : AIbase
{
    const float rate = 0.3f;

    People people;
    SkeletonAnimation sAnim = null;

    float alpha;


    public override void begin(float duration, params object[] param)
    {
        base.begin(duration, param);

        people = slgPeople.people;
        sAnim = people.sAnim;

        alpha = 0;
        sAnim.skeleton.A = 0f;
        sAnim.state.SetAnimation(0, "idle_village", true);
        slgPeople.slgDrager.dragLock = true;
    }

    void Update()
    {
    	if(aiCtrl == null)
    		return;

        alpha += Time.deltaTime / rate;
        sAnim.skeleton.A = alpha;

        if(alpha >= 1)
        {
            ending();
        }
    }

    public override void ending()
    {
        sAnim.skeleton.A = 1;

        slgPeople.slgDrager.dragLock = false;

        base.ending();
    }
}
