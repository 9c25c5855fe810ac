/*
 * Animates the one-to-three star rating of a result. Stars earned earlier appear on a background
 * that flips into view, and then each newly earned star pops in with an elastic scale tween; the
 * tweens are chained through iTween completion callbacks. Star patterns are coded as 1 for the
 * first star, 2 for the first and second, 3 for the first and third, and 4 for all three. The
 * caller runs initialize once, then setShowStarNumber, then show; when the count of shown stars
 * reaches the target, animationCompleDelet fires and the stars' info buttons are enabled. Pressing
 * a button shows a localized explanation above it until the mouse button is released.
 */
using UnityEngine;
using System.Collections;

public class ResultStarPanel : MonoBehaviour {

	public Transform 	star01, star02, star03;
	public Transform	starShine01, starShine02, starShine03;
	public Transform	starBG02, starBG03;
	public GameObject 	star01Btn, star02Btn, star03Btn;
	public GameObject 	startInfo;
	public TextMeshEx 	startLabel;
	
	/// <summary>
	/// Pattern code of the stars earned before this result, from 0 to 4.
	/// </summary>
	public int 			startType;
	/// <summary>
	/// Pattern code to end on; it is -1 until set, and show does nothing while it is not positive.
	/// </summary>
	public int 			starShowNumber = -1;
	
	private float 		animationTime = 0.5f;
	private float		star01X = -0.99f, star02X = -0.01f, star03X = 0.99f;
	private bool		starBG03Use = false;
	private bool		show01 = false, show02 = false, show03 = false;
	/// <summary>
	/// startNumber counts the stars shown so far and startTarget the number of stars to reach, both
	/// converted from pattern codes; the completion callbacks advance startNumber.
	/// </summary>
	private int			startNumber, startTarget;
	
	public VoidDelegate	animationCompleDelet;

	void Start(){
	}
	
	void Update(){
		// A left-button release anywhere closes the info popup.
		if(Input.GetMouseButtonUp(0)){
			iconBtnPressUp();
		}
	}

	public void initialize(){
		star01.parent = transform;
		star02.parent = transform;
		star03.parent = transform;
		
		star01.localPosition = new Vector3(star01X, 0, -0.05f);
		star02.localPosition = new Vector3(star02X, 0, -0.05f);
		star03.localPosition = new Vector3(star03X, 0, -0.05f);
		
		starShine01.localPosition = new Vector3(star01X, -0.01f, -0.1f);
		starShine02.localPosition = new Vector3(star02X, -0.01f, -0.1f);
		starShine03.localPosition = new Vector3(star03X, -0.01f, -0.1f);

		starBG02.localPosition = new Vector3(0, 0.37f, 0);
		starBG03.localPosition = new Vector3(0, 0.37f, 0);
		
		// new Vector3() is zero, so every star starts invisible until it is tweened or set to full
		// scale.
		star01.localScale = new Vector3();
		star02.localScale = new Vector3();
		star03.localScale = new Vector3();
		
		starBG02.localRotation = Quaternion.Euler(new Vector3(0, 0, 0));
		starBG03.localRotation = Quaternion.Euler(new Vector3(0, 0, 0));
		
		// Run initialize only once, because each call adds the handler again.
		star01Btn.GetComponent<UIEventListener>().OnTouchStartDelegateList += iconBtnPress;
		star02Btn.GetComponent<UIEventListener>().OnTouchStartDelegateList += iconBtnPress;
		star03Btn.GetComponent<UIEventListener>().OnTouchStartDelegateList += iconBtnPress;
		startLabel.gameObject.GetComponent<UILabel>().text = " ";
		
		star01.gameObject.SetActive(false);
		star02.gameObject.SetActive(false);
		star03.gameObject.SetActive(false);
		
		starShine01.gameObject.SetActive(false);
		starShine02.gameObject.SetActive(false);
		starShine03.gameObject.SetActive(false);
		
		starBG02.gameObject.SetActive(false);
		starBG03.gameObject.SetActive(false);
		
		star01Btn.SetActive(false);
		star02Btn.SetActive(false);
		star03Btn.SetActive(false);
		
		startInfo.SetActive(false);
	}
	
	/// <summary>
	/// Codes 3 and 4 both drop by one because 2 and 3 each mean two stars: 4 becomes a count of 3
	/// and 3 a count of 2, while 0, 1 and 2 stay the same. For number 4 and typeNumber 1,
	/// startTarget is 3 and startNumber is 1.
	/// </summary>
	public void setShowStarNumber(int number, int typeNumber, bool firstPassBGUse = false){
		starBG03Use = firstPassBGUse;
		starShowNumber = number;
		startType = typeNumber;
		startTarget = number >= 3 ? number - 1 : number;
		startNumber = typeNumber >= 3 ? typeNumber - 1 : typeNumber;
	}
	
	public void show(){
		// Places the earned stars first, then starts the background flip, whose completion begins
		// the chain.
		if(starShowNumber > 0){
			setStartType();
			starBGShow();
		}
	}

