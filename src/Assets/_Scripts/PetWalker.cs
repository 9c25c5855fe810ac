/*
 * Moves an object along x toward a target at the speed of a chosen walking style, plays that
 * style's animation while moving, faces it toward the target and switches to idle on arrival.
 * Owners call initialize once, then setTarget or stop, and poll isReachTarget to know when to act
 * next.
 */
using UnityEngine;
using System.Collections.Generic;

public class PetWalker : MonoBehaviour
{
    const float safeRange = 1.0f;

    SkeletonAnimation sAnim;
    public float targetX;
    public bool isReachTarget;
    int walkingStyle;
    /// <summary>
    /// Each index in this list is a walkingStyle value accepted by setTarget.
    /// </summary>
    List<WalkParameter> walkParams = new List<WalkParameter>();

    public void initialize(SkeletonAnimation sAnim, params WalkParameter[] walkParams)
    {
        // With no settings, a single walk style at 1.5 is used, so index 0 always exists.
        if (walkParams.Length == 0)
        {
            Debug.LogWarning("PetWalker: Initialize with empty settings");
            this.walkParams.Add(new WalkParameter("walk", 1.5f));
        }
        else
        {
            this.walkParams.AddRange(walkParams);
        }
        this.sAnim = sAnim;
        targetX = transform.position.x;
        isReachTarget = true;
    }

    void Update()
    {
        if (sAnim == null)
            return;

        // Exact equality: arrival is flagged only after the snap below sets x to targetX, so the
        // frame that snaps still reports not reached.
        if (transform.position.x == targetX)
        {
            isReachTarget = true;
            return;
        }
        isReachTarget = false;

        string animName = walkParams[walkingStyle].animName;
        if (sAnim.state.GetCurrent(0) == null || sAnim.state.GetCurrent(0).ToString() != animName)
        {
            sAnim.state.SetAnimation(0, animName, true);
        }

        float step = walkParams[walkingStyle].speed * Time.deltaTime;
        float distance = targetX - transform.position.x;

        // face the walking direction
        Vector3 scale = transform.localScale;
        // The x-scale is made positive for a target to the left and negative for one to the right.
        if (distance < 0)
        {
            scale.x = Mathf.Abs(scale.x);
        }
        else if (distance > 0)
        {
            scale.x = -1 * Mathf.Abs(scale.x);
        }
        transform.localScale = scale;

        // Snaps when within one frame's step. For example, speed 1.5 at 0.02 s gives a step of
        // 0.03, so a remaining 0.02 snaps instead of overshooting.
        if (Mathf.Abs(distance) <= step)
        {
            transform.position = new Vector3(targetX, transform.position.y, transform.position.z);
            sAnim.state.SetAnimation(0, "idle", true);
        }
        else
        {
            transform.position += Mathf.Sign(distance) * step * Vector3.right;
        }
    }

    public void setTarget(float targetX, int walkingStyle)
    {
        // Styles past the end fall back to the last one, e.g. style 2 with two styles becomes 1.
        if (walkingStyle >= walkParams.Count)
        {
            walkingStyle = walkParams.Count - 1;
        }
        this.targetX = targetX;
        this.walkingStyle = walkingStyle;
        if (targetX == transform.position.x)
        {
            isReachTarget = true;
        }
        else
        {
            isReachTarget = false;
        }
    }

    public void stop()
    {
        setTarget(transform.position.x, 0);
    }
}
