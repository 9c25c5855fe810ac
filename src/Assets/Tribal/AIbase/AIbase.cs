/*
 * Base for tribe-member AI components that sit beside SLGpeople. begin finds the shared managers
 * on the Managers object, caches SLGpeople and its AIcontroller, stores duration and param, then
 * calls applyMood. Subclasses call base.begin first and read their own arguments from param
 * afterwards. ending hands control to the controller's next AI and removes this component.
 */
using UnityEngine;

public abstract class AIbase : MonoBehaviour {
    protected HouseManager houseManager;
    protected SLGtribalManager slgTribalManager;
    protected SLGHouseManager slgHouseManager;
    protected PeopleManager peopleManager;
    protected SLGpeopleManager slgPeopleManager;
    protected SLGpeople slgPeople;
    protected AIcontroller aiCtrl;

    protected float duration;
    protected object[] param;
    protected float timer;

    public virtual void begin(float duration, params object[] param)
    {
        // If no Managers object exists, the manager fields stay null; slgPeople and aiCtrl are
        // still set.
        GameObject managers = GameObject.Find("Managers");
        if (managers != null)
        {
            houseManager = managers.GetComponent<HouseManager>();
            slgTribalManager = managers.GetComponent<SLGtribalManager>();
            slgHouseManager = managers.GetComponent<SLGHouseManager>();
            peopleManager = managers.GetComponent<PeopleManager>();
            slgPeopleManager = managers.GetComponent<SLGpeopleManager>();
        }
        slgPeople = GetComponent<SLGpeople>();
        aiCtrl = slgPeople.aiCtrl;

        this.duration = duration;
        this.param = param;

        // Called last, so overrides can use aiCtrl, but it runs before any subclass code that
        // follows base.begin.
        applyMood();
    }

    protected virtual void applyMood()
    {
        aiCtrl.updateMoods();
    }

    public virtual string getGossipGroupName()
    {
        // Defaults to the concrete class name.
        return GetType().Name;
    }

    public virtual void ending()
    {
        aiCtrl.nextAI();
        // Destroy takes effect at the end of the frame, so code after an ending call in the same
        // method still runs.
        Destroy(this);
    }

    protected void faceToTarget(Transform target)
    {
        faceToTarget(target, Vector3.zero);
    }

    protected void faceToTarget(Transform target, Vector3 offset)
    {
        faceToTarget(target.transform.position + offset);
    }

    protected void faceToTarget(Vector3 position)
    {
        // Flips the sign of the parent's x scale while keeping its size. A scale of 1.5 becomes
        // -1.5 when the target is to the left, and stays 1.5 otherwise.
        Vector3 scale = transform.parent.localScale;
        if (position.x < transform.position.x)
        {
            scale.x = Mathf.Abs(scale.x) * -1f;
        }
        else
        {
            scale.x = Mathf.Abs(scale.x);
        }
        transform.parent.localScale = scale;
    }
}
