/*
 * Runs a dog that wanders, joins a tribe member's event, runs back when tapped, and leaves with or
 * without its owner before destroying itself off-screen. Update calls pickMovement when a walking
 * movement arrives or when the timer expires. pickMovement chooses a movement from weights set by
 * the current state and sends targets to PetWalker. It has only walk and run styles, and
 * leaveWithOwner picks a movement at once instead of scheduling one.
 */
using UnityEngine;

public class Dog : MonoBehaviour
{
    const float movementTime = 5.0f;

    SLGpeopleManager slgPeopleManager = null;
    SkeletonAnimation sAnim;
    PetWalker petWalker;
    PetStates currentState;
    enum PetStates
    {
        wandering,
        goHome,
        tribalEvent,
        backToOwner,
        leaveWithOwner
    }

    bool playing;
    SLGpeople eventIssuer;
    /// <summary>
    /// Grows with each pick and raises the go-home weight while wandering.
    /// </summary>
    int movementCounter;
    bool usingAnchor;
    float positionAnchor;

    /// <summary>
    /// Starts negative so the first Update picks a movement.
    /// </summary>
    float movementTimer = -1.0f;
    int currentMovement = -1;

    public void initialize()
    {
        slgPeopleManager = GameObject.Find("Managers").GetComponent<SLGpeopleManager>();

        sAnim = transform.Find("Dog").GetComponent<SkeletonAnimation>();

        petWalker = GetComponent<PetWalker>();
        // Styles 0 and 1; PetWalker clamps any higher style to run.
        petWalker.initialize(
            sAnim,
            new WalkParameter("walk", 1.5f),
            new WalkParameter("run", 2.5f)
        );

        UIEventListener l = GetComponent<UIEventListener>();
        l.OnTapDelegateList += onTap;

        currentState = PetStates.wandering;
    }

    void Update()
    {
        if (slgPeopleManager == null)
            return;

        movementTimer -= Time.deltaTime;
        // Walk, run and back-to-owner wait for arrival; every movement also re-picks when the
        // timer expires.
        if ((currentMovement == 0 || currentMovement == 1 || currentMovement == 4)
            && petWalker.isReachTarget
        )
        {
            pickMovement();
        }
        else if (movementTimer < 0)
        {
            pickMovement();
        }
    }

    public void setEventIssuer(SLGpeople eventIssuer)
    {
        this.eventIssuer = eventIssuer;
        playing = false;
        if (eventIssuer != null)
        {
            currentState = PetStates.tribalEvent;
        }
        else
        {
            currentState = PetStates.wandering;
        }
    }

    public void leaveWithOwner()
    {
        currentState = PetStates.leaveWithOwner;
        // Picks immediately; the leaveWithOwner table then always yields movement 5.
        pickMovement();
    }

    public void setPositionAnchor(float x, bool useAnchor)
    {
        positionAnchor = x;
        usingAnchor = useAnchor;
    }

