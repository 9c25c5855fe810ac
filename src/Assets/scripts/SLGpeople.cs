/*
 * Connects one person's SLG behaviour components and handles taps on it. initialize must run
 * first: it takes the managers from the TribalManager, parents this object under the People object
 * and links the two both ways, then fetches and initializes the talker, walker, drager and AI
 * controller. Update counts down the gossip cooldown and advances the skeleton animation by the
 * frame time. isInAir and isWalking combine position or the walker's flag with the current
 * animation name. Taps start a gossip and play a mood-dependent sound.
 */
using UnityEngine;

/*
 * People of SLG.
 */
public class SLGpeople : MonoBehaviour {
    /*
	===========================================================================
	MEMBER VARIABLES
	===========================================================================
	*/
    // runtime variables
    public PeopleManager peopleManager { get; private set; }
    public SLGpeopleManager slgPeopleManager { get; private set; }
    public People people { get; private set; }                                  // reference to people
    public SLGwalker slgWalker { get; private set; }
    public SLGdrager slgDrager { get; private set; }
    public SLGtalker slgTalker { get; private set; }
    public AIcontroller aiCtrl { get; private set; }

    private SkeletonAnimation sAnim;
    public bool gossipLock = false;                                             // disable gossip behavior if it's true
    
    private float gossipTimer = 0.0f;
    public string gossipOverride_happy;                                         // overwrite the gossip sound effect whenever it's possible
    public string gossipOverride_angry;                                         // overwrite the gossip sound effect whenever it's possible
    public string gossipOverride_sad;                                           // overwrite the gossip sound effect whenever it's possible
    public string gossipOverride_fulfilled;                                     // overwrite the gossip sound effect whenever it's possible

    /*
	===========================================================================
	EVENTS
	===========================================================================
	*/    
    public void initialize(People parent, TribalManager tribalManager) {
        this.peopleManager = tribalManager.peopleManager;
        this.slgPeopleManager = tribalManager.GetComponent<SLGpeopleManager>();
        this.transform.parent = parent.transform;
         
        // Set before the components initialize, because each of them reads slgPeople.people.
        people = parent;
        people.slgPeople = this;

        slgWalker = GetComponent<SLGwalker>();
        slgDrager = GetComponent<SLGdrager>();
        slgTalker = GetComponent<SLGtalker>();
        aiCtrl = GetComponent<AIcontroller>();
        
        // The talker goes first because SLGdrager.initialize reads slgTalker.head, which the
        // talker's initialize looks up.
        slgTalker.initialize(this);
        slgWalker.initialize(this);
        slgDrager.initialize(this);
        aiCtrl.initialize(this);
        // People.initialize must already have assigned sAnim, since Update drives it every frame.
        sAnim = people.sAnim;

        UIEventListener uiEventListener = GetComponent<UIEventListener>();
        // Both handlers run on a tap and each checks gossipLock itself; the sound cooldown does
        // not block startGossiping.
        uiEventListener.OnTapDelegateList += new VoidDelegate(startGossiping);
        uiEventListener.OnTapDelegateList += new VoidDelegate(playGossipingSound);
    }
    
	/* 
	* Essential cleanup, if anything else needs to be cleared.
	*/
	public void destroy() {
        aiCtrl.destroy();
		Destroy(this.gameObject);
	}
    
    void Update() {
        if (gossipTimer > 0.0f) { gossipTimer -= Time.deltaTime; }
        sAnim.Update(Time.deltaTime);
    }
    
    public bool isInAir() {
        // Exact comparison works because SLGdrager.touchDown sets y to exactly the ground value.
        if (people.transform.position.y != peopleManager.ground) { return true; }
        string anim = sAnim.state.GetCurrent(0) != null ? sAnim.state.GetCurrent(0).ToString() : "none";
        // Landing animations still count as in the air, so SLGwalker.Update holds off walking
        // until landing ends.
        if (anim == "put_player_high" || anim == "put_player_low") {
            return true;
        }
        return false;
    }
    
    public bool isWalking() {
        // A pending walk target counts as walking even before a walking animation starts.
        if (slgWalker.isReachTarget == false) { return true; }
        string anim = sAnim.state.GetCurrent(0) != null ? sAnim.state.GetCurrent(0).ToString() : "none";
        if (anim == "run_village" || anim == "walk_village_fast" || anim == "walk_village_slow") {
            return true;
        }
        return false;
    }
    
    public void startGossiping(GameObject go) {
        if (gossipLock == false) {
            slgPeopleManager.startGossiping(this, aiCtrl.getCurrentGossip());
        }
    }
    
    public void playGossipingSound(GameObject go) {
        if (gossipLock) { return; }
        // A played sound sets the cooldown to 1.5 s below, so taps during that time stay silent.
        if (gossipTimer > 0.0f) { return; }
		
        // The signs of tension and disgust pick one of four defaults: tension ≥ 0 with disgust < 0
        // gives happy "1", and with disgust ≥ 0 gives angry "2"; tension < 0 with disgust ≥ 0
        // gives sad "3", otherwise fulfilled "4". A non-empty override replaces the default.
        string sound;
        // playing sfx
        if (aiCtrl.tensionLevel >= 0) {
            if (aiCtrl.disgustLevel < 0) {
				sound = "1";
	            if(!string.IsNullOrEmpty(gossipOverride_happy))
    	            sound = gossipOverride_happy;
            } else {
				sound = "2";
	            if(!string.IsNullOrEmpty(gossipOverride_angry))
    	            sound = gossipOverride_angry;
            }
        } else {
            if (aiCtrl.disgustLevel >= 0) {
				sound = "3";
	            if(!string.IsNullOrEmpty(gossipOverride_sad))
    	            sound = gossipOverride_sad;
            } else {
				sound = "4";
	            if(!string.IsNullOrEmpty(gossipOverride_fulfilled))
    	            sound = gossipOverride_fulfilled;
            }
        }

		// pick differenct sounds depend on gender
		if(sound.Length == 1 ) {
	        // One-character names get a gender prefix; for example, gender 1 with "2" plays
	        // "talk_male_2", and any other gender plays "talk_female_2". Longer overrides play by
	        // name as given.
	        SFXspeaker.play(this.gameObject, "talk_" + (this.people.data.gender == 1 ? "male_" : "female_") + sound);
		} else {
	        SFXspeaker.play(this.gameObject, sound);
		}
		
        // apply interval if too many gossipping are played
        gossipTimer = 1.5f;
    }
}