	public void hide(){
		starBG02.gameObject.SetActive(false);
		starBG03.gameObject.SetActive(false);
		star01.gameObject.SetActive(false);
		star02.gameObject.SetActive(false);
		star03.gameObject.SetActive(false);
		
		starShine01.gameObject.SetActive(false);
		starShine02.gameObject.SetActive(false);
		starShine03.gameObject.SetActive(false);
	}
	
	/// <summary>
	/// Jumps straight to the final pattern at full scale, with no tweens, shines, sound, show flags
	/// or buttons.
	/// </summary>
	public void quickShow(){
		if(starShowNumber == 1){
			star01.gameObject.SetActive(true);
			star01.localScale = new Vector3(1, 1, -0.1f);
		}else if(starShowNumber == 2){
			star01.gameObject.SetActive(true);
			star02.gameObject.SetActive(true);
			star01.localScale = new Vector3(1, 1, -0.1f);
			star02.localScale = new Vector3(1, 1, -0.1f);
		}else if(starShowNumber == 3){
			star01.gameObject.SetActive(true);
			star03.gameObject.SetActive(true);
			star01.localScale = new Vector3(1, 1, -0.1f);
			star03.localScale = new Vector3(1, 1, -0.1f);
		}else if(starShowNumber == 4){
			star01.gameObject.SetActive(true);
			star02.gameObject.SetActive(true);
			star03.gameObject.SetActive(true);
			star01.localScale = new Vector3(1, 1, -0.1f);
			star02.localScale = new Vector3(1, 1, -0.1f);
			star03.localScale = new Vector3(1, 1, -0.1f);
		}
	}

	//////////////////////////////////// Private Methods

	private void setStartType(){
		// Earned stars are set to full scale and parented to the chosen background so they turn
		// with it; their show flags stop them from being replayed later.
		Transform BigStart	= starBG03Use ? starBG03 : starBG02;
		switch(startType){
		case 0:
			break;
		case 1:
			star01.gameObject.SetActive(true);
			star01.localScale = new Vector3(1, 1, -0.1f);
			star01.parent = BigStart;
			show01 = true;
			break;
		case 2:
			star01.gameObject.SetActive(true);
			star02.gameObject.SetActive(true);
			star01.localScale = new Vector3(1, 1, -0.1f);
			star02.localScale = new Vector3(1, 1, -0.1f);
			star01.parent = BigStart;
			star02.parent = BigStart;
			show01 = true;
			show02 = true;
			break;
		case 3:
			star01.gameObject.SetActive(true);
			star03.gameObject.SetActive(true);
			star01.localScale = new Vector3(1, 1, -0.1f);
			star03.localScale = new Vector3(1, 1, -0.1f);
			star01.parent = BigStart;
			star03.parent = BigStart;
			show01 = true;
			show03 = true;
			break;
		case 4:
			star01.gameObject.SetActive(true);
			star02.gameObject.SetActive(true);
			star03.gameObject.SetActive(true);
			star01.localScale = new Vector3(1, 1, -0.1f);
			star02.localScale = new Vector3(1, 1, -0.1f);
			star03.localScale = new Vector3(1, 1, -0.1f);
			star01.parent = BigStart;
			star02.parent = BigStart;
			star03.parent = BigStart;
			show01 = true;
			show02 = true;
			show03 = true;
			break;
		}
		// Tipped 90 degrees about x so that starBGShow can rotate it back to zero.
		BigStart.localRotation = Quaternion.Euler(new Vector3(90, 0, 0));
	}
	
	//////////////////////////////////// Public Methods

	public void onStarBGCompleted(){
		// Picks the first new star from the earned pattern startType and the target pattern
		// starShowNumber; for startType 1 and target 4, star02 comes next.
		if(startType == 0){
			if(starShowNumber >= 1){
				star01Show();
			}
		}else if(startType == 1){
			if(starShowNumber == 2 || starShowNumber == 4){
				star02Show();
			}else if(starShowNumber == 3){
				star03Show();
			}
		}else if(startType == 2){
			if(starShowNumber == 3 || starShowNumber == 4){
				star03Show();
			}
		}else if(startType == 3){
			if(starShowNumber == 2 || starShowNumber == 4){
				star02Show();
			}
		}
		// Also covers the case where nothing is new: startType 2 with target 2 gives startNumber 2
		// and startTarget 2, so completion fires at once.
		animationCompleCheck();
	}

	public void onStar01Completed(){
		// Each finished pop advances the count and may chain the next star. With 0 earned and
		// target 4, the chain runs star01, star02, star03; the star03 callback's request for
		// star02 is skipped by its show flag, and startNumber ends at 3.
		if(startNumber <= startTarget){
			if(starShowNumber == 2 || starShowNumber == 4){
				star02Show();
			}else if(starShowNumber == 3){
				star03Show();
			}
			startNumber++;
			animationCompleCheck();
		}
	}

