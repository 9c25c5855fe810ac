/*
 * Fades the person out over 0.3 seconds with dragging locked. At zero alpha it removes them from
 * the tribe list, when a people manager exists, and destroys the whole person object instead of
 * calling ending.
 */
using UnityEngine;
using Spine;


[AddComponentMenu("Scripts/AI/AIfadeout")]
public class AIfadeout : AIbase
{
    const float rate = 0.3f;


    People people;
    SkeletonAnimation sAnim = null;

    float alpha;


    public override void begin(float duration, params object[] param)
    {
        base.begin(duration, param);

        people = slgPeople.people;
        slgPeople.slgDrager.dragLock = true;
        sAnim = people.sAnim;

        alpha = 1;
    }

    void Update()
    {
        if(aiCtrl == null)
            return;

        alpha -= Time.deltaTime / rate;
        sAnim.skeleton.A = alpha;

        if(alpha <= 0)
        {
            if(slgPeopleManager != null)
            {
                slgPeopleManager.peopleInTribe.Remove(people);
            }

            Object.Destroy(people.gameObject);
        }
    }
}
