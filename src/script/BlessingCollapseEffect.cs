/*
 * Moves this object up and down with a followed transform. Once flagged with type 2, it sends
 * "End" to its own components a single time. setFlowTarget must run before Update, which reads the
 * target every frame.
 */
using UnityEngine;

public class BlessingCollapseEffect : MonoBehaviour {

    private int effectStep;

    private float flowTargetStartY;

    private float flowTargetMoveY;

    private float statY;

    private bool startToEnd;

    private Transform flowTarget;

    public void setFlowTarget(Transform flowTarget){
        this.flowTarget = flowTarget;
        flowTargetStartY = flowTarget.transform.position.y;
        statY = gameObject.transform.position.y;
    }

	/// <summary>
	/// (起始:1 结束:2)
	/// </summary>
	/// <param name="type"></param>
    public void flagCollapseEffectType(int type){
        effectStep = type;
    }

    // Update is called once per frame
    void Update () {
        flowTargetMoveY = flowTargetStartY - flowTarget.transform.position.y;
        // Example: the target starts at y 5 and is now at 7, so the move is -2 and this object
        // sits 2 above its own start.
        gameObject.transform.position = new Vector3(gameObject.transform.position.x,statY-flowTargetMoveY,gameObject.transform.position.z);
        // startToEnd stops End from being sent again on later frames.
        if(effectStep == 2 && startToEnd == false){
            SendMessage("End",SendMessageOptions.DontRequireReceiver);
            startToEnd = true;
        }
    }
}
