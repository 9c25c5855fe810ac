/*
 * Drives a pet that wanders the scene, joins a tribe member's event, runs back to that person when
 * tapped, and finally walks off-screen and destroys itself. Update counts down a timer and calls
 * pickMovement when it expires, or when a walking movement reaches its target. pickMovement draws
 * a movement from weights chosen by the current state, then hands targets to PetWalker or sets
 * Spine animations directly. setEventIssuer, leaveWithOwner and onTap change the state from
 * outside. initialize must run first, since Update does nothing until the manager is found.
 */
using UnityEngine;

public class Cat : MonoBehaviour
{
    const float movementTime = 5.0f;

    SLGpeopleManager slgPeopleManager = null;
    SkeletonAnimation sAnim;
    PetWalker petWalker;
    /// <summary>
    /// Selects the weight table in pickMovement; movements 6 and 7 switch it to goHome or
    /// backToOwner themselves.
    /// </summary>
    PetStates currentState;
    enum PetStates
    {
        wandering,
        goHome,
        tribalEvent,
        backToOwner,
        leaveWithOwner
    }

    /// <summary>
    /// Set once the back-to-owner greeting has started, so it plays one time per event;
    /// setEventIssuer clears it.
    /// </summary>
    bool playing;
    SLGpeople eventIssuer;
    /// <summary>
    /// Counts picks; while wandering it scales the go-home weight, so the longer the pet stays, the
    /// likelier it is to leave.
    /// </summary>
    int movementCounter;
    /// <summary>
    /// When set, walk and run targets use positionAnchor as their reference x instead of the pet's
    /// own position.
    /// </summary>
    bool usingAnchor;
    float positionAnchor;

    /// <summary>
    /// Starts negative so the first Update after initialize picks a movement at once.
    /// </summary>
    float movementTimer = -1.0f;
    int currentMovement = -1;

