/*
 * A villager that wanders near its spawn point. When scared it hops in place, then runs either to
 * its house door or off past the totem, and fades out on arrival. init must run before Update,
 * because Update reads sAnim.state without a null check. Update drives a per-frame state machine
 * on the state field, and peopleScared and peopleIdle move it between states. Movement goes out as
 * SendMessage calls ("moveToPostion", "setMoveSpeed") to another component on the same object.
 */
using UnityEngine;

public class EnemyPeople : MonoBehaviour {

    /// <summary>
    /// Idle alternates short walks with idle actions. Scared is the hop, which then picks GoHome or
    /// Flee. GoHome and Flee walk to moveTarget and fade the skeleton.
    /// </summary>
    public enum EnemyPeopleState {
        Idle,
        Scared,
        GoHome,
        Flee,
    }


    public EnemyPeople.EnemyPeopleState state = EnemyPeople.EnemyPeopleState.Idle;

    /// <summary>
    /// house supplies the door position and the type that decides go-home odds; totem supplies the
    /// x used for the flee target.
    /// </summary>
    private House house;
    private House totem;
    private SkeletonFixedAnimation sAnim;

    /// <summary>
    /// Only the x of moveTarget is compared for arrival; its y is the ground or the current height.
    /// </summary>
    private Vector3 moveTarget;
    /// <summary>
    /// Shared by the idle wait and the 3-second bubble removal. It is not reset when GoHome or Flee
    /// begins, so that count continues from the idle phase.
    /// </summary>
    private float timer;
    /// <summary>
    /// startX and startY are recorded once in init: the centre of wandering and the ground height
    /// the hop falls back to.
    /// </summary>
    private float startX;
    private float startY;
    private float idleTime = 0.5f;
    /// <summary>
    /// An absolute world y that the hop eases toward, not an offset; each scare raises it by up to
    /// 0.1.
    /// </summary>
    private float jumpHeight = 0.3f;

    /// <summary>
    /// True while rising in the hop, false while falling.
    /// </summary>
    private bool jumpType = false;


    private Transform eventIssuer;

    // Use this for initialization
    void Start () {
    
    }

    // Update is called once per frame
    void Update () {

        // The skeleton is advanced by one fixed game tick per frame rather than by Time.deltaTime.
        if(sAnim != null)
            sAnim.Update(1/PVPGameManager.gameFrame);

        if (state == EnemyPeopleState.Idle)
        {
            // The current animation's name is matched by substring, so "idle_village" counts as
            // idle.
            if (sAnim.state.ToString().Contains("idle"))
            {
                timer += Time.deltaTime;
                if (timer > idleTime)
                    randomIdleTargetPostion();
            }

            if(sAnim.state.ToString().Contains("walk_village_fast")){
                
                // Arrival tolerance is 0.01 on x only; on arrival an idle action is queued, which
                // also resets the timer.
                if(Mathf.Abs(transform.position.x - moveTarget.x) < 0.01f){
                    randomIdleAnimation();
                }else{

                    SendMessage("moveToPostion", moveTarget, SendMessageOptions.DontRequireReceiver);
                    SendMessage("setMoveSpeed", 1.0f);

                    // Scale x of 1 faces right and -1 faces left, toward the target.
                    if(transform.position.x <= moveTarget.x)
                        transform.localScale = new Vector3(1,1,1);
                    else
                        transform.localScale = new Vector3(-1,1,1);
                }
            }
        }


        if (state == EnemyPeopleState.GoHome || state == EnemyPeopleState.Flee)
        {
            // At the target: the bubble is removed, alpha drops 0.1 per frame (1 reaches 0 in
            // about 10 frames and is clamped), and idle is set once.
            if (Mathf.Abs(transform.position.x - moveTarget.x) < 0.01f)
            {
				if (eventIssuer != null) {
					Destroy(eventIssuer.gameObject);
				}

                if (sAnim.skeleton.A > 0f) {
                    sAnim.skeleton.A -= 0.1f;
                }else{
                    sAnim.skeleton.A = 0f;
                }

				if (!sAnim.state.ToString().Contains("idle"))
                    sAnim.state.SetAnimation(0, "idle_village", true);
			}

			else {
                SendMessage("moveToPostion", moveTarget, SendMessageOptions.DontRequireReceiver);
            }

			if(transform.position.x <= moveTarget.x)
				transform.localScale = new Vector3(1,1,1);
			else
				transform.localScale = new Vector3(-1,1,1);

			timer += Time.deltaTime;
            // Removes the bubble after 3 seconds even if the person has not arrived.
            if (timer > 3f && eventIssuer != null) {
                Destroy(eventIssuer.gameObject);
            }

        }

        if (state == EnemyPeopleState.Scared)
        {
            // The landing decision is checked before this frame's fall step, so it fires on the
            // frame after the fall clamps y to startY.
            if(jumpType == false){
                if (transform.position.y <= startY) 
                {
                    if (house.type == 1)
                    {
                        // Random.Range(0,10) on ints yields 0–9, and values above 2 give a 70%
                        // chance of going home for type-1 houses; other types always flee.
                        bool goHome = Random.Range(0,10) > 2 ? true : false;
                        if (goHome == true)
                            peopleGoHome();
                        else
                            peopleFlee();
                    }
                    else
                    {                                
                        peopleFlee();
                    }
                }
            }

            if (jumpType)
            {
                // Moves halfway to jumpHeight each frame: from 0 toward 0.3 gives 0.15, 0.225, …,
                // within 0.01 after 5 frames.
                float targetHeight = transform.position.y + (jumpHeight - transform.position.y)/2;

                transform.position = new Vector3(transform.position.x, targetHeight, transform.position.z);

                if (Mathf.Abs(jumpHeight - transform.position.y) < 0.01f)
                {
                    jumpType = false;
                }
            } else {

                // Falls 0.1 per frame, clamped to startY.
                transform.position += 0.1f * Vector3.down;

                if (transform.position.y <= startY) 
                {
                    transform.position = new Vector3(transform.position.x, startY, transform.position.z);
                }
            }
        }
        


    }

