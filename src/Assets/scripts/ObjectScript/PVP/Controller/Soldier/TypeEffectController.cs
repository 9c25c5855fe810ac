/*
 * Status effect that runs the inherited abilityEffectSet on Start. Its layerSet override moves it
 * to attackTarget's "StatusEffectPoint", parents it under "BuffLayer" and resets its rotation. On
 * destruction it reports to abilityEffectyDelegate.
 */
using UnityEngine;

public class TypeEffectController : AbilityEffectController 
{
	
	// Use this for initialization
	void Start () 
	{
		abilityEffectSet();
	
	}
	
	// Update is called once per frame
	void Update () 
	{
	
	}
	
	protected override void layerSet()
	{
		Transform slotPoint = attackTarget.FindChild("BuffLayer").transform;

		Transform effectPoint = attackTarget.FindChild("StatusEffectPoint").transform;
		
		transform.position = effectPoint.position;
		
		transform.parent = slotPoint;
		
		// Local z is zeroed after parenting so the effect sits in the layer's plane.
		Vector3 localVector = new Vector3(transform.localPosition.x, transform.localPosition.y, 0);
		transform.localPosition = localVector;
		
		transform.rotation = new Quaternion();
	}
	

	void OnDestroy()
	{
		if(abilityEffectyDelegate != null)
		{
			abilityEffectyDelegate(this.gameObject);
		}
	}
}
