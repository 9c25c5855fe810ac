using UnityEngine;

public class FollowTarget : MonoBehaviour {


    public Transform followhitTarget = null;


	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
        
        if(followhitTarget == null) {

            return;
        }

        // Copies x and y only and keeps its own z. With no target it stays where it is.
        transform.position = new Vector3(followhitTarget.position.x, followhitTarget.position.y, transform.position.z);
        
	
	}

    public void setHitTarget(Transform target) {

        followhitTarget = target;
    }


}