    public void onGamePlayUpDate(int frame)
    {

        


    }

    /// <summary>
    /// Call once after spawning. It places the person near the house, subscribes the Spine handlers
    /// and records the start position.
    /// </summary>
    public void init(House _house, House _totem) {


        Transform pvpSoldierLayer = GameObject.Find("MeleeSoldierLayer").transform;

        house = _house;
        totem = _totem;
        sAnim = gameObject.GetComponent<SkeletonFixedAnimation>();

        sAnim.state.Event += new Spine.AnimationState.EventDelegate(onSpineEvent);
        sAnim.state.End += new Spine.AnimationState.StartEndDelegate(onSpineEndEvent);
        sAnim.state.Start += new Spine.AnimationState.StartEndDelegate(onSpineStartEvent);

        // Random offset in [-2, 3.1] around the house x.
        float xPosition = Random.Range(0f, 5.1f) - 2.0f;
        // z becomes the house z plus the MeleeSoldierLayer z.
        transform.position = house.transform.position + new Vector3(xPosition, 0, pvpSoldierLayer.position.z) ;
        
        sAnim.state.SetAnimation(0, "idle_village", true);
        // Applies the idle pose immediately, before the first Update.
        sAnim.Update(1/PVPGameManager.gameFrame);

        startY = transform.position.y;
        startX = transform.position.x;
    }

    public void onSpineEvent(Spine.AnimationState state, int trackIndex, Spine.Event e) {
    }

    public void onSpineEndEvent(Spine.AnimationState state, int trackIndex) {
        
    }

    public void onSpineStartEvent(Spine.AnimationState state, int trackIndex) {
        
    }

    public void peopleIdle() {

        state = EnemyPeopleState.Idle;
        randomIdleAnimation();
    }

    private void randomIdleTargetPostion() {

        // Picks a new walk target within ±0.5 of startX at ground height.
        float xValue = Random.Range(0f, 1f) - 0.5f;
        moveTarget = new Vector3((startX + xValue), startY, transform.position.z);

        sAnim.state.SetAnimation(0, "walk_village_fast", true);
    }

    private void randomIdleAnimation() {

        // The int range gives 1–5. Values 1–3 face right and 4–5 face left; 5 falls to the default
        // plain idle.
        int idleAnimation = Random.Range(1,6);

        if(idleAnimation <= 3)
            transform.localScale = new Vector3(1,1,1);
        else
            transform.localScale = new Vector3(-1,1,1);

        string animationName = string.Empty;

        switch (idleAnimation) {

            case 1:
                animationName = "action_happy_02";
            break;

            case 2:
                animationName = "action_happy_05";
            break;

            case 3:
                animationName = "action_drink";
            break;

            case 4:
                animationName = "action_scratch_ass";
            break;

            default:
                animationName = "idle_village";
            break;
        }

        // Plays the action once, then idle once, then looping idle. The "idle" check in Update
        // starts the wait timer once the queue reaches idle.
        sAnim.state.SetAnimation(0, animationName, false);
        sAnim.state.AddAnimation(0, "idle_village", false, 0f);
        sAnim.state.AddAnimation(0, "idle_village", true, 0f);
        // Wait of 1.5–2.5 seconds, counted from zero.
        idleTime = 2.0f + Random.Range(0f, 1f) - 0.5f;
        timer = 0.0f;
    }

	public void peopleScared() {

        state = EnemyPeopleState.Scared;
        jumpHeight = jumpHeight + Random.Range(0f, 0.1f);
        jumpType = true;
			transform.localScale = new Vector3(-1,1,1);
        // The bubble is loaded from Resources, parented to the person, and placed 1 above it at
        // local z -2.
        eventIssuer = Instantiate(Resources.Load<Transform>("UI/DialogBubbles/EventIssuer"),new Vector3(transform.position.x, transform.position.y+1,transform.position.z), Quaternion.identity) as Transform;
        eventIssuer.parent = transform;
        eventIssuer.localPosition = new Vector3(0,1,-2);
        sAnim.state.SetAnimation(0, "idle_village", true);
    }

    private void peopleGoHome() {

        state = EnemyPeopleState.GoHome;
        SendMessage("setMoveSpeed", 2.0f);

        // Door x of the house's "Door" child; the current height is kept.
        float xPosition = house.transform.FindChild("Door").position.x;
        moveTarget = new Vector3(xPosition, transform.position.y, transform.position.z);

        sAnim.state.SetAnimation(0, "idle_village", false);
        // Escape loops after a 0.01–0.03 s delay, so people do not move in step.
        sAnim.state.AddAnimation(0, "escape", true, Random.Range(0.01f, 0.03f));
    }

    private void peopleFlee() {

        state = EnemyPeopleState.Flee;
        SendMessage("setMoveSpeed", 3.0f);

        // Flee target is 15 units to the right of the totem.
        float xPosition =  totem.transform.position.x + 15.0f;
        moveTarget = new Vector3(xPosition, transform.position.y, transform.position.z);

        sAnim.state.SetAnimation(0, "idle_village", false);
        sAnim.state.AddAnimation(0, "escape", true, Random.Range(0.01f, 0.03f));


    }

}