	public void onStar02Completed(){
		if(startNumber <= startTarget){
			// With startType 3, star03 is already placed, so star03 is chained here only when
			// another start is heading for pattern 4.
			if(startType != 3 && starShowNumber == 4){
				star03Show();
			}
			startNumber++;
			animationCompleCheck();
		}
	}

	public void onStar03Completed(){
		if(startNumber <= startTarget){
			// With startType 2, star02 is already placed, so star02 is chained here only when
			// another start is heading for pattern 4.
			if(startType != 2 && starShowNumber == 4){
				star02Show();
			}
			startNumber++;
			animationCompleCheck();
		}
	}

	/////////////////////////////////////// Animation

	private void starBGShow(){
		Transform BigStart	= starBG03Use ? starBG03 : starBG02;
		
		BigStart.gameObject.SetActive(true);
		
		Hashtable args = iTween.Hash(
			"x", 0.0f, 
			"easeType", "easeOutBack", "islocal", true, "time", 0.6f, "delay", 0, 
			"oncomplete", "onStarBGCompleted", "oncompletetarget", gameObject);
		iTween.RotateTo(BigStart.gameObject, args);
	}

	private void star01Show(){
		// The flag keeps a star from tweening or playing its sound twice when two paths request
		// it.
		if(show01 == false){
			star01.gameObject.SetActive(true);
			Hashtable args = iTween.Hash(
				"x", 1.0f, "y", 1.0f,
				"easeType", "easeOutElastic", "islocal", true, "time", animationTime, "delay", 0, 
				"oncomplete", "onStar01Completed", "oncompletetarget", gameObject);
			iTween.ScaleTo (star01.gameObject, args);
			starShine01.gameObject.SetActive(true);
			show01 = true;
			SFXspeaker.play(star01.gameObject, "summongem_get", 0.5f);
		}
	}

	private void star02Show(){
		if(show02 == false){
			star02.gameObject.SetActive(true);
			Hashtable args = iTween.Hash(
				"x", 1.0f, "y", 1.0f,
				"easeType", "easeOutElastic", "islocal", true, "time", animationTime, "delay", 0, 
				"oncomplete", "onStar02Completed", "oncompletetarget", gameObject);
			iTween.ScaleTo (star02.gameObject, args);
			starShine02.gameObject.SetActive(true);
			show02 = true;
			SFXspeaker.play(star02.gameObject, "summongem_get", 0.5f);
		}
	}

	private void star03Show(){
		if(show03 == false){
			star03.gameObject.SetActive(true);
			Hashtable args = iTween.Hash(
				"x", 1.0f, "y", 1.0f,
				"easeType", "easeOutElastic", "islocal", true, "time", animationTime, "delay", 0, 
				"oncomplete", "onStar03Completed", "oncompletetarget", gameObject);
			iTween.ScaleTo (star03.gameObject, args);
			starShine03.gameObject.SetActive(true);
			show03 = true;
			SFXspeaker.play(star03.gameObject, "summongem_get", 0.5f);
		}
	}

	private void animationCompleCheck(){
		// Buttons appear only for stars that are showing, whether they were earned before or
		// popped in now.
		if(startNumber >= startTarget){
			if(animationCompleDelet != null){
				animationCompleDelet(gameObject);
			}
			if(show01){ star01Btn.SetActive(true); }
			if(show02){ star02Btn.SetActive(true); }
			if(show03){ star03Btn.SetActive(true); }
		}
	}

	/////////////////////////////////////// Info Display

	public void iconBtnPress(GameObject go){
		// Moves the popup to the pressed button's x while keeping its y and z, and loads the
		// matching localized star text; for any other object, the popup shows with its current
		// text.
		if(go == star01Btn){
			startInfo.transform.localPosition = new Vector3(star01Btn.transform.localPosition.x, startInfo.transform.localPosition.y, startInfo.transform.localPosition.z);
			startLabel.setText(DatabaseManager.getRuntime().localeString(new object[]{"dialogs","starMeaning","star01"}));
		}else if(go == star02Btn){
			startInfo.transform.localPosition = new Vector3(star02Btn.transform.localPosition.x, startInfo.transform.localPosition.y, startInfo.transform.localPosition.z);
			startLabel.setText(DatabaseManager.getRuntime().localeString(new object[]{"dialogs","starMeaning","star02"}));
		}else if(go == star03Btn){
			startInfo.transform.localPosition = new Vector3(star03Btn.transform.localPosition.x, startInfo.transform.localPosition.y, startInfo.transform.localPosition.z);
			startLabel.setText(DatabaseManager.getRuntime().localeString(new object[]{"dialogs","starMeaning","star03"}));
		}
		startInfo.SetActive(true);
	}
	
	public void iconBtnPressUp(){
		// Resets both the underlying UILabel and the TextMeshEx wrapper to a single space.
		startLabel.gameObject.GetComponent<UILabel>().text = " ";
		startLabel.setText(" ");
		startInfo.SetActive(false);
	}
}
