/*
 * Positive buff whose value, set through damageSetting, is summed into the target's attack
 * modifier until it expires.
 */
using UnityEngine;

public class DamageS_AddAttack : DamageSender{
	
			/// <summary>
			/// The setter is empty, so assignments are ignored; the same holds for the flags below.
			/// </summary>
			public override DamageType damageType{ 
				get{
					return DamageType.AddAttack;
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
	
			// Use this for initialization
			void Start () {
	
			}
			
			// Update is called once per frame
			void Update () {
				
			}
	
	
		    public override void damageSetting(float damageIndex){
				hitPercentDamage = damageIndex;
			}
	
		    public override void damageTimeSetting(float time){
				hitTime = time;
			}
	
			public override void onGamePlayUpDate(int frame){
				time ++;
				// Lifetime in frames is hitTime times gameFrame, truncated; 2.5 at 20 gives 50.
				if(time>=(int)(hitTime/(1f/PVPGameManager.gameFrame))){
					Destroy(this);
				}
			}
			
			public override float getAttackIncreaseValue(){
				return hitPercentDamage;
			}
}
