using UnityEngine;

public class FireManMaskAnimation : MonoBehaviour {




    public SkeletonAnimation sAnim;
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}
	public void effectMakeWithName(string animationName)
	{
		// Only "fire_hitten" reacts here, so other broadcast effect names are ignored.
		if (animationName == "fire_hitten") {
            sAnim.state.SetAnimation (0,"15_fire_hitten",false);		
							
		}

	}
}
