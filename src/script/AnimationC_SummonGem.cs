/*
 * Plays a summon gem's Spine clips in one of three modes chosen by setSummonGemType. Modes 1 and 2
 * add a Rigidbody2D with gravity 0.8 so the gem falls. In mode 2, Update waits for the vertical
 * velocity to turn negative, then stops the body, plays a sound and the "pvp_explode" clip, and
 * the End handler destroys the object after that clip. Mode 3 is a UI display whose "next" Spine
 * event calls uiNextDelegate. Awake caches the skeleton so setSummonGemType can run before Start
 * subscribes the handlers.
 */
using UnityEngine;
using System;

public class AnimationC_SummonGem : MonoBehaviour {

    public VoidDelegate uiNextDelegate;

    SkeletonAnimation sAnim;

    int summonGemType;

    Rigidbody2D summonGemRigidbody;

    private void Awake() {
        sAnim = GetComponent<SkeletonAnimation>();
    }

    // Use this for initialization
    void Start () {
        sAnim.state.Event += this.onSpineEvent;
        sAnim.state.End += this.onSpineEnd;
    }
	
	// Update is called once per frame
	void Update () {
        if(summonGemType == 2) {
            if (summonGemRigidbody != null){
                // Once the velocity is zeroed and the body destroyed, this branch doesn't fire
                // again.
                if(summonGemRigidbody.velocity.y < 0){
                    summonGemRigidbody = gameObject.GetComponent<Rigidbody2D>();
                    summonGemRigidbody.velocity = new Vector3(0,0);
                    summonGemRigidbody.gravityScale = 0;
                    Destroy(summonGemRigidbody);
                    // Sound index 1 goes to any component with playSFX; no receiver is required.
                    SendMessage("playSFX",1,SendMessageOptions.DontRequireReceiver);
                    sAnim.state.SetAnimation(0, "pvp_explode", false);
                }
            }
        }
    }

    public void setSummonGemType(int type){
        summonGemType = type;
        if(type == 1){
            sAnim.state.SetAnimation(0, "pvp", false);
            // idle is queued without looping, so it stops after one pass.
            sAnim.state.AddAnimation(0, "idle", false, 0);
            summonGemRigidbody = gameObject.AddComponent<Rigidbody2D>();
            summonGemRigidbody.gravityScale = 0.8f;
        }else if(type == 2){ 
            sAnim.state.SetAnimation(0, "pvp_loop", false);
            summonGemRigidbody = gameObject.AddComponent<Rigidbody2D>();
            summonGemRigidbody.gravityScale = 0.8f;
        }else if(type == 3){
            SendMessage("playSFX",0,SendMessageOptions.DontRequireReceiver);
            sAnim.state.SetAnimation(0, "ui", false);
            sAnim.state.AddAnimation(0, "idle", false, 0);
        }
    }

    public void onSpineEvent(Spine.AnimationState state, int trackIndex, Spine.Event e){
        // Mode 1's clip ends the fall through an "explode" event; the null check skips gems that
        // have no body.
        if(e.ToString().Contains("explode") && summonGemRigidbody != null){
            summonGemRigidbody = gameObject.GetComponent<Rigidbody2D>();
            summonGemRigidbody.velocity = new Vector3(0,0);
            summonGemRigidbody.gravityScale = 0;
            Destroy(summonGemRigidbody);
        }
        if(e.ToString().Contains("next") && uiNextDelegate != null){
            uiNextDelegate(gameObject);
        }
    
    }

    public void onSpineEnd(Spine.AnimationState state, int trackIndex){
        // Tests the state text for the clip name, so only the explode clip removes the gem.
        if(state.ToString().Contains("pvp_explode")){
            Destroy(gameObject);
        }
    }
}
