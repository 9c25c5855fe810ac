/*
 * Drives a single ability visual effect in PVP. On start it either registers with the game
 * manager's effect creator or destroys itself, hooks Spine callbacks on one skeleton or on a list
 * of skeletons, and reparents itself under the hit target or the AbilityLayer object.
 * onGamePlayUpDate advances the skeletons by a fixed step per call rather than by frame time.
 * Spine and Animator events then raise the attack message and decide when to switch animations or
 * destroy the object. An optional link to a damage sender ends the effect when that sender is
 * destroyed.
 */
using UnityEngine;
using System.Collections.Generic;
using Spine;
[RequireComponent(typeof(Animator))]
public class AbilityEffectController : MonoBehaviour {
    #region    
    public Animator animator;
    public SkeletonFixedAnimation sAnim;
    public List<SkeletonFixedAnimation> skeletonAnimsList = new List<SkeletonFixedAnimation>();
    ExposedList<Spine.Animation> skeletonAnimations;
    public VoidDelegate abilityEffectyDelegate;
    public bool loopAbility;
    public bool destroyWithDamageSender;
    PVPGameManager pvpGameManager;

    string sAnimName;
    #endregion

    /// <summary>
    /// Set after onPatternAttack is sent; the Spine event handler and attack() check it so that
    /// they send the message only once.
    /// </summary>
    bool isAttack = false;

    /// <summary>
    /// When set, the effect is parented to this transform instead of the AbilityLayer object.
    /// </summary>
    protected Transform attackTarget; //attack

    void Start()
    {
        abilityEffectSet();
        layerSet();
        // Passes 0 to any playSFX receiver on this object and raises no error if there is none.
        SendMessage("playSFX", 0, SendMessageOptions.DontRequireReceiver); //don't require sfx
    }

    /// <summary>
    /// Reparents at once, so a call after Start moves the effect onto the new target.
    /// </summary>
    public virtual void setHitTarget(Transform target) {
        attackTarget = target;
        layerSet();
    }

    protected virtual void layerSet() {
        Transform layer =
            attackTarget != null ? attackTarget : GameObject.Find("AbilityLayer").transform;
        transform.parent = layer;

        // Keeps the local x and y but fixes z at -0.01 relative to the new parent.
        Vector3 vec = new Vector3(transform.localPosition.x, transform.localPosition.y, -0.01f);
        transform.localPosition = vec;
    }

    /// <summary>
    /// Destroy is deferred to the end of the frame, so after the early returns here Start still
    /// goes on to run layerSet.
    /// </summary>
    protected void abilityEffectSet() {
        pvpGameManager = PVPGameManager.getRuntime();
		if (pvpGameManager != null)
        {
            if (pvpGameManager.pvpEffectCreateManager.stopEffectCtreat)
            {
                Destroy(gameObject);
                return;
            }
            pvpGameManager.pvpEffectCreateManager.creatEffect(this);
        }
        else
        {
            Destroy(gameObject);
            return;
        }
        // Falls back to components on this object when the inspector fields are empty;
        // RequireComponent ensures an Animator is present.
        if(animator == null){
          animator = GetComponent<Animator>();
        }
        if (sAnim == null)
        {
            sAnim = GetComponent<SkeletonFixedAnimation>();
        }
        if (sAnim != null)
        {
            // Caches the animation list; later handlers pick index 0 or 1 from it when it has more
            // than two entries.
            skeletonAnimations = sAnim.skeleton.Data.Animations;
            sAnim.state.Event += onSpineEvent;
            sAnim.state.Complete += onSpineEndEvent;
            sAnim.state.Start += onSpineStartEvent;
            sAnimName = sAnim.state.ToString();
        }

        if (skeletonAnimsList.Count != 0)
        {
            for (int i = 0; i < skeletonAnimsList.Count; i++)
            {
                var skeletonAnim = skeletonAnimsList[i];
                var skeletonAnimationss = skeletonAnim.skeleton.Data.Animations;
                // Each listed skeleton loops its last animation on the track equal to its list
                // index. For example, the second skeleton with animations A, B, C loops C on track
                // 1, which lets trackIndex in the handlers map back to this list.
                var skeletonAnimName = skeletonAnimationss.Items[skeletonAnimationss.Count-1].Name;
                skeletonAnim.state.SetAnimation(i, skeletonAnimName, true);
                skeletonAnim.state.Event += onSpineEvent;
                skeletonAnim.state.Complete += onSpineEndEvent;
                skeletonAnim.state.Start += onSpineStartEvent;
            }
        }
    }

