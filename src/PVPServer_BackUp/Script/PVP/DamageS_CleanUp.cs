/*
 * Positive CleanUp effect; adding it through DamageController wipes the target's negative effects.
 */
using UnityEngine;

public class DamageS_CleanUp : DamageSender{
	
			public override DamageType damageType{ 
				get{
					return DamageType.CleanUp;
				}set{
					
				}
			}
	
			public override bool negativeDamage{ 
				get{
					return false;
				}set{
					
				}
			}
	
}
