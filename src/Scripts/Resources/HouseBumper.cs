/*
 * Gives an avatar transform a squash on press and a springy pop back on release. A mouse press
 * starts pressDownAnim, which shrinks the avatar toward minimumScale. A release, or moving the
 * pointer past the raycaster's drag threshold, starts popUpAnim, which swings the scale back to
 * its rest size with a fading wobble. initialize must run before any press, since it supplies the
 * avatar, its rest scale and the threshold.
 */
using UnityEngine;
using System.Collections;

public class HouseBumper : MonoBehaviour {
	private float dragThres;
	
	private Transform avatar;
	private Vector3 originScale;
	private Vector3 mousePos;
	private bool isPressed;
	
	public Vector3 minimumScale = new Vector3(1.05f, 0.95f, 1f);
	public float pressDownTime = 0.1f;
	public float popUpTime = 0.6f;
	private bool isEnable = true;
	
	/// <summary>
	/// Setting this either way snaps the avatar back to its rest scale and cancels both animations,
	/// so no press is left half finished.
	/// </summary>
	public bool enable{
		get{
			return isEnable;
		}
		set{
			isEnable = value;
			if(avatar != null){
				avatar.localScale = originScale;
				isPressed = false;
                StopCoroutine("pressDownAnim");
                StopCoroutine("popUpAnim");
			}
		}
	}
	
	public void initialize(Transform avatar){
		this.avatar = avatar;
		originScale = avatar.localScale;
		dragThres = Camera.main.GetComponent<Raycaster>().dragThres;
	}
	
	
	void Update(){
		if(isPressed && isEnable){
			// The pointer is compared in screen pixels against the position saved at press time.
			if((Input.mousePosition - mousePos).magnitude > dragThres){
				OnMouseUp();
			}
		}
	}
	
	void OnMouseDown() {
		if(!isPressed && isEnable){
			isPressed = true;
			mousePos = Input.mousePosition;
			startPress();
		}
	}
	
	void OnMouseUp(){
		if(isPressed && isEnable){
			isPressed = false;
			endPress();
		}
	}


    void startPress() {
        StopCoroutine("pressDownAnim");
        StopCoroutine("popUpAnim");
        StartCoroutine("pressDownAnim");
    }

    IEnumerator pressDownAnim() {
        //Dont start if the parameter is wrong.
        if (originScale.y - minimumScale.y == 0) { yield break; }

        Vector3 delta = avatar.localScale - minimumScale;
        // Resumes from the current scale: with rest y 1 and minimum y 0.95, a current y of 0.975
        // gives rate 0.5 and a 0.05 s run instead of 0.1 s.
        float rate = delta.y / (originScale.y - minimumScale.y);
        float timer = pressDownTime * rate;
		
        while (timer > 0) {
			avatar.localScale = minimumScale + (originScale - minimumScale) * (timer / pressDownTime);
			timer -= Time.deltaTime;
			yield return null;
		}
		
		avatar.localScale = minimumScale;
    }

    void endPress() {
        StopCoroutine("pressDownAnim");
        StopCoroutine("popUpAnim");
        StartCoroutine("popUpAnim");
    }

    IEnumerator popUpAnim() {
        //Dont start if the parameter is wrong.
        if (originScale.y - minimumScale.y == 0) { yield break; }
        Vector3 curScale = avatar.localScale;
        Vector3 delta = originScale - curScale;
        float timer = 0;
        while (timer < popUpTime) {
            // At timer 0 the cosine is 1, so the scale equals the release scale. The amplitude
            // then shrinks linearly to zero, giving 1.75 swings over popUpTime.
            avatar.localScale = originScale - delta * Mathf.Cos(timer / popUpTime * 3.5f * Mathf.PI);
            delta = (originScale - curScale) * (1 - timer / popUpTime);
            timer += Time.deltaTime;
            yield return null;
        }

        avatar.localScale = originScale;
    }
}
