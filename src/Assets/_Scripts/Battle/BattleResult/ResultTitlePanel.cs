/*
 * Drives the battle result title: it picks which win or lose and attack or defense sprites to
 * render, pops the panel in with a bounce scale tween, and spins the glow while it is shown.
 * initialize must run first, because it caches the child objects and builds the two reusable tween
 * tables, and it then leaves the panel hidden. show enables the chosen renderers, activates the
 * object and scales it up to full size, and the parent object receives onAniCompleted when the
 * bounce ends. hide deactivates the object and sets a target scale of zero.
 */
using UnityEngine;
using System.Collections;

public class ResultTitlePanel : MonoBehaviour {
	
	private GameObject Win_TitleBG;
	private GameObject Lose_TitleBG;
	
	private GameObject Win_Glow;
	private GameObject Lose_Glow;
	
	private GameObject Win_Big;
	private GameObject Lose_Big;

    private GameObject Win_Attack;
    private GameObject Win_Defense;
    private GameObject Lose_Attack;
    private GameObject Lose_Defense;

    /// <summary>
    /// Set by show and cleared by hide; Update spins the glows only while it is true.
    /// </summary>
    private bool isShow = false;

	/// <summary>
	/// Despite the name, this is degrees per second: at 50 and 60 frames per second, each glow
	/// turns about 0.83 degrees per frame.
	/// </summary>
	public float rotateTime = 50f;

	private Hashtable startAniParam;
	private Hashtable endAniParam;

	/// <summary>
	/// Every named child must exist, because Transform.Find returns null for a missing one and the
	/// .gameObject access then throws.
	/// </summary>
	public void initialize(){
		Win_TitleBG = transform.Find("Win_TitleBG").gameObject;
		Lose_TitleBG = transform.Find("Lose_TitleBG").gameObject;

		Win_Glow = transform.Find("Win_Glow").gameObject;
		Lose_Glow = transform.Find("Lose_Glow").gameObject;

		Win_Big = transform.Find("Win_Big").gameObject;
		Lose_Big = transform.Find("Lose_Big").gameObject;

        Win_Attack = transform.Find("Win_Attack").gameObject;
        Win_Defense = transform.Find("Win_Defense").gameObject;
        Lose_Attack = transform.Find("Lose_Attack").gameObject;
        Lose_Defense = transform.Find("Lose_Defense").gameObject;

		// Built once and reused on each show: after a 0.2 second delay it scales to 1 with a
		// bounce over one second, then sends onAniCompleted to the parent object.
		startAniParam = iTween.Hash (
			"x", 1.0f,
			"y", 1.0f,
			"easeType", "easeOutBounce",
			"loopType", "none",
			"delay", .2,
			"time", 1.0f,
			"oncomplete","onAniCompleted",
			"oncompletetarget",gameObject.transform.parent.gameObject
			);

		endAniParam= iTween.Hash (
			"x", 0,
			"y", 0,
			"loopType", "none"
			);

		hide();
	}
	
	void Update () {
		if(isShow){
		   	// Both glows turn every frame, whichever one is rendered.
		   	Win_Glow.transform.Rotate(Vector3.forward, rotateTime*Time.deltaTime);
			Lose_Glow.transform.Rotate(Vector3.forward, rotateTime*Time.deltaTime);
		}
	}

	void OnDrawGizmos(){
		Vector3 vector3 = Vector3.zero;
		// Averages the bounds centres of the direct children, so each child is expected to carry a
		// Renderer.
		foreach (Transform t in gameObject.transform)
		{
			vector3 += t.gameObject.GetComponent<Renderer>().bounds.center;
		}
		vector3 /= gameObject.transform.childCount;
		Bounds bounds = new Bounds(vector3, Vector3.zero);
		// Grows a zero-size box at that average until it encloses every child's bounds, which
		// gives the size of the editor outline drawn below.
		foreach (Transform t in gameObject.transform) {
			bounds.Encapsulate(t.gameObject.GetComponent<Renderer>().bounds);
		}	
		Gizmos.color = Color.yellow;
		Gizmos.DrawWireCube(vector3, bounds.size);
		
	}

    public void show(bool isWin){
        show(true, isWin);
    }

    /// <summary>
    /// Within each win/lose pair exactly one renderer is on, and exactly one of the four badges is
    /// on: for isAttack false and isWin true, only Win_Defense shows.
    /// </summary>
    public void show(bool isAttack, bool isWin){
        
        Win_TitleBG.GetComponent<Renderer>().enabled = isWin;
        Lose_TitleBG.GetComponent<Renderer>().enabled = !isWin;
        
        Win_Glow.GetComponent<Renderer>().enabled = isWin;
        Lose_Glow.GetComponent<Renderer>().enabled = !isWin;
        
        Win_Big.GetComponent<Renderer>().enabled = isWin;
        Lose_Big.GetComponent<Renderer>().enabled = !isWin;

        Win_Attack.GetComponent<Renderer>().enabled = (isAttack && isWin);
        Win_Defense.GetComponent<Renderer>().enabled = (!isAttack && isWin);
        Lose_Attack.GetComponent<Renderer>().enabled = (isAttack && !isWin);
        Lose_Defense.GetComponent<Renderer>().enabled = (!isAttack && !isWin);

		isShow = true;
		gameObject.SetActive(true);
        iTween.ScaleTo (gameObject, startAniParam);
	}

	public void hide(){
		isShow = false;
		gameObject.SetActive(false);
        iTween.ScaleTo (gameObject, endAniParam);
	}
}
