/*
 * Draws a sprite health bar from a middle child "Health" and optional end caps "HealthLeft" and
 * "HealthRight", and animates it toward a target fraction between 0 and 1. Callers set the target
 * through HP, setHP or setHPimmed. Update moves the shown value current toward hp at speed per
 * second and rescales the middle sprite through updateHealthbar. With autoHide, each HP change
 * shows the bar for displayTime seconds, and Update hides it when that timer runs out. Update does
 * nothing until initialize has found the parts.
 */
using UnityEngine;

public class HealthBar : MonoBehaviour 
{
	public	float	speed=2f;
	public	bool	autoHide = true;
	private	float	hp;
	private	float	displayTime = 0.5f;
	private	float	displayTimer = -1f;
	public	bool	isHiding = false;
	
	private	float	current;
	
	private	Transform health;
	private	Transform healthLeft;
	private	Transform healthRight;
	private float sideSize;
	private float initScale = 1f;
	
	public float threshold1 = 0.7f;
	public Color thresholdColor1 = new Color(1f,0f,0.098f);
	public float threshold2 = 0.99f;
	public Color thresholdColor2 = new Color(1f, 0.776f,0f);
	public float threshold3 = 1f;
	public Color thresholdColor3 = new Color(0.145f, 0.941f, 0.145f);	
	public bool autoColoring = false;
	
	public void initializeHPBarViaMessage(){
		initialize ();
	}
	
	public void initialize(float hp = 1f)
	{
		health = transform.Find("Health");
		initScale = health.localScale.x;
		healthLeft = transform.Find("HealthLeft");
		healthRight = transform.Find("HealthRight");
		if(healthRight != null)
		{
			sideSize = healthRight.GetComponent<SpriteRenderer>().bounds.size.x;
			// Turns the cap's world width into one cap's share of the whole bar. Example: a cap
			// width of 0.1 and an initScale of 0.8 give 0.1 / (0.2 + 0.8) = 0.1.
			sideSize /= (2*sideSize + initScale);
		}else{
			sideSize = 0;
		}
		
		// Hiding before hp is set keeps an auto-hiding bar invisible until the first HP change.
		if(autoHide){
			hide ();
		}
		this.hp = hp;
		current = hp;

		updateHealthbar();
	}
	
	/// <summary>
	/// Renderer toggles are skipped while hidden so they don't undo hide(). Each part shows only
	/// once current passes its share: with sideSize 0.1, the right cap needs more than 0.9.
	/// </summary>
	private void updateHealthbar(){
		if(!isHiding){
			if(healthRight != null)
			{
				healthRight.GetComponent<Renderer>().enabled = (current > 1-sideSize);
			}
			if(healthLeft != null)
			{
				healthLeft.GetComponent<Renderer>().enabled = (current > sideSize);
			}
			health.GetComponent<Renderer>().enabled = (current > sideSize);
		}
		
		// Example: sideSize 0.1 and current 0.5 give 0.1 + 0.8 * 0.5 = 0.5, so the middle is
		// scaled to half of initScale.
		float hbLength = sideSize + (1-2*sideSize)*current;
		health.localScale = new Vector3(hbLength*initScale, health.localScale.y);
	}
	
	// Update function for smoothly changing the display of the health bar.
	void Update ()
	{
		// After the display window ends nothing updates, so current catches up with hp only while
		// the bar shows.
		if(autoHide && displayTimer <= 0){
			return;
		}
		
		if(health == null){
			return;
		}
		
		if(autoColoring){
			if(current <= threshold1){
				applyColor(thresholdColor1);
			}else if(current <= threshold2){
				applyColor(thresholdColor2);
			}else{
				applyColor(thresholdColor3);
			}
		}
		
		
		if(autoHide){
			displayTimer -= Time.deltaTime;
			if(displayTimer < 0){
				hide ();
			}
		}
		if(hp == current){
			return;
		}
		
		float diff = hp - current;
		// Steps by speed * deltaTime toward hp and snaps once within one step. With speed 2 and
		// deltaTime 0.02, current goes 1 → 0.96 → 0.92 toward an hp of 0.5.
		if(Mathf.Abs (diff) > speed * Time.deltaTime){
			current += diff / Mathf.Abs (diff) * speed * Time.deltaTime;
		}else{
			current = hp;
		}
		if(current > 1){
			current = 1;
		}else if(current < 0){
			current = 0;
		}
		updateHealthbar();
	}
	
