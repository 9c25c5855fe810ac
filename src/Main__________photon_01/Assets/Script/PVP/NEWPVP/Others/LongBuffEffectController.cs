/*
 * Buff effect that runs the base abilityEffectSet on Start. Its layerSet places copies of
 * buffEffect under the target's "BuffLayer", and on destroy it reports its own gameObject to the
 * delegate.
 */
using UnityEngine;

public class LongBuffEffectController : BuffEffectController {
	
	public Transform buffEffect;
	
	// Use this for initialization
	void Start () {
		
		abilityEffectSet();
		
	}
	
	protected override void layerSet() {

		Transform attackLayer = attackTarget.FindChild("BuffLayer").transform;

		int childCount = 0;

		
		// Spawns one copy per child tagged AimingSpot. If no child has that tag, a single copy
		// goes at the layer's own position.
		foreach(Transform child in attackLayer) 
		{
			if(child.tag == "AimingSpot") {		
				
				Transform effect = Instantiate(buffEffect, child.position, Quaternion.identity) as Transform;
				effect.parent = attackLayer;
				childCount ++;
			}
		}
		
		if(childCount == 0) {
				
			Transform effect = Instantiate(buffEffect, attackLayer.position, Quaternion.identity) as Transform;
			effect.parent = attackLayer;
				
		}
		
		
		
	}
	
	// Update is called once per frame
	void Update () {
		
		
		
	}

    void OnDestroy() {
        if (abilityEffectyDelegate != null) {
            abilityEffectyDelegate(this.gameObject);
        }
    }
}
