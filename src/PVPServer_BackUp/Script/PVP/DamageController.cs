/*
 * Keeps the timed effects applied to one unit and turns them into hit-point changes, speed changes
 * and attack modifiers. Callers such as DamageMaker hand DamageSender components to addDamage.
 * addDamage either refuses a sender (dodged, weaker defence, or a refreshed duplicate), applies it
 * once and destroys it, or stores it in the negative or positive list and possibly in one of two
 * defence dictionaries keyed by DamageType. Each game frame, onGamePlayUpDate applies every stored
 * negative effect's damage again and folds all stored effects into move speed, animation speed,
 * damage and attack modifiers. Senders report their own destruction through damageDestroyDelegate,
 * which keeps the lists and dictionaries in step.
 */
using UnityEngine;
using System.Collections.Generic;
	public class DamageController : MonoBehaviour{
		/// <summary>
		/// Optional; when it is null every Resist, Reduce and Dodge popup is skipped, and when set
		/// its x position is read from counteractShowTraget.
		/// </summary>
		public CreatHitFloatTextController counteractShow;
		public GameObject counteractShowTraget;
	
			
			
			/// <summary>
			/// Stored effects that are not negative, including defence senders; read each frame for
			/// speed boosts, damage boosts, divert-to-dino and Invincible.
			/// </summary>
			public List <DamageSender> positiveDamageList  = new List <DamageSender>();
			/// <summary>
			/// Stored negative effects; their damage is applied again on every onGamePlayUpDate
			/// call.
			/// </summary>
			public List <DamageSender> negativeDamageList  = new List <DamageSender>();
			/// <summary>
			/// At most one sender per DamageType; its percent is the chance to fully defend a
			/// matching negative hit in checkCanDefenseDamageType.
			/// </summary>
			private Dictionary <DamageType,DamageSender> defenceBufferDic = new Dictionary<DamageType, DamageSender>();
			/// <summary>
			/// At most one sender per DamageType; its percent reduces the damage of matching hits
			/// in damageActivityCheck.
			/// </summary>
			private Dictionary <DamageType,DamageSender> defensePercentBufferDic = new Dictionary<DamageType, DamageSender>();
			private PVPGameManager pvpGameManager;
			
			/// <summary>
			/// Recomputed every frame from the positive list; while true, flat hits go to the dino
			/// instead of this unit.
			/// </summary>
			private bool divertDamageToDino =false;
			private PVPDino dino;


		    private CreatHitFloatTextController.FloatTextType attackerFloatTextType;
			private IAminationController aminationC;
			
			
			private IMoveController moveC;
			private IHitTarget[] hitTargets;
			private HPController hpController;
			
			
			//總合值效果
			private float attackIncrease;
			/// <summary>
			/// Strongest damage modifier from the last tick, used as the factor (1 +
			/// damageIncrease) on most flat damage.
			/// </summary>
			private float damageIncrease;
			
			/// <summary>
			/// Multiplier for damage sent to the dino while diverting; it is 1 when no divert
			/// effect is stored.
			/// </summary>
			private float divertDamageToDinoReducePercent;
	
			private PVPActor pvpActor;
			/// <summary>
			/// Both references come from the object named PVPManagers, which must already exist
			/// when this unit wakes.
			/// </summary>
			void Awake(){
				dino = GameObject.Find("PVPManagers").GetComponent<PVPGameManager>().dino;
				pvpGameManager= GameObject.Find("PVPManagers").GetComponent<PVPGameManager>();
				
			}
			
			void Start () {
	
				
				aminationC = GetComponent<IAminationController>();
				if(aminationC==null){
					// Falls back to a child named Soldier when the animation controller is not on
					// this object itself.
					aminationC = transform.FindChild("Soldier").GetComponent<IAminationController>();
				}
				// Every IHitTarget on this object receives each flat hit that is not diverted.
				hitTargets = GetComponents<IHitTarget>();
				moveC = GetComponent<IMoveController>();
				hpController = GetComponent<HPController>();
		        pvpActor = GetComponent<PVPActor>();
			}
			
		void OnDestroy(){
			// Triggers and destroys every stored sender so none outlives the unit.
			removeAllDamage();
		}

			/// <summary>
			/// Per-frame tick that applies negative effects and combines all stored effects into
			/// the unit's modifiers. Slows win over hastes: a positive speed above 1 is only taken
			/// while the current value is still at least 1. For example, slows of 0.5 and 0.8 plus
			/// a haste of 1.3 give 0.5, while hastes of 1.2 and 1.5 alone give 1.5. Animation speed
			/// follows the same rule, and any negative damage modifier blocks every positive one.
			/// </summary>
			public void onGamePlayUpDate(int frame){
		
				 //移動速度
				float sendSpeedValue=1;
				
				 //動畫速度
				float sendAnimationSpeedValue=1;
			    
				 //物理傷害加乘或減少
				float sendDamageIncreaseValue=0;
				
				 //數值相加表現
				float sendAttackIncreaseValue=0;
				
				 //移動速度
				for(int i=0;i<negativeDamageList.Count;i++){
					// Applies this effect's damage now, using the damageIncrease from the previous
					// tick, since that value is only updated further down.
					damageActivityCheck(negativeDamageList[i]);
					
					// Attack modifiers from both lists are summed rather than picking the
					// strongest.
					sendAttackIncreaseValue +=negativeDamageList[i].getAttackIncreaseValue();
					if(negativeDamageList[i].getMoveSpeedValue()<1){
						if(sendSpeedValue>=negativeDamageList[i].getMoveSpeedValue()){
							sendSpeedValue = negativeDamageList[i].getMoveSpeedValue();
						}
					}
					
					 //動畫速度
					if(negativeDamageList[i].getAnimationSpeedValue()<1){
						if(sendAnimationSpeedValue>=negativeDamageList[i].getAnimationSpeedValue()){
							sendAnimationSpeedValue = negativeDamageList[i].getAnimationSpeedValue();
						}
					}
					
					 //物理傷害
					if(negativeDamageList[i].getDamageIncreaseValue()<0){
						// Keeps the most negative value, so -0.2 and -0.4 give -0.4.
						if(sendDamageIncreaseValue<=0 && sendDamageIncreaseValue>=negativeDamageList[i].getDamageIncreaseValue()){
							sendDamageIncreaseValue = negativeDamageList[i].getDamageIncreaseValue();
						} 
					}
				}
				
				bool divert = false;
				float divertDamageValue=1;
				for(int i=0;i<positiveDamageList.Count;i++){
					
					sendAttackIncreaseValue +=positiveDamageList[i].getAttackIncreaseValue();
					if(positiveDamageList[i].getMoveSpeedValue()>1){
						if(sendSpeedValue>=1 && sendSpeedValue<=positiveDamageList[i].getMoveSpeedValue()){
							sendSpeedValue = positiveDamageList[i].getMoveSpeedValue();
						}
					}
					
					 //動畫速度
					if(positiveDamageList[i].getAnimationSpeedValue()>1){
						if(sendAnimationSpeedValue>=1 && sendAnimationSpeedValue<=positiveDamageList[i].getAnimationSpeedValue()){
							sendAnimationSpeedValue = positiveDamageList[i].getAnimationSpeedValue();
						}
					}
					
					 //物理傷害
					if(positiveDamageList[i].getDamageIncreaseValue()>0){
						if(sendDamageIncreaseValue>=0 && sendDamageIncreaseValue<=positiveDamageList[i].getDamageIncreaseValue()){
							sendDamageIncreaseValue = positiveDamageList[i].getDamageIncreaseValue();
						} 
					}
					
					// When several stored effects divert, the last one in the list sets the reduce
					// percent.
					if(positiveDamageList[i].checkDivertDamageToDino()){
						divert = true;
						divertDamageValue = positiveDamageList[i].checkDefenceAttackPercent();

					}
				}
				
				divertDamageToDino = divert;
				divertDamageToDinoReducePercent=divertDamageValue;
				
				// The sum is clamped at -1, so the factor (1 + attackIncrease) in setDamageForce
				// never goes below zero.
				attackIncrease = sendAttackIncreaseValue<=-1f?-1f:sendAttackIncreaseValue;
				damageIncrease = sendDamageIncreaseValue;
				
				//移動速度
				if(moveC!=null){
					// A negative speed acts as a push: the unit is moved back by its magnitude and
					// its speed is set to 0.
					if(sendSpeedValue<0){
						moveC.shockMoveBack(new Vector3(-sendSpeedValue,0,0));
						moveC.setMoveSpeedPercentage(0);
					}else{
						moveC.setMoveSpeedPercentage(sendSpeedValue);

					}

				}

				 //動畫速度
				
				aminationC.setAnimationSpeed(sendAnimationSpeedValue);
			}
	
			/// <summary>
			/// Applies one sender's damage to this unit. Each flat value except normal damage is
			/// scaled by (1 - defence percent for its DamageType). Every flat value, normal
			/// included, is then scaled by (1 + damageIncrease) and truncated to int; poison is
			/// scaled by defence only. For example, fire 100 with defence 0.3 and damageIncrease
			/// 0.2 gives 84.
			/// </summary>
			private void damageActivityCheck(DamageSender damageS){
				// Robbery carries no damage; it only asks a receiver on this object for coins and
				// then stops.
				if(damageS.damageType == DamageType.Robbery){
					this.SendMessage("robberyHouseMoney",damageS.getRobberCoin(),SendMessageOptions.DontRequireReceiver);
					return;
				}
	
				int normalDamage = damageS.getNormalDamageValue();
				float normalPercentDamage =damageS.getNormalPercentDamageValue();
				float defenceNum = 0;
				if(defensePercentBufferDic.ContainsKey(damageS.damageType)){
					DamageSender defenceS = defensePercentBufferDic[damageS.damageType]; 
					defenceNum = defenceS.checkDefenceAttackPercent();
				}
			    int fireDamage = (int)(damageS.getFireDamageValue()*(1f - defenceNum)*(1f+damageIncrease));
			    int rockDamage = (int)(damageS.getRockDamageValue()*(1f - defenceNum)*(1f+damageIncrease));

				float poisonShotDamage = damageS.getPoisonShotDamageValue()*(1f - defenceNum);
				int barrelDamage = (int)(damageS.getBarrelDamageValue()*(1f - defenceNum)*(1f+damageIncrease));
				int gravelDamage = (int)(damageS.getGravelDamageValue()*(1f - defenceNum)*(1f+damageIncrease));
				int tenArrowsDamage = (int)(damageS.getTenArrowsDamageValue()*(1f - defenceNum)*(1f+damageIncrease));

				sendHitMessage((int)(normalDamage*(1f+damageIncrease)),damageS.floatTextType);
				sendHitMessage(fireDamage,damageS.floatTextType);
				sendHitMessage(rockDamage,damageS.floatTextType);
				sendHitMessage(barrelDamage,damageS.floatTextType);
				sendHitMessage(gravelDamage,damageS.floatTextType);
				sendHitMessage(tenArrowsDamage,damageS.floatTextType);
				sendHitPercentMessage(poisonShotDamage,damageS.floatTextType);
				
				sendHitPercentMessage(normalPercentDamage,damageS.floatTextType);
				
				// Full defence against Fire, Barrel or TenArrowsShot still plays the fire hit
				// effect.
				if((defenceNum==1&&damageS.damageType == DamageType.Fire)||(defenceNum==1&&damageS.damageType == DamageType.Barrel)||(defenceNum==1&&damageS.damageType == DamageType.TenArrowsShot)){
					this.BroadcastMessage("effectMakeWithName","fire_hitten",SendMessageOptions.DontRequireReceiver);
				}
				if (defenceNum == 1) {
					if (counteractShow != null) {
						counteractShow.showDefenseText(CreatHitFloatTextController.DefenseTextType.Resist,counteractShowTraget.transform.position.x);
					}
				} else if (defenceNum < 1 && defenceNum > 0) {
					if (counteractShow != null) {
						counteractShow.showDefenseFloatText(CreatHitFloatTextController.DefenseTextType.Reduce,(int)(defenceNum*100),counteractShowTraget.transform.position.x);
					}
				}
				
			}
			
			/// <summary>
			/// Zero hits are dropped. While diverting, the dino's HPController takes the hit times
			/// divertDamageToDinoReducePercent (100 at 0.5 becomes 50) and this unit shows Resist.
			/// Otherwise each IHitTarget takes the full value.
			/// </summary>
			private void sendHitMessage(int _damge,CreatHitFloatTextController.FloatTextType type){
				if(_damge==0){return;}
				if(divertDamageToDino){
					dino.GetComponent<HPController>().onHit((int)(_damge*divertDamageToDinoReducePercent),type);	
					if (counteractShow != null) {
						counteractShow.showDefenseText(CreatHitFloatTextController.DefenseTextType.Resist,counteractShowTraget.transform.position.x);
					}
				}else{
					if(hitTargets.Length!=0){
						for(int i=0;i<hitTargets.Length;i++){
							hitTargets[i].onHit(_damge,type);
						}
					}
				}
				
				
			}
	
			/// <summary>
			/// Percent damage always goes to this unit's own HPController and is never diverted.
			/// </summary>
			private void sendHitPercentMessage(float percentDamge,CreatHitFloatTextController.FloatTextType type){
				if(percentDamge==0){return;}
				hpController.onHitPercent(percentDamge,type);	
			}
			
			/// <summary>
			/// Entry point for a new sender. True means the sender was kept or applied; false tells
			/// the caller to discard it.
			/// </summary>
			public bool addDamage (DamageSender damageSender,PVPActor damageMakeActor =null){
				bool addDamageSuccess = false;
				// Defence senders hold one slot per DamageType in the matching dictionary. A
				// newcomer replaces the holder only with a strictly higher percent; an equal or
				// weaker one is refused.
				if(damageSender.defenceAttackType!=DamageSender.DefenceAttackType.None){
					Dictionary <DamageType,DamageSender> nowDic = null;
					if(damageSender.defenceAttackType == DamageSender.DefenceAttackType.Defence){
						nowDic = this.defenceBufferDic;
					}else{
						nowDic = this.defensePercentBufferDic;
					}
					
					if(!nowDic.ContainsKey(damageSender.damageType) ){
						
						nowDic.Add(damageSender.damageType,damageSender);
						this.positiveDamageList.Add(damageSender);
						
						// Defence senders subscribe both delegates, which is how they later report
						// firing and destruction back here.
						damageSender.damageSendDelegate +=damageMakeDelegate;
						damageSender.damageDestroyDelegate +=damageDestroyDelegate;
						addDamageSuccess = true;
					}else{
						
						DamageSender nowDamageSender = nowDic[damageSender.damageType];
						if(nowDamageSender.checkDefenceAttackPercent()<damageSender.checkDefenceAttackPercent()){
							// The weaker holder is triggered and destroyed before the newcomer
							// takes its slot.
							nowDamageSender.activityAndDestoryDamageSender();
							
							nowDic.Add(damageSender.damageType,damageSender);
							this.positiveDamageList.Add(damageSender);
							
							damageSender.damageSendDelegate +=damageMakeDelegate;
							damageSender.damageDestroyDelegate +=damageDestroyDelegate;
							if(damageMakeActor!=null){damageSender.setDamagePVPActor(damageMakeActor);}
							addDamageSuccess = true;
						}
					}
					return addDamageSuccess;
				}else{
					// True here means the hit was dodged or resisted, and nothing is stored.
					bool checkCanDefenseDamage = checkCanDefenseDamageType(damageSender);
					if(!checkCanDefenseDamage){
						// CleanUp and Invincible wipe the current negative effects before they are
						// themselves stored or applied.
						if(damageSender.damageType == DamageType.CleanUp||damageSender.damageType == DamageType.Invincible){
							this.removeNegativeDamage();
						}
						
						//把負的效果 用物品交換
						if(damageSender.damageWillBeReset!=DamageSender.WhatAttackTypeCanResetDamage.None){
							
							DamageSender resetSender = getWillBeResetDamageInList(damageSender,damageMakeActor);
							if(resetSender!=null){
								resetSender.restDamage();
								Destroy(damageSender);
								if(damageMakeActor!=null){resetSender.setDamagePVPActor(damageMakeActor);}
								return false;
							}
						}
	
						//判斷是否有特效持續
						if(damageSender.hitTime!=-1||damageSender.buffType){
							
							if(damageSender.negativeDamage){
								this.negativeDamageList.Add(damageSender);
							}else{
								this.positiveDamageList.Add(damageSender);
							}
							
							damageSender.damageDestroyDelegate +=this.damageDestroyDelegate;
						}else{
							damageActivityCheck(damageSender);
							damageSender.activityAndDestoryDamageSender();
						}
						addDamageSuccess =true;
					}else{
						// A dodged Fire hit still plays its hit effect.
						if(damageSender.damageType == DamageType.Fire){
							this.BroadcastMessage("effectMakeWithName","fire_hitten",SendMessageOptions.DontRequireReceiver);
						}
						
						if (counteractShow != null) {
							// Resist is shown while this unit is Invincible, and Dodge otherwise.
							if(checkDamageType() == DamageType.Invincible){
								counteractShow.showDefenseText(CreatHitFloatTextController.DefenseTextType.Resist,counteractShowTraget.transform.position.x);
							}else{
								counteractShow.showDefenseText(CreatHitFloatTextController.DefenseTextType.Dodge,counteractShowTraget.transform.position.x);
							}
						}
						addDamageSuccess = false;
					}
					return addDamageSuccess;
				}
			}
	
			/// <summary>
			/// Called when a subscribed sender fires; only a CleanUp sender acts, by clearing
			/// negative effects.
			/// </summary>
			public void damageMakeDelegate(DamageSender _sender){
				switch (_sender.damageType) {
				case DamageType.CleanUp:
					this.removeNegativeDamage ();
					break;
				default:
					break;
				}
			}
	
			
			/// <summary>
			/// Must run whenever a stored sender is destroyed. Otherwise stale senders stay in the
			/// lists and keep blocking their DamageType slot in the dictionaries.
			/// </summary>
			public void damageDestroyDelegate(DamageSender sender){
			
				this.negativeDamageList.Remove(sender);
				this.positiveDamageList.Remove (sender);
				
				if(sender.defenceAttackType == DamageSender.DefenceAttackType.Defence){
					this.defenceBufferDic.Remove(sender.damageType);
				}else 		if(sender.defenceAttackType == DamageSender.DefenceAttackType.Percent){
					this.defensePercentBufferDic.Remove(sender.damageType);
				}
				
			}
	
			/// <summary>
			/// Plays the requested animation variant for the current dominant damage type; does
			/// nothing without an animation controller.
			/// </summary>
			public void sendAnimationType(AttackerAnimationState _state){
				
				if(aminationC==null){return;}
				switch (_state) {
				
				case AttackerAnimationState.attack:
					aminationC.playAttackAnimation(checkDamageType());
					break;
				case AttackerAnimationState.walk:
					aminationC.playRunAnimation(checkDamageType());
					break;
				
				case AttackerAnimationState.idle:
					aminationC.playIdleAnimation(checkDamageType());
					break;
				
				case AttackerAnimationState.dead:
					
					aminationC.playDeadAnimation(checkDamageType());
					
					break;
				case AttackerAnimationState.deadRetreat:
					aminationC.playRestreatAfterDeadAnimation(checkDamageType());
					
					break;
				case AttackerAnimationState.retreat:
					aminationC.playRetreatAnimation(checkDamageType());
					
					break;
				case AttackerAnimationState.victory:
					aminationC.playVictoryAnimation(checkDamageType());
					
					break;
				case AttackerAnimationState.skill:
					aminationC.playSkillAnimation(checkDamageType());
					
					break;
				default:
					break;
				}
			}
			
			/// <summary>
			/// Any stored positive buff upgrades a NORMAL float text to ABILITY, so
			/// SOLDIER_HIT_NORMAL becomes SOLDIER_HIT_ABILITY; other types pass through unchanged.
			/// Float text and actor are broadcast before the attack so that attack components
			/// already hold them.
			/// </summary>
			public void sendAttack(Transform target =null){
			    CreatHitFloatTextController.FloatTextType attType;
				if(this.attackerFloatTextType == CreatHitFloatTextController.FloatTextType.SOLDIER_HIT_NORMAL){
					if(checkHavePositiveDamge()){
						attType = CreatHitFloatTextController.FloatTextType.SOLDIER_HIT_ABILITY;
					}else{
						attType = CreatHitFloatTextController.FloatTextType.SOLDIER_HIT_NORMAL;
					}
				}else if(this.attackerFloatTextType ==CreatHitFloatTextController.FloatTextType.DINO_HIT_NORMAL){
					if(checkHavePositiveDamge()){
						attType = CreatHitFloatTextController.FloatTextType.DINO_HIT_ABILITY;
					}else{
						attType = CreatHitFloatTextController.FloatTextType.DINO_HIT_NORMAL;
					}
				}else{
					attType =this.attackerFloatTextType;
				}

			  	this.BroadcastMessage("setFloatTextType",attType,SendMessageOptions.DontRequireReceiver);
				if(pvpActor!=null){
               		this.BroadcastMessage("setPVPActor",pvpActor,SendMessageOptions.DontRequireReceiver);
				}
				// No attack is sent while ConcussiveShot is the dominant type. With a target a
				// directed attack is broadcast; without one, a pattern attack.
				if(checkDamageType()!= DamageType.ConcussiveShot){
					if(target!=null){
						this.BroadcastMessage("onAttack",target,SendMessageOptions.DontRequireReceiver);
					}else{
						this.BroadcastMessage("onPatternAttack",SendMessageOptions.DontRequireReceiver);
					}
			}
			}
			
			
			
			/// <summary>
			/// Scales force by the summed attack modifier, so 100 with attackIncrease 0.25 sends
			/// 125.
			/// </summary>
			public void setDamageForce(float _force){
					this.BroadcastMessage("setAttackDamage",_force*(1f+attackIncrease),SendMessageOptions.DontRequireReceiver);
			}
			
			/// <summary>
			/// Decides whether a new sender is defended. Positive effects other than Normal are
			/// never defended, and anything is defended while Invincible. Otherwise a stored
			/// defence sender of the same DamageType at 1 always defends. A lower percent becomes a
			/// threshold: 0.3 becomes 30, and the hit is defended when the game manager's random
			/// number is at most 30. Without such a sender the hit goes through.
			/// </summary>
			public bool checkCanDefenseDamageType(DamageSender _damageSender){
				
				if(!_damageSender.negativeDamage && _damageSender.damageType != DamageType.Normal){
					return false;
				}
				
				//不會被任何狀態影響
				if(checkDamageType() ==DamageType.Invincible){return true;}
				
				DamageType damageType = _damageSender.damageType;
				if(defenceBufferDic.ContainsKey(damageType)){
					float check =defenceBufferDic[damageType].checkDefenceAttackPercent();
					
					if(check==1){
						return true;
					}else{
						
						int randomValue =pvpGameManager.getRandomNumber();
						int check100 =(int)(check*100);
						return randomValue<=check100;
					}
				}else{
					return false;
				}
				
			}
			
			
			
		/// <summary>
		/// Looks in the negative list first, then in the positive list.
		/// </summary>
		private DamageSender getWillBeResetDamageInList(DamageSender sender,PVPActor actor){
			
		   DamageSender damageSender = null;
		   damageSender =serchDamageSenderList(negativeDamageList,sender,actor);
			
		
		   if(damageSender!=null){
				return damageSender;
			}

			damageSender =serchDamageSenderList(positiveDamageList,sender,actor);
			
			
			
			return damageSender;
		}
		
		/// <summary>
		/// Only the first stored sender with the same DamageType is examined; the loop stops there
		/// whether it matches or not. Reset mode 1 matches any such sender. Mode 2 needs the same
		/// actor type as the given actor, and mode 3 needs that actor to be the sender's first
		/// starting actor.
		/// </summary>
		private DamageSender serchDamageSenderList(List<DamageSender> sampleList,DamageSender sampleSender,PVPActor sampleActor){
			
			DamageType sampleDamageType = sampleSender.damageType;
			int sampleWillBeResetType = sampleSender.damageWillBeReset;
			DamageSender newReceveD = null;
			for(int i=0;i<sampleList.Count;i++){
				DamageSender nowS = sampleList[i];
				if(nowS.damageType == sampleDamageType){
					
					if(sampleWillBeResetType ==1 && nowS.damageWillBeReset ==1){
						newReceveD=nowS;
					}
					if(sampleWillBeResetType ==2 && nowS.damageWillBeReset ==2 && sampleActor!=null && nowS.attackStartActorType==sampleActor.actorType){
						newReceveD=nowS;
					}
					if(sampleWillBeResetType ==3&&nowS.damageWillBeReset ==3 && nowS.pvpAttackStartActorList[0]==sampleActor){
						newReceveD=nowS;
					}
					break;
				}
			}
			return newReceveD;
		}
			
			/// <summary>
			/// True when any stored positive effect is flagged as a buff.
			/// </summary>
			public bool checkHavePositiveDamge(){
				bool havePositive = false;
				for(int i=0;i<positiveDamageList.Count;i++){
					DamageSender nowS = positiveDamageList[i];
					if(nowS.buffType){
						havePositive = true;
						break;
					
					}
				}
				return havePositive;
			}

			/// <summary>
			/// Returns the first stored RobberyBuff sender, or null.
			/// </summary>
			public DamageSender checkHaveRobberyDamge(){
				DamageSender havePositive = null;
				for(int i=0;i<positiveDamageList.Count;i++){
					DamageType type =positiveDamageList[i].damageType;
					if(type == DamageType.RobberyBuff){
						havePositive = positiveDamageList[i];
						break;
					}
				}
				return havePositive;
			}
		
			/// <summary>
			/// Returns the dominant type: the highest-ranked negative effect, overridden by
			/// Invincible in the positive list, and Normal when nothing ranks. Fire (5) and Freeze
			/// (8) give Freeze. Shock and PoisonShot tie at 6, so whichever comes first in the list
			/// stays.
			/// </summary>
			public DamageType checkDamageType(){
				
				DamageType damageType = DamageType.Normal;
				for(int i=0;i<negativeDamageList.Count;i++){
					DamageSender nowS = negativeDamageList[i];
					
					DamageType sampleDamageType = nowS.damageType;
	
					if(damageTypeRank(damageType)<damageTypeRank(sampleDamageType)){damageType = sampleDamageType;}
				}
				
				for(int i=0;i<positiveDamageList.Count;i++){
					DamageSender nowS = positiveDamageList[i];
					
					DamageType sampleDamageType = nowS.damageType;
				
					if(sampleDamageType == DamageType.Invincible){	damageType = sampleDamageType;}
				}
				return damageType;
				
			}
		
			
		/// <summary>
		/// Unlisted types rank 0 and so never replace Normal.
		/// </summary>
		private int damageTypeRank(DamageType type){
			int num;
			switch (type) {
			case DamageType.Invincible: num =11; break;	
			case DamageType.CleanUp: num =10; break;	
			case DamageType.ConcussiveShot: num =9; break;	
			case DamageType.Freeze: num =8; break;
			case DamageType.Mucus: num =7; break;	
			case DamageType.Shock: num =6; break;		
			case DamageType.PoisonShot: num =6; break;		
			case DamageType.Fire: num =5; break;	
			case DamageType.Violent: num =4; break;		
			default: num = 0; break;
			}
			
			return num;
			
		}
		/// <summary>
		/// Triggers and destroys every stored negative-list sender flagged as negative.
		/// </summary>
		private void removeNegativeDamage(){

			for(int i=0;i<negativeDamageList.Count;i++){
				DamageSender sender = negativeDamageList[i];
				if(sender.negativeDamage){
					sender.activityAndDestoryDamageSender();
				}
			}
		}
		
			/// <summary>
			/// Triggers and destroys every stored sender in both lists.
			/// </summary>
			public void removeAllDamage(){
			
				for(int i=0;i<negativeDamageList.Count;i++){
					DamageSender sender = negativeDamageList[i];
						sender.activityAndDestoryDamageSender();
				}
				
				for(int i=0;i<positiveDamageList.Count;i++){
					DamageSender sender = positiveDamageList[i];
						sender.activityAndDestoryDamageSender();
				}
			}
		
		/// <summary>
		/// Base float text type that sendAttack starts from before any buff upgrade.
		/// </summary>
		public void setAttackerFloatTextType(CreatHitFloatTextController.FloatTextType type){
		
		    attackerFloatTextType = type;
		}
	}