	public void setHP(float hp)
	{
		HP = hp;
	}
	public void setHPimmed(float hp)
	{		
		current = hp;
		HP = hp;
		updateHealthbar();
	}
	public float HP{
		get{
			return hp;
		}
		// Stores the target clamped to [0, 1]. With autoHide, a change shows the bar and restarts
		// the timer.
		set{
			if(hp == value){
				return;
			}
			hp = value;
			if(hp < 0){
				hp = 0;
			}else if(hp > 1){
				hp = 1;
			}
			if(autoHide){
				show();
				displayTimer = displayTime;
			}
		}
	}
	
	//显示血条
	public void show()
	{
		if(health == null)
		{
			health = transform.Find("Health");
			healthLeft = transform.Find("HealthLeft");
			healthRight = transform.Find("HealthRight");
		}
	
		isHiding = false;
		if (GetComponent<Renderer>() != null) {
			GetComponent<Renderer>().enabled = true;
		}
		health.GetComponent<Renderer>().enabled = (current > sideSize);
		
		if(healthRight != null)
		{
			healthRight.GetComponent<Renderer>().enabled = (current > 1-sideSize);
		}
		
		if(healthLeft != null)
		{
			healthLeft.GetComponent<Renderer>().enabled = (current > sideSize);
		}
	}
	
	//隐藏血条
	public void hide(){
		
		if(health == null)
		{
			health = transform.Find("Health");
			healthLeft = transform.Find("HealthLeft");
			healthRight = transform.Find("HealthRight");
		}
		
		isHiding = true;
		if (GetComponent<Renderer>() != null) {
			GetComponent<Renderer>().enabled = false;
		}
		health.GetComponent<Renderer>().enabled = false;
		if(healthLeft != null)
		{
			healthLeft.GetComponent<Renderer>().enabled = false;
		}
		if(healthRight != null)
		{
			healthRight.GetComponent<Renderer>().enabled = false;
		}
	}
	
	/// <summary>
	/// Forwards the cutoff flag and area to the UIIcon on the root and on each part that has one.
	/// </summary>
	public	void setCutoff (bool _cutoff, Vector4 _cutoffArea = new Vector4())
	{
		UIIcon _cutoffGroup = GetComponent<UIIcon>();
		if(_cutoffGroup != null){
			_cutoffGroup.setCutoff(_cutoff, _cutoffArea);
		}
		_cutoffGroup = health.GetComponent<UIIcon>();
		if(_cutoffGroup != null){
			_cutoffGroup.setCutoff(_cutoff, _cutoffArea);
		}
		_cutoffGroup = healthLeft.GetComponent<UIIcon>();
		if(_cutoffGroup != null){
			_cutoffGroup.setCutoff(_cutoff, _cutoffArea);
		}
		_cutoffGroup = healthRight.GetComponent<UIIcon>();
		if(_cutoffGroup != null){
			_cutoffGroup.setCutoff(_cutoff, _cutoffArea);
		}
	}
	
	public	void setHpBarPositionZ(float hpBarPositionZ){
		transform.position = new Vector3(transform.position.x, transform.position.y, (hpBarPositionZ));
	}
	
	public	void setHpBarLocalPositionY(float hpBarPositionY){
		transform.localPosition = new Vector3(transform.localPosition.x, hpBarPositionY, transform.localPosition.z);
	}
	
	private void applyColor(Color c)
	{
		if(health == null){
			health = transform.Find("Health");
			healthLeft = transform.Find("HealthLeft");
			healthRight = transform.Find("HealthRight");
		}
		health.GetComponent<SpriteRenderer>().color = c;

		if(healthLeft != null){
			healthLeft.GetComponent<SpriteRenderer>().color = c;
		}
		if(healthRight != null){
			healthRight.GetComponent<SpriteRenderer>().color = c;
		}
	}
	
}
