/*
 * Runs a character that roams around the camera, alternating runs and idle pauses, and opens the
 * advertisement dialog when tapped. Update re-picks on arrival after a run, or when an idle timer
 * expires. Each pick may instead send it off toward x = 100 or -100, after which a later pick
 * destroys it once off-screen.
 */
using UnityEngine;

public class Sandwichman : MonoBehaviour
{
    const float movementTime = 5.0f;

    SLGpeopleManager slgPeopleManager = null;
    WindowManager windowManager;
    CameraControl cameraCtrl;
    SkeletonAnimation sAnim;
    PetWalker petWalker;
    PetStates currentState;
    enum PetStates
    {
        wandering,
        leaving
    }

    int movementCounter;
    float movementTimer = -1.0f;
    /// <summary>
    /// Starts at 1 with a -1 timer, so the first Update picks at once, beginning with a run.
    /// </summary>
    int currentMovement = 1;

    public void initialize()
    {
        slgPeopleManager = GameObject.Find("Managers").GetComponent<SLGpeopleManager>();
        windowManager = WindowManager.getRuntime();
        cameraCtrl = CameraControl.getRuntime();

        sAnim = transform.Find("Sandwichman").GetComponent<SkeletonAnimation>();

        petWalker = GetComponent<PetWalker>();
        petWalker.initialize(
            sAnim,
            new WalkParameter("run_01", 1.6f),
            new WalkParameter("run_02", 1.4f),
            new WalkParameter("run_03", 1.4f),
            new WalkParameter("run_04", 1.4f),
            new WalkParameter("run_05", 1.6f),
            new WalkParameter("run_06", 1.2f),
            new WalkParameter("run_07", 1.2f),
            new WalkParameter("run_08", 1.8f)
        );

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
    }

    void pickMovement()
    {
        if (currentState == PetStates.leaving
            && !CameraControl.isInScreen(transform.position, 5)
        )
        {
            Destroy(gameObject);
            return;
        }

        // movementCounter / 3 is integer division, so the value passed rises by one every three
        // picks; for example, picks 3 to 5 pass 1.
        if (AIcontroller.normalTossing(movementCounter / 3, 0.5f, 5))
        {
            currentState = PetStates.leaving;
            // Crosses past the camera's x to the far edge: right of the camera it heads for -100,
            // otherwise 100.
            if (transform.position.x > cameraCtrl.transform.position.x)
            {
                petWalker.setTarget(-100, 0);
            }
            else
            {
                petWalker.setTarget(100, 0);
            }
            // Treated as a timed movement, so the leave is rechecked every 3 seconds rather than
            // on arrival.
            currentMovement = 1;
            movementTimer = 3;
            return;
        }

        if (currentMovement == 0)
        {
            pickIdleMovement();
        }
        else
        {
            pickWalkingMovement();
        }
        movementCounter++;
    }

    void pickIdleMovement()
    {
        sAnim.state.SetAnimation(0, "idle", true);
        // Pauses anywhere from 0.3 to 6 seconds.
        movementTimer = Random.Range(0.3f, 6.0f);
        currentMovement = 1;
    }

    void pickWalkingMovement()
    {
        float targetX = cameraCtrl.transform.position.x;
        // Targets a point on the other side of the camera. Example: camera at 0, character at 5
        // and a draw of 10 give -10.
        targetX += (transform.position.x > targetX ? -1 : 1) * Random.Range(0.5f, 30.0f);
        // Equal weights allow any of the eight run styles.
        petWalker.setTarget(targetX, AIcontroller.selectFromWeights(new int[] { 10, 10, 10, 10, 10, 10, 10, 10 }));
        currentMovement = 0;
    }

    public void onTap(GameObject go)
    {
        // Does nothing while another window is showing.
        if (!windowManager.isShowing())
        {
            AnalyticsManager.clickEvent("Sandwichman");
            windowManager.open("menuDialogs", new object[] { MenuDialogs.MenuDialogEntry.advertisement });
        }
    }
}