    /// <summary>
    /// Notifies the delegate with this object on every destruction path, including the early
    /// destroys in abilityEffectSet.
    /// </summary>
    void OnDestroy() {
    if (abilityEffectyDelegate != null)
            abilityEffectyDelegate (this.gameObject);
    }

    /// <summary>
    /// Advances by a fixed 1/gameFrame step per call whatever the argument, so with a gameFrame of
    /// 30 each call moves 1/30 of a second.
    /// </summary>
    public void onGamePlayUpDate(int fram)
    {
      if (sAnim != null)
      {
          sAnim.Update(1f / PVPGameManager.gameFrame);
      }
      else if (skeletonAnimsList.Count != 0)
      {
          foreach (SkeletonFixedAnimation skeletonAnim in skeletonAnimsList)
          {
              skeletonAnim.Update(1f / PVPGameManager.gameFrame);
          }
      }
      else
      {
        // With no skeletons, an Animator-driven effect is left to its animation events. Any other
        // effect sends the attack message and removes itself on the first call.
        if(animator != null) return;
        SendMessage("onPatternAttack", SendMessageOptions.DontRequireReceiver);
        isAttack = true;
        Destroy(gameObject);

      }
    }


    ////////////////////////////////////// spine method //////////////////////////////////////
    public virtual void onSpineEvent(AnimationState state, int trackIndex, Spine.Event e)
    {


        // Matches any event whose string form contains "attack"; later matches are ignored once
        // isAttack is set.
        if (e.ToString().Contains("attack") && !isAttack)
        {
            SendMessage("onPatternAttack", SendMessageOptions.DontRequireReceiver);
            isAttack = true;
        }
    }

    /// <summary>
    /// Runs on every Spine completion. With loopAbility off, a skeleton with more than two
    /// animations switches to its first animation and loops; every other case destroys the object.
    /// </summary>
    public void onSpineEndEvent(AnimationState state, int trackIndex, int loopCount)
    {
        // Destroy is deferred, so the checks below still run in this same call.
        if (state.ToString().Contains("end"))
        {
            Destroy(gameObject);
        }

        if (!loopAbility)
        {
            if (sAnim != null)
            {
                if (skeletonAnimations.Count > 2)
                {
                    sAnimName = skeletonAnimations.Items[0].Name;
                    sAnim.state.SetAnimation(0, sAnimName, true);
                    return;
                }
                else
                {
                    Destroy(gameObject);
                }
            }
            else if (skeletonAnimsList.Count != 0)
            {
                // trackIndex picks the skeleton because each list entry was started on the track
                // that matches its index.
                var skeletonAnim = skeletonAnimsList[trackIndex];
                var skeletonAnimationss = skeletonAnim.skeleton.Data.Animations;
                if (skeletonAnimationss.Count > 2)
                {
                    var skeletonAnimName = skeletonAnimationss.Items[0].Name;
                    skeletonAnim.state.SetAnimation(trackIndex, skeletonAnimName, true);
                    return;
                }
                else
                {
                    Destroy(gameObject);
                }
            }
            else
                Destroy(gameObject);
        }

        // A completion whose state string contains "start" moves the skeleton to its second
        // animation (index 1) in a loop. With two or fewer animations the object is destroyed
        // instead.
        if (state.ToString().Contains("start"))
        {
            if (sAnim != null)
            {
                if (skeletonAnimations.Count > 2)
                {
                    sAnimName = skeletonAnimations.Items[1].Name;
                    sAnim.state.SetAnimation(0, sAnimName, true);
                }
                else
                {
                    Destroy(gameObject);
                }
            }
            else if (skeletonAnimsList.Count != 0)
            {
                var skeletonAnim = skeletonAnimsList[trackIndex];
                var skeletonAnimationss = skeletonAnim.skeleton.Data.Animations;
                if (skeletonAnimationss.Count > 2)
                {
                    var skeletonAnimName = skeletonAnimationss.Items[1].Name;
                    skeletonAnim.state.SetAnimation(trackIndex, skeletonAnimName, true);
                }
                else
                {
                    Destroy(gameObject);
                }
            }
            else
                Destroy(gameObject);
        }
    }

