/*
 * Temporarily moves this object to the highlight layer's depth and drops it back half a second
 * later. setHealthBarShow moves it and arms the timer. Update counts down and calls
 * resetHealthBar, which restores the z recorded in Start.
 */
using UnityEngine;

public class HealthBarShow : MonoBehaviour  {
	private float displayTime = 0.5f;
	private float displayTimer = -1f;
	private bool isHealthShow = false;
	private Vector3 startPosition;

	// Use this for initialization
	void Start () {
		startPosition = transform.position;
	}
	

	void Update () {
		if(!isHealthShow){
			return;
		}
		
		displayTimer -= Time.deltaTime;
		if(displayTimer < 0){
			resetHealthBar ();
		}	
	}

	public void showFloatText(int hp){
		setHealthBarShow();
	}

	public void setHealthBarShow()
	{
		Transform hightLightLayerTrans = GameObject.Find("HightLightLayer").transform;
		Transform healthBarLayerTrans = GameObject.Find("HPBarLayer").transform;
		if(hightLightLayerTrans == null)
		{
			return;
		}
		// Keeps the bar's offset from the HP bar layer. Example: a start z of 5 and a layer z of 3
		// give 2, so the bar sits at highlight z + 2.
		float hpBarZ = startPosition.z - healthBarLayerTrans.position.z;
		transform.position = new Vector3(transform.position.x, transform.position.y, 
		                                      hightLightLayerTrans.position.z + hpBarZ);
		displayTimer = displayTime; 
		isHealthShow = true;
	}

	public void resetHealthBar()
	{
		Transform hightLightLayerTrans = GameObject.Find("HightLightLayer").transform;
		if(hightLightLayerTrans == null)
		{
			return;
		}
		
		transform.position = new Vector3(transform.position.x, transform.position.y, startPosition.z );
	}
}
