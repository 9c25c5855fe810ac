/*
 * Runs a gate door that starts open or closed and can then be blown in once. initialize caches the
 * children, subscribes to the end event of the explosion's Spine animation, puts the door at its
 * open or closed height and hides every effect piece. startBreakIn gives the door a 0.05 s iTween
 * nudge, which then calls moveEnd to hide the door and start the break pieces, smoke and explosion
 * animation; when that animation ends, the explosion object is destroyed. Setting test in the
 * inspector triggers a break-in on the next Update.
 */
using UnityEngine;
using System.Collections;

public class Frontgate : MonoBehaviour {

    private Transform door;
    private Transform doorSmoke;
    private Transform breakPiece;
    private Transform foreground;
    private SkeletonAnimation explosionAnimation;
    private Transform doorExplosion;
    private Transform backgroundPiece;
    private Transform foregroundPiece;
    private float doorOpenY = 2.24f;
    private float doorCloseY = 0.11f;
    private float doorForegroundZ = -30f;


    public bool isBreakIn = false;

    public bool test = false;

    public void initialize (bool isOpen = true) {
        door = transform.FindChild("Door");
        doorSmoke = transform.FindChild("door_smoke");
        breakPiece = transform.FindChild("BreakPiece");
        foreground = transform.FindChild("Foreground");
        doorExplosion = transform.FindChild("DoorExplosion");
        backgroundPiece = transform.FindChild("BackgroundPiece");
        foregroundPiece= transform.FindChild("ForegroundPiece");

        explosionAnimation = doorExplosion.GetComponent<SkeletonAnimation>();
        explosionAnimation.state.End += onSpineEndEvent;

        float doorYTarget = isOpen ? doorOpenY : doorCloseY;

        // When closed, the foreground is moved to z -30 and its piece 0.1 further forward, at
        // -30.1.
        if (!isOpen) {
            foreground.localPosition = new Vector3(foreground.localPosition.x, foreground.localPosition.y, doorForegroundZ);
            foregroundPiece.localPosition = new Vector3(foregroundPiece.localPosition.x, foregroundPiece.localPosition.y, doorForegroundZ - 0.1f);
        }
        door.localPosition = new Vector3(door.localPosition.x, doorYTarget, door.localPosition.z);
        // The explosion sits 0.1 behind the door along z.
        doorExplosion.localPosition = new Vector3(doorExplosion.localPosition.x, doorExplosion.localPosition.y, door.localPosition.z + 0.1f);
        doorSmoke.gameObject.SetActive(false);
        breakPiece.gameObject.SetActive(false);
        doorExplosion.gameObject.SetActive(false);
        backgroundPiece.gameObject.SetActive(false);
        foregroundPiece.gameObject.SetActive(false);
    }

    void Update() {
        if (test) {
            startBreakIn();
            test = false;
        }
    }

    public void onSpineEndEvent (Spine.AnimationState state, int trackIndex) {
        Destroy(doorExplosion.gameObject);
    }

    public void startBreakIn () {
        // Guards so repeated calls cannot restart the break-in.
        if (isBreakIn) return;
        isBreakIn = true;
        Hashtable hs = iTween.Hash(
            "x", -0.22f,
            "easeType", "easeInQuad",
            "loopType", "none",
            "delay", 0f,
            "time", 0.05f,
            "islocal", true,
            "oncomplete", "moveEnd",
            "oncompletetarget", gameObject
            );
        iTween.MoveTo(door.gameObject, hs);
        breakPiece.gameObject.SetActive(true);
        doorExplosion.gameObject.SetActive(true);
        // DontRequireReceiver keeps the call from raising an error when no component on this
        // object handles playSFX.
        SendMessage("playSFX", 0, SendMessageOptions.DontRequireReceiver);
    }

    /// <summary>
    /// iTween calls this by name through "oncomplete", so renaming it stops the break-in sequence
    /// after the nudge.
    /// </summary>
    private void moveEnd () {
        door.gameObject.SetActive(false);

        BreakPieceEffectController bpc = breakPiece.GetComponent<BreakPieceEffectController>();
        bpc.initialize();
        bpc.breakPiece();

        doorSmoke.gameObject.SetActive(true);
        explosionAnimation.state.SetAnimation(0, "door_explosion", false);
    }

}
