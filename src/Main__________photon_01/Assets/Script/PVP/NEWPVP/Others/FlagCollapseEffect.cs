/*
 * Animates a house's flag while the house collapses. PVPHouse adds this component in init with the
 * HouseFlow transform as flowTarget, then sends flagCollapseEffectType each dead tick: 1 to
 * wobble, 2 to topple. Step 0, the default, does nothing.
 */
using UnityEngine;

public class FlagCollapseEffect : MonoBehaviour {

    int effectStep = 0;

    float flagRotation = 0.0f;
    float statAngle = 0.0f;

    Transform flowTarget = null;

    bool collapseDirection = true;

	public void setFlowTarget (Transform flowTarget) {
        this.flowTarget = flowTarget;
	}

    public void flagCollapseEffectType(int type){

        effectStep = type;
    }


    public void setCollapseDirection(bool direction){

        collapseDirection = direction;
    }
	
	// Update is called once per frame
	void Update () {
	    if(effectStep == 1)
        {
            // ran is 0 or 1. With 0 the angle is 0 and the flag snaps upright; with 1, mul in
            // [-1,1] gives at most sin(1°) in radians converted to degrees, a jitter of about ±1°.
            int ran = Random.Range(0, 2);
            statAngle += 270 + ran * 10;
            float mul = Mathf.Sin(statAngle/360f*(Mathf.PI*2f));
            float angle = Mathf.Sin(mul*ran/360f*(Mathf.PI*2f))*Mathf.Rad2Deg;


            transform.rotation = Quaternion.Euler(0, 0, angle);
        }
        else if(effectStep == 2)
        {

            if(flowTarget == null)
            {
                return;
            }


            float ran = Random.Range(0f,3f);

            // True adds 5–8 per frame and false subtracts 1–4. The sine converted by Rad2Deg
            // swings the flag up to about ±57°.
            flagRotation += collapseDirection ? (5 + ran) : (1 + ran)*-1;
            float flagZAngle = Mathf.Sin(flagRotation/360f*(Mathf.PI*2f))*Mathf.Rad2Deg;

            transform.rotation = Quaternion.Euler(0, 0, flagZAngle);
            // Only y follows the flow target's world y, so the flag sinks with the building.
            transform.localPosition = new Vector3(transform
                                                  .localPosition.x,flowTarget.position.y,transform.localPosition.z );


        }


	}
}
