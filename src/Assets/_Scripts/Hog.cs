/*
 * Runs a hog that roams the tribe area, scares nearby members into escaping, can be caged by a
 * tap, and leaves when its event is cancelled. Update alternates two kinds of movement: a walk or
 * chase that ends on arrival, then an idle or action that ends on a timer. Separately, it calls
 * applyAI every 0.6 seconds until the hog is caught. onTap reports the arrest to the issuer's
 * AIhogAttack and starts a coroutine. That coroutine plays the cage animations, fades the hog and
 * both cage halves, then destroys the object.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Hog : MonoBehaviour
{
    const float movementTime = 5.0f;
    /// <summary>
    /// Horizontal distance within which applyAI sends tribe members into AIescape; also drawn as a
    /// gizmo.
    /// </summary>
    const float effectRadius = 1.6f;
    const float applyAIperiod = 0.6f;

    SLGpeopleManager slgPeopleManager = null;
    SkeletonAnimation sAnim;
    PetWalker petWalker;
    SkeletonAnimation cageF;
    SkeletonAnimation cageR;
    PetStates currentState;
    enum PetStates
    {
        wandering,
        getCaught,
        leaving
    }

    SLGpeople eventIssuer;

    float movementTimer = -1.0f;
    /// <summary>
    /// 0 means walking toward a PetWalker target, 1 means waiting on a timer; -1 at start lets the
    /// first timer expiry pick a walk.
    /// </summary>
    int currentMovement = -1;

    /// <summary>
    /// Counts down to the next applyAI call.
    /// </summary>
    float timer = applyAIperiod;

    void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.yellow;
        Gizmos.DrawWireSphere(transform.position, effectRadius);
    }

    public void initialize(SLGpeople eventIssuer)
    {
        slgPeopleManager = GameObject.Find("Managers").GetComponent<SLGpeopleManager>();
        this.eventIssuer = eventIssuer;

        sAnim = transform.Find("Hog").GetComponent<SkeletonAnimation>();

        petWalker = GetComponent<PetWalker>();
        petWalker.initialize(
            sAnim,
            new WalkParameter("walk", 1.5f),
            new WalkParameter("run", 2.5f)
        );

        cageF = transform.Find("CageFront").GetComponent<SkeletonAnimation>();
        // The cage halves stay hidden until the hog is caught.
        cageF.GetComponent<Renderer>().enabled = false;
        cageR = transform.Find("CageRear").GetComponent<SkeletonAnimation>();
        cageR.GetComponent<Renderer>().enabled = false;

        UIEventListener l = GetComponent<UIEventListener>();
        l.OnTapDelegateList += onTap;

        currentState = PetStates.wandering;
    }

    void Update()
    {
        if (slgPeopleManager == null)
            return;
        
        if (currentMovement == 0)
        {
            if (petWalker.isReachTarget)
            {
                pickMovement();
            }
        }
        else
        {
            movementTimer -= Time.deltaTime;
            if (movementTimer < 0)
            {
                pickMovement();
            }
        }

        timer -= Time.deltaTime;
        // Scaring stops once the hog is caught; it continues while leaving.
        if (timer < 0 
            && currentState != PetStates.getCaught
        )
        {
            applyAI();
            timer = applyAIperiod;
        }
    }

    void applyAI()
    {
        // Skips the issuer and anyone fading in or out, then checks the rest by x distance only.
        // Example: a hog at 3 and a member at 4.2 are 1.2 apart, inside the 1.6 radius, so the
        // member gets AIescape with the hog's transform.
        List<SLGpeople> targets = new List<SLGpeople>();
        foreach (People p in slgPeopleManager.peopleInTribe)
        {
            SLGpeople target = p.slgPeople;
            string currentAI = target.aiCtrl.getCurrentAIname();
            if (target != eventIssuer
                && currentAI != "AIfadein"
                && currentAI != "AIfadeout"
            )
            {
                targets.Add(target);
            }
        }
        foreach (SLGpeople target in targets)
        {
            if (Mathf.Abs(target.transform.position.x - transform.position.x) < effectRadius)
            {
                // Runs every period, so members still in range get AIescape again each time.
                target.aiCtrl.setAI("AIescape", -1.0f, new object[] { transform });
            }
        }
    }

    public void cancelEvent()
    {
        // Only a wandering hog starts leaving; a caught hog is unaffected.
        if (currentState == PetStates.wandering)
        {
            currentState = PetStates.leaving;
        }
    }

    void pickMovement()
    {
        if (currentState == PetStates.getCaught)
        {
            // Pushes the next timed pick out of reach so a caught hog stays put.
            movementTimer = float.MaxValue;
            return;
        }
        
        // A leaving hog is destroyed at the first pick made off-screen.
        if (currentState == PetStates.leaving
            && !CameraControl.isInScreen(transform.position, 5)
        )
        {
            Destroy(gameObject);
            return;
        }

        // A walk is followed by an idle pick, and an idle by a walk pick.
        if (currentMovement == 0)
        {
            pickIdleMovement();
        }
        else
        {
            pickWalkingMovement();
        }
    }

    void pickIdleMovement()
    {
        // Weights of 20 to 10 favour standing idle for about 1.3 seconds over an action with a
        // sound that then returns to idle.
        int[] weights = new int[]
        {
            20, // still
            10, // action_01
        };
        if (AIcontroller.selectFromWeights(weights) == 0)
        {
            sAnim.state.SetAnimation(0, "idle", true);
            movementTimer = Random.Range(1.2f, 1.4f);
        }
        else
        { // action_01
            sAnim.state.SetAnimation(0, "action_01", false);
            SFXspeaker.play(gameObject, "random_boar");
            sAnim.state.AddAnimation(0, "idle", true, 0);
            movementTimer = Random.Range(1.33f, 1.6f);
        }

        currentMovement = 1;
    }

    void pickWalkingMovement()
    {
        float effectDistance;
        // A wandering hog notices people within 6 units; a leaving one only within 2.
        if (currentState == PetStates.wandering)
        {
            effectDistance = 6;
        }
        else
        {
            effectDistance = 2;
        }
        People target = null;
        // Takes the first person in list order inside range, not the nearest.
        foreach (People p in slgPeopleManager.peopleInTribe)
        {
            // take the first people within range
            if (Mathf.Abs(p.transform.position.x - transform.position.x) < effectDistance)
            {
                target = p;
                break;
            }
        }
        if (target != null)
        {
            // Even with someone in range, the ignore weight of 10 out of 100 can cancel the chase.
            int[] weights = new int[]
            {
                90, // chase
                10, // ignore
            };
            if (AIcontroller.selectFromWeights(weights) == 1)
            {
                target = null;
            }
        }

        // Leaving passes -100 as potentialWalk's reference x, the same value the pets walk toward
        // when leaving; wandering passes 0.
        float directionBias = currentState == PetStates.wandering ? 0 : -100;
        if (target != null)
        {
            petWalker.setTarget(target.transform.position.x, 1);
        }
        else
        {
            petWalker.setTarget(
                transform.position.x + AIcontroller.potentialWalk(transform.position.x, directionBias, 1.5f, 3.5f),
                0
            );
        }

        currentMovement = 0;
    }

    public void onTap(GameObject go)
    {
        if (currentState == PetStates.wandering)
        {
            currentState = PetStates.getCaught;
            // Stops on the spot, and isReachTarget becomes true immediately.
            petWalker.stop();

            sAnim.state.SetAnimation(0, "idle", true);
            cageF.GetComponent<Renderer>().enabled = true;
            cageR.GetComponent<Renderer>().enabled = true;
            cageF.state.SetAnimation(0, "fall", false);
            cageR.state.SetAnimation(0, "fall", false);

            (eventIssuer.aiCtrl.getCurrentAI() as AIhogAttack).hogArrested();

            // Started by name, so the coroutine method must keep the name fadeout.
            StartCoroutine("fadeout");
        }
    }

    IEnumerator fadeout()
    {
        // Lets the cage fall play before the hog switches to its caged loop.
        yield return new WaitForSeconds(1.4f);
        sAnim.state.SetAnimation(0, "cage_fall", false);
        SFXspeaker.play(gameObject, "random_boar");
        sAnim.state.AddAnimation(0, "cage_inside", true, 0);
        yield return new WaitForSeconds(1.0f);
        float alpha = 1.0f;
        while (alpha > 0)
        {
            // Fades over 0.3 seconds, about 18 frames at 60 fps, clamped at 0 so the last frame is
            // fully transparent before Destroy.
            alpha -= Time.deltaTime / 0.3f;
            if (alpha < 0)
            {
                alpha = 0;
            }
            sAnim.skeleton.a = alpha;
            cageF.skeleton.a = alpha;
            cageR.skeleton.a = alpha;
            yield return null;
        }
        Destroy(gameObject);
    }
}
