/*
 * Positive effect of type Normal whose value is used directly as the move and animation speed
 * multiplier.
 */
using UnityEngine;

public class DamageS_AddAttackSpeedBuff : DamageSender{
	
			public override DamageType damageType{ 
				get{
					return DamageType.Normal;
				}set{
					
				}
			}
	
			public override bool negativeDamage{ 
				get{
					return false;
				}set{
					
				}
			}
			
			public override void damageSetting(float damageIndex){
				hitPercentDamage = damageIndex;
			}
	
			/// <summary>
			/// Has no expiry of its own; it stays until it is destroyed elsewhere.
			/// </summary>
			public override void onGamePlayUpDate(int frame){
			
			}
			
			public override float getAnimationSpeedValue(){
				return hitPercentDamage;
			}
			
			public override float getMoveSpeedValue(){
				return hitPercentDamage;
			}
}