    public void initialize()
    {
        slgPeopleManager = GameObject.Find("Managers").GetComponent<SLGpeopleManager>();

        sAnim = transform.Find("Cat").GetComponent<SkeletonAnimation>();

        petWalker = GetComponent<PetWalker>();
        // The three parameters become walking styles 0, 1 and 2 as passed to setTarget below.
        petWalker.initialize(
            sAnim,
            new WalkParameter("walk", 1.0f),
            new WalkParameter("run", 1.7f),
            new WalkParameter("run_afraid", 3.0f)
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
        // Walking movements (walk, run, run afraid, back to owner) pick again as soon as PetWalker
        // arrives; every movement, walking ones included, also re-picks when the timer runs out.
        if ((currentMovement == 0 || currentMovement == 1 || currentMovement == 2 || currentMovement == 7)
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
        // Heads for x = -100 in the run-afraid style; movement 3 is not a walking movement, so
        // Update waits for the timer rather than arrival before the next pick.
        petWalker.setTarget(-100, 2);
        currentMovement = 3;
        movementTimer = Random.Range(3.0f, 5.0f);
    }

    public void setPositionAnchor(float x, bool useAnchor)
    {
        positionAnchor = x;
        usingAnchor = useAnchor;
    }

    void pickMovement()
    {
        // Each weight's position matches a case number of the movement switch below. Example while
        // wandering: on the first pick the go-home weight is 0, and after 10 picks it is 30 out of
        // a total of 150.
        int[] weights;
        switch (currentState)
        {
            case PetStates.wandering:
                weights = new int[] { 10, 10, 10, 30, 30, 30, movementCounter * 3 };
                break;
            case PetStates.goHome:
                weights = new int[] { 0, 0, 0, 0, 0, 0, 10 };
                break;
            case PetStates.tribalEvent:
                // No go-home or back-to-owner entries, so during an event the pet only moves,
                // idles or plays its actions until it is tapped.
                weights = new int[] { 10, 10, 10, 30, 10, 5 };
                break;
            case PetStates.leaveWithOwner:
                // Only walk, run, run afraid and idle; the -100 anchor set below becomes the
                // reference x for the walks.
                weights = new int[] { 10, 30, 10, 5 };
                break;
            default:
                // Reached in backToOwner: only movement 7 can be drawn, so the pet keeps returning
                // to the owner.
                weights = new int[] { 0, 0, 0, 0, 0, 0, 0, 10 };
                break;
        }
        currentMovement = AIcontroller.selectFromWeights(weights);
        // Default wait of 4 to 6 seconds before the next pick; some movements below override it.
        movementTimer = movementTime * Random.Range(0.8f, 1.2f);
        movementCounter++;

        float x;
        // Anchors 7 units from the owner on the pet's side. Example: owner at 10 and pet at 8 give
        // an anchor of 3; being within 5 units, the pet instead runs afraid to 4, and the drawn
        // movement is skipped.
        if (currentState == PetStates.tribalEvent)
        {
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
                petWalker.setTarget(x, 2);
                return;
            }
        }
        else if (currentState == PetStates.leaveWithOwner)
        {
            setPositionAnchor(-100, true);
        }
        else
        {
            setPositionAnchor(0, false);
        }

        // Once leaving, each pick destroys the pet if it is off-screen; Unity removes the object
        // after the frame, so the rest of this method still runs.
        if (currentState == PetStates.goHome || currentState == PetStates.leaveWithOwner)
        {
            if (!CameraControl.isInScreen(transform.position, 5))
            {
                Destroy(gameObject);
            }
        }

        switch (currentMovement)
        {
            // Walk, run and run afraid add a step from AIcontroller.potentialWalk to the current
            // x, with the anchor as reference when one is set.
            case 0: // walk
                x = usingAnchor ? positionAnchor : transform.position.x;
                petWalker.setTarget(transform.position.x + AIcontroller.potentialWalk(transform.position.x, x, 1.5f, 3.5f), 0);
                break;
            case 1: // run
                x = usingAnchor ? positionAnchor : transform.position.x;
                petWalker.setTarget(transform.position.x + AIcontroller.potentialWalk(transform.position.x, x, 2.0f, 4.0f), 1);
                break;
            case 2: // run afraid
                x = usingAnchor ? positionAnchor : transform.position.x;
                petWalker.setTarget(transform.position.x + AIcontroller.potentialWalk(transform.position.x, x, 2.5f, 4.5f), 2);
                break;
            case 3: // idle
                // Restarts the loop only if idle is not already on track 0, so repeated idle picks
                // do not reset it.
                if (sAnim.state.GetCurrent(0) == null || sAnim.state.GetCurrent(0).ToString() != "idle")
                {
                    sAnim.state.SetAnimation(0, "idle", true);
                }
                break;
            case 4: // action_01
                sAnim.state.SetAnimation(0, "action_01", false);
                // A fixed wait before the next pick replaces the random timer.
                movementTimer = 2.43f;
                break;
            case 5: // action_02
                sAnim.state.SetAnimation(0, "action_02", false);
                movementTimer = 8.37f;
                break;
            case 6: // go home
                // From here the goHome table only yields this movement again, so the pet keeps
                // heading off-screen until the check above destroys it.
                currentState = PetStates.goHome;
                Vector3 offscreen = CameraControl.nearestOffscreenPosition(transform.position, 1);
                petWalker.setTarget(offscreen.x, 2);
                break;
            case 7: // back to owner
                currentState = PetStates.backToOwner;
                x = eventIssuer.transform.position.x;
                // Stops 0.3 units short on the pet's side; for example, owner at 10 and pet at 4
                // give a target of 9.7.
                x += x > transform.position.x ? -0.3f : 0.3f;
                petWalker.setTarget(x, 1);
                // While the pet stays arrived, Update re-picks every frame; the playing flag keeps
                // the greeting from restarting.
                if (petWalker.isReachTarget && !playing)
                {
                    sAnim.state.SetAnimation(0, "action_01", false);
                    sAnim.state.AddAnimation(0, "idle", true, 0);
                    playing = true;
                }
                break;
        }
    }

    public void onTap(GameObject go)
    {
        // Taps only count during an event. The pet switches to backToOwner, and the issuer's
        // current AI, cast as AIlostCat, has its tapCat turned on. The -1 timer then makes the
        // next Update pick movement 7.
        if (currentState == PetStates.tribalEvent)
        {
            currentState = PetStates.backToOwner;
            (eventIssuer.aiCtrl.getCurrentAI() as AIlostCat).tapCat.turnOn();
            movementTimer = -1;
            SFXspeaker.play(gameObject, "random_cat");
        }
    }
}
