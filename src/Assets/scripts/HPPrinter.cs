/*
 * A debug helper that, on each hit, logs the object's current HP and the damage received, using
 * the HPController found in Start.
 */
using UnityEngine;

public class HPPrinter : MonoBehaviour , IHitTarget
{
	private HPController hpController;
	// Use this for initialization
	void Start () 
	{
		hpController = gameObject.GetComponent<HPController>();
	}
	
	// Update is called once per frame
	void Update () 
	{
	
	}
	
	public void onHit(int _damge,CreatHitFloatTextController.FloatTextType type)
	{
		if(hpController == null)
			return;
		
		float hpAll = hpController.getMaxHP();
		// HP is treated as a fraction of the maximum: a max of 200 and an HP of 0.25 log 50.
		float nowHP = hpAll*hpController.HP;
		
		Debug.Log(gameObject.name+" HP : "+nowHP);
		Debug.Log("Hit "+gameObject.name+" : "+_damge);
	}
}
