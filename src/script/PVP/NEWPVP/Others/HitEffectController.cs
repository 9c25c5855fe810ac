/*
 * Hit effect that runs the base setup on Start, then asks a sibling component to play hitSFX.
 * layerSet reparents it under the target's "BuffLayer" when present and zeroes its local z; on
 * destroy it reports itself to the delegate.
 */
using UnityEngine;

public class HitEffectController : AbilityEffectController {

	// Use this for initialization
	void Start () {
		
		abilityEffectSet();
		
		SendMessage("playSFX", EFFECTSFXTYPE.hitSFX, SendMessageOptions.DontRequireReceiver);
	}
	
	protected override void layerSet() {
		
		Transform BuffLayer = attackTarget.FindChild("BuffLayer");
		
		if(BuffLayer != null) {
						
			this.transform.parent = BuffLayer;
				
		}

        Vector3 effectPos = new Vector3(transform.localPosition.x, transform.localPosition.y, 0.0f);

        transform.localPosition = effectPos;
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
