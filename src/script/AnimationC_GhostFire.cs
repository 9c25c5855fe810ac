/*
 * Plays a Spine "start" clip followed by a looping "loop" clip, and bobs the object up and down
 * each frame by a sine of elapsed time.
 */
using UnityEngine;

public class AnimationC_GhostFire : MonoBehaviour {

    SkeletonAnimation sAnim;

    float time;

	// Use this for initialization
	void Awake () {
        sAnim = GetComponent<SkeletonAnimation>();
    }

    void Start() {
        // The int form of Range excludes 5, so the loop delay is 0.01 to 0.04.
        int startTime = Random.Range(1, 5);
        sAnim.state.SetAnimation(0, "start", false);
        sAnim.state.AddAnimation(0, "loop", true, startTime * 0.01f);
    }
	
	// Update is called once per frame
	void Update () {
        time += Time.deltaTime;
        gameObject.transform.position += new Vector3(0,Mathf.Sin(time/2*Mathf.PI) ,0)*0.01f;
	}
}