    void pickMovement()
    {
        // Weight positions match the movement cases below. While wandering, the go-home weight is
        // 0 on the first pick and 30 of 70 after 10 picks.
        int[] weights;
        switch (currentState)
        {
            case PetStates.wandering:
                weights = new int[] { 10, 10, 20, movementCounter * 3 };
                break;
            case PetStates.goHome:
                weights = new int[] { 0, 0, 0, 10 };
                break;
            case PetStates.tribalEvent:
                // No go-home or back-to-owner entries, so only a tap ends the event.
                weights = new int[] { 10, 10, 20 };
                break;
            case PetStates.leaveWithOwner:
                weights = new int[] { 0, 0, 0, 0, 0, 10 };
                break;
            default:
                // Used in backToOwner, where only movement 4 can be drawn.
                weights = new int[] { 0, 0, 0, 0, 10 };
                break;
        }
        currentMovement = AIcontroller.selectFromWeights(weights);
        movementTimer = movementTime * Random.Range(0.8f, 1.2f);
        movementCounter++;

        float x;
        if (currentState == PetStates.tribalEvent)
        {
            // Anchors 7 units from the owner on the dog's side; if closer than 5, the dog runs to
            // 6 units away and skips the drawn movement. Example: owner at 10 and dog at 12 give
            // an anchor of 17 and a target of 16.
            x = eventIssuer.transform.position.x;
            if (transform.position.x < x)
            {
                setPositionAnchor(x - 7, true);
            }
            else
            {
                setPositionAnchor(x + 7, true);
            }
            if (Mathf.Abs(x - transform.position.x) < 5)
            {
                // keep some distance from the owner
                x += x > transform.position.x ? -6 : 6;
                petWalker.setTarget(x, 1);
                return;
            }
        }
        else
        {
            // Includes leaveWithOwner, whose movement 5 sets its own target.
            setPositionAnchor(0, false);
        }

        // A leaving or homebound dog is destroyed on the first pick made off-screen; destruction
        // happens after the frame, so the switch still runs.
        if (currentState == PetStates.goHome || currentState == PetStates.leaveWithOwner)
        {
            if (!CameraControl.isInScreen(transform.position, 5))
            {
                Destroy(gameObject);
            }
        }

        switch (currentMovement)
        {
            case 0: // walk
                x = usingAnchor ? positionAnchor : transform.position.x;
                petWalker.setTarget(transform.position.x + AIcontroller.potentialWalk(transform.position.x, x, 1.5f, 3.5f), 0);
                break;
            case 1: // run
                x = usingAnchor ? positionAnchor : transform.position.x;
                petWalker.setTarget(transform.position.x + AIcontroller.potentialWalk(transform.position.x, x, 2.0f, 4.0f), 1);
                break;
            case 2: // idle
                if (sAnim.state.GetCurrent(0) == null || sAnim.state.GetCurrent(0).ToString() != "idle")
                {
                    sAnim.state.SetAnimation(0, "idle", true);
                }
                break;
            case 3: // go home
                currentState = PetStates.goHome;
                Vector3 offscreen = CameraControl.nearestOffscreenPosition(transform.position, 1);
                // Walks rather than runs to the nearest off-screen x; goHome keeps yielding this
                // case.
                petWalker.setTarget(offscreen.x, 0);
                break;
            case 4: // back to owner
                currentState = PetStates.backToOwner;
                x = eventIssuer.transform.position.x;
                // Stops 0.6 units short on the dog's side; for example, owner at 10 and dog at 15
                // give 10.6.
                x += x > transform.position.x ? -0.6f : 0.6f;
                petWalker.setTarget(x, 1);
                // Update re-picks every frame while the dog stays arrived, so playing limits the
                // touch animation to one play.
                if (petWalker.isReachTarget && !playing)
                {
                    sAnim.state.SetAnimation(0, "touch", false);
                    sAnim.state.AddAnimation(0, "idle", true, 0);
                    playing = true;
                }
                break;
            case 5: // leave with owner
                // Follows to 4 units left of the owner and re-picks every 2 seconds; with no owner
                // it heads for -100 and re-picks every 5.
                if (eventIssuer != null)
                {
                    petWalker.setTarget(eventIssuer.transform.position.x - 4, 1);
                    movementTimer = 2;
                }
                else
                {
                    petWalker.setTarget(-100, 1);
                    movementTimer = 5;
                }
                break;
        }
    }

    public void onTap(GameObject go)
    {
        // Only during an event: tapDog is turned on in the issuer's current AI, cast as AIlostDog,
        // and the -1 timer forces a back-to-owner pick on the next frame.
        if (currentState == PetStates.tribalEvent)
        {
            currentState = PetStates.backToOwner;
            (eventIssuer.aiCtrl.getCurrentAI() as AIlostDog).tapDog.turnOn();
            movementTimer = -1;
            SFXspeaker.play(gameObject, "random_dog");
        }
    }
}