    public void onSpineStartEvent(AnimationState state, int trackIndex)
    {

    }

    public void setLoopTime(float time)
    {
    }



    #region 애니메이션 이벤트
    public void startStepEnd()
    {

    }

    public void endStepEnd()
    {
        Destroy(gameObject);
    }
    /// <summary>
    /// Sets the LoopOver parameter only when loopAbility is off.
    /// </summary>
    public void loopSetpEnd()
    {
        if (!loopAbility)
        {
            animator.SetBool("LoopOver", true);
        }
    }
    /// <summary>
    /// Unlike loopSetpEnd, this method and stopLoop set LoopOver whatever loopAbility is, and they
    /// skip it when there is no Animator.
    /// </summary>
    public void hitTarget()
    {
        if (animator != null)
        {
            animator.SetBool("LoopOver", true);
        }
    }

    public void stopLoop()
    {
        if (animator != null)
        {
            animator.SetBool("LoopOver", true);
        }
    }

    /// <summary>
    /// Sends onPatternAttack unless a Spine event or an earlier call already did.
    /// </summary>
    public void attack()
    {
        if (!isAttack) {
            SendMessage("onPatternAttack", SendMessageOptions.DontRequireReceiver);
            isAttack = true;
        }
    }
    #endregion

    /// <summary>
    /// Subscribes only for effects marked destroyWithDamageSender; the handler unsubscribes itself
    /// after its first call.
    /// </summary>
    public void setDamageSenderDestoryDelegate(DamageSender damageSender) {
        if (destroyWithDamageSender) {
            damageSender.damageDestroyDelegate += damageSenderDestroyDelegate;
        }
    }

    public void damageSenderDestroyDelegate(DamageSender damageSender) {
        damageSenderDestroy(false);
        damageSender.damageDestroyDelegate -= damageSenderDestroyDelegate;
    }

    /// <summary>
    /// Passing false, as the delegate does, replays the first animation instead of destroying the
    /// effect when more than two animations exist. With true the object is destroyed, but the
    /// switch below still runs in this frame because Destroy is deferred.
    /// </summary>
    public void damageSenderDestroy(bool destory = false) {
        if (destroyWithDamageSender) {
            if (destory) Destroy(gameObject);

            if (sAnim != null)
            {
                if (skeletonAnimations.Count > 2)
                {
                    sAnimName = skeletonAnimations.Items[0].Name;
                    sAnim.state.SetAnimation(0, sAnimName, false);
                }
                else
                {
                    Destroy(gameObject);
                }
            }
            else if (skeletonAnimsList.Count != 0)
            {
                // Returns after the first skeleton that has more than two animations; any earlier
                // skeletons with fewer have already triggered Destroy.
                for (int i = 0; i < skeletonAnimsList.Count; i++)
                {
                    var skeletonAnim = skeletonAnimsList[i];
                    var skeletonAnimationss = skeletonAnim.skeleton.Data.Animations;
                    if (skeletonAnimationss.Count > 2)
                    {
                        var skeletonAnimName = skeletonAnimationss.Items[0].Name;
                        skeletonAnim.state.SetAnimation(i, skeletonAnimName, true);
                        return;
                    }
                    else
                    {
                        Destroy(gameObject);
                    }
                }
            }
            else if (animator != null)
            {
                animator.SetBool("LoopOver", true);
                Destroy(gameObject);
            }
            else
            {
                Destroy(gameObject);
            }
        }
    }

    /// <summary>
    /// Lets other code end the effect at once, skipping the end-animation checks.
    /// </summary>
    public void destroyAbliltyEffect()
    {
        Destroy(gameObject);
    }

}
