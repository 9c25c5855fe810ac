/*
 * Positive buff that raises both move and animation speed by its value for hitTime seconds of game
 * frames.
 */
using UnityEngine;

public class DamageS_AddAttackSpeed : DamageSender{
	
			public override DamageType damageType{ 
				get{
					return DamageType.AddAttackSpeed;
				}set{
					
				}
			}
	
			public override bool negativeDamage{ 
				get{
					return false;
				}set{
					
				}
			}
	        public override bool buffType{ 
				get{
					return true;
				}set{
					
				}
			}
			
			
			int time = 0;
		    public override void damageSetting(float damageIndex){
				hitPercentDamage = damageIndex;
			}
	
		    public override void damageTimeSetting(float time){
				hitTime = time;
			}
	
			public override void onGamePlayUpDate(int frame){
				time ++;
				if(time>=(int)(hitTime/(1f/PVPGameManager.gameFrame))){
					Destroy(this);
				}
			}
			
			/// <summary>
			/// Returns 1 plus the value, so 0.3 gives 1.3, which DamageController takes as a boost
			/// above 1.
			/// </summary>
			public override float getAnimationSpeedValue(){
				return hitPercentDamage+1;
			}
			
			public override float getMoveSpeedValue(){
				return hitPercentDamage+1;
			}
}
