/*
 * Flashes the skeleton as a half-transparent red overlay for 0.3 seconds after hitAnimation. The
 * countdown runs in onGamePlayUpDate, which the caller must invoke each tick.
 */
using UnityEngine;

public class AnimationC_HitAnimationer : MonoBehaviour {

    public bool testHit;

    SkeletonAnimation sAnim;

    float timer;

    float hitMaxTime = 0.3f;

	// Use this for initialization
	void Awake () {
        sAnim = GetComponent<SkeletonAnimation>();
        // Fully transparent until a hit.
        sAnim.skeleton.A = 0;
	}

    void Start() {
    }
	
	// Update is called once per frame
	void Update () {
	    if(testHit == true){
            hitAnimation();
            testHit = false;
        }
	}
    
    public void hitAnimation() {
        timer = hitMaxTime;
    }


    public void onGamePlayUpDate(int frame){
        // Counts down by frame time; once the timer passes zero, the next block restores white,
        // alpha 0 and a timer of 0.
        if(timer != 0){
            sAnim.skeleton.A = 0.5f;
                sAnim.skeleton.R = 1;
                sAnim.skeleton.B = 0;
                sAnim.skeleton.G = 0;

            timer -= Time.deltaTime;
        }
        if(timer <= 0){
            sAnim.skeleton.A = 0;
            sAnim.skeleton.R = 1;
            sAnim.skeleton.B = 1;
            sAnim.skeleton.G = 1;
            timer = 0;
        }
    }
}
