/*
 * Creates DamageSender effects on the objects an attack hits and spawns the matching hit-effect
 * prefabs. beforeDamageHitTarget uses DamageName, and whether the sender can be reset, to decide
 * whether to attach a sender through the target's DamageController, spawn an effect, or both.
 * Senders the controller keeps are tracked, and their destruction is relayed to this object as a
 * damageSenderDestroy message. OnDestroy unsubscribes from every tracked sender.
 */
using UnityEngine;
using System.Collections.Generic;



public class DamageMaker : MonoBehaviour {

			
			public DamageSenderDelegate damageDestroyDelegate;
			
			public string DamageName;
			public Transform hitEffect;
			
			//////////////////////////傷害//////////////////////////////
			private List <DamageSender> damageSenderList = new List<DamageSender> ();		
			/// <summary>
			/// Attacking actor passed on to created senders and spawned effects; set through
			/// setPVPActor.
			/// </summary>
			public PVPActor pvpAttackStartActor;
			
			public CreatHitFloatTextController.FloatTextType floatTextType;
			
			/// <summary>
			/// When true, spawned effects copy this object's rotation; otherwise they spawn
			/// unrotated.
			/// </summary>
			public bool hitEffectRotation=true;
			
			
	
			
			
			
			/// <summary>
			/// Unsubscribes from every tracked sender so later destruction does not call back into
			/// this object.
			/// </summary>
			void OnDestroy () {
				if(damageSenderList.Count!=0){
					for(int i=0;i<damageSenderList.Count;i++){
						damageSenderList[i].damageDestroyDelegate -= damageSenderDestroyDelegate;
						
					}
				}
			}
	
	
			public void setPVPActor(PVPActor actor){
				pvpAttackStartActor =actor;
			}

			/// <summary>
			/// Only names containing DamageS create a sender, and only on targets with a
			/// DamageController. A resettable sender with a hitEffect prefab is discarded and only
			/// the effect is spawned. With an effect argument instead, the sender is added first
			/// and the effect is spawned with it only if the add succeeded. A non-resettable sender
			/// is always added first; then hitEffect is spawned regardless of the result, or effect
			/// only on success.
			/// </summary>
			public void beforeDamageHitTarget(GameObject distTransform,float damageTime,float damage,Vector2 hitPoint,Transform effect=null){
				
				if(DamageName!=null){
					if(DamageName.ToString().Contains("DamageS")){
						DamageController dc = distTransform.GetComponent<DamageController>();
						if(dc!=null){
							DamageSender demoSender = getAndAddDamageSender (DamageName, distTransform.gameObject);
							if(demoSender.damageWillBeReset!=DamageSender.WhatAttackTypeCanResetDamage.None){
								if(hitEffect!=null){
									makeDamageHitEffect(distTransform,hitEffect,damage,damageTime,hitPoint);
									Destroy (demoSender);
								}else if(effect!=null){
									if(damageSenderAddToTarget(demoSender,dc,damage,damageTime)){
										makeDamageHitEffect(distTransform,effect,damage,damageTime,hitPoint,demoSender);
									}
								}else{
									damageSenderAddToTarget(demoSender,dc,damage,damageTime) ;
								}
							
						}else{
							bool boo =damageSenderAddToTarget(demoSender,dc,damage,damageTime) ;
							if(hitEffect!=null){
								makeDamageHitEffect(distTransform,hitEffect,damage,damageTime,hitPoint);
							}else if(effect!=null&&boo){
								
								makeDamageHitEffect(distTransform,effect,damage,damageTime,hitPoint,demoSender);
							}
						}
						}else{
							
							if(hitEffect!=null){
								makeDamageHitEffect(distTransform,hitEffect,damage,damageTime,hitPoint);
							}else if(effect!=null){
								makeDamageHitEffect(distTransform,effect,damage,damageTime,hitPoint);
							}
						}	
					}else{
						
						if(hitEffect!=null){
							makeDamageHitEffect(distTransform,hitEffect,damage,damageTime,hitPoint);
						}
					}				
				}else{
					
					if(hitEffect!=null){
						makeDamageHitEffect(distTransform,hitEffect,damage,damageTime,hitPoint);
					}
				}

			}
		
			private void makeDamageHitEffect(GameObject distTransform,Transform effectDemo
			                                 ,float damage,float damageTime,Vector2 hitPoint
			                                 ,DamageSender damageSender=null){
			             
				Quaternion rotationTemp = hitEffectRotation?transform.rotation:Quaternion.identity;
			    // Effects spawn at the hit point with z 0. The settings below use SendMessage, so
			    // only components on the spawned object itself receive them, and each is optional.
			    Transform forEff = (Transform)Instantiate(effectDemo,new Vector3(hitPoint.x,hitPoint.y), rotationTemp);
			                 
			    //傷害來源角色設定
			   forEff.SendMessage("setPVPActor",pvpAttackStartActor,SendMessageOptions.DontRequireReceiver);
					//飄字設定
			   forEff.SendMessage("setFloatTextType",floatTextType,SendMessageOptions.DontRequireReceiver);

			                 
			    //接受的是飛彈設定
			   forEff.SendMessage("setAttackDamage",damage,SendMessageOptions.DontRequireReceiver);
			   forEff.SendMessage("setArrackDamageTime",damageTime,SendMessageOptions.DontRequireReceiver);
			             
			   //接受的是效果控制 二設定
			   
					
			    forEff.SendMessage("setHitTarget",distTransform.transform,SendMessageOptions.DontRequireReceiver);
			             
			    //list fire addtarget除害感應設定
			    if(damageSender!=null){
					// Sent only when a sender kept by the target is linked to this effect.
					forEff.SendMessage("setDamageSenderDestoryDelegate",damageSender,SendMessageOptions.DontRequireReceiver);
			    }
			}

			
			/// <summary>
			/// Damage, duration, float text type and actor are set before addDamage, because the
			/// controller may apply an instant sender inside that call. A kept sender is tracked
			/// and watched; a refused one is destroyed and this object gets damageSenderDestroy
			/// with true.
			/// </summary>
			private bool damageSenderAddToTarget(DamageSender damageSender , DamageController damageController,float damage,float damageTime){
			  		
				bool addSucess = true;
				damageSender.damageSetting(damage);
				damageSender.damageTimeSetting(damageTime);
				
				damageSender.floatTextType =floatTextType;
				
					damageSender.setDamagePVPActor(pvpAttackStartActor);
				if(damageController.addDamage(damageSender,pvpAttackStartActor)){
				
					damageSender.damageDestroyDelegate +=this.damageSenderDestroyDelegate;
					damageSenderList.Add(damageSender);
					addSucess = true;
				}else{
					base.SendMessage ("damageSenderDestroy",true,SendMessageOptions.DontRequireReceiver);
					Destroy (damageSender);
					addSucess = false;
				}
				return addSucess;
			}

	
			/// <summary>
			/// Relays a tracked sender's destruction to this object as damageSenderDestroy with
			/// false, which sets it apart from the refused case.
			/// </summary>
			private void damageSenderDestroyDelegate(DamageSender _sender){
				
				if(_sender.damageType == DamageType.Curse){
					Debug.Log("damageSenderDestroyDelegate");
				}
				base.SendMessage ("damageSenderDestroy",false,SendMessageOptions.DontRequireReceiver);
			}
			
		
	
	
			/// <summary>
			/// Adds the DamageSender subclass whose class name equals damageName to the target;
			/// returns null for any other name.
			/// </summary>
			DamageSender getAndAddDamageSender(string damageName,GameObject damageTarget){
				
				DamageSender demoSender = null;
				if(damageName==("DamageS_OnceHit")){
					demoSender = damageTarget.AddComponent<DamageS_OnceHit>();
				}else if(damageName==("DamageS_AddAttack")){
					demoSender = damageTarget.AddComponent<DamageS_AddAttack>();
				}else if(damageName==("DamageS_AddAttackSpeed")){
					demoSender = damageTarget.AddComponent<DamageS_AddAttackSpeed>();
				}else if(damageName==("DamageS_AddAttackSpeedBuff")){
					demoSender = damageTarget.AddComponent<DamageS_AddAttackSpeedBuff>();
				}else if(damageName==("DamageS_CleanUp")){
					demoSender = damageTarget.AddComponent<DamageS_CleanUp>();
				}else if(damageName==("DamageS_ConcussiveShot")){
					demoSender = damageTarget.AddComponent<DamageS_ConcussiveShot>();
				}else if(damageName==("DamageS_DamageIncreaseBuff")){
					demoSender = damageTarget.AddComponent<DamageS_DamageIncreaseBuff>();
				}else if(damageName==("DamageS_DefenceFirePercent")){
					demoSender = damageTarget.AddComponent<DamageS_DefenceFirePercent>();
				}else if(damageName==("DamageS_DefenceFreeze")){
					demoSender = damageTarget.AddComponent<DamageS_DefenceFreeze>();
				}else if(damageName==("DamageS_DefencePoison")){
					demoSender = damageTarget.AddComponent<DamageS_DefencePoison>();
				}else if(damageName==("DamageS_DefenceRockPercent")){
					demoSender = damageTarget.AddComponent<DamageS_DefenceRockPercent>();
				}else if(damageName==("DamageS_DivertDamageToDino")){
					demoSender = damageTarget.AddComponent<DamageS_DivertDamageToDino>();
				}else if(damageName==("DamageS_Fire")){
					demoSender = damageTarget.AddComponent<DamageS_Fire>();
				}else if(damageName==("DamageS_Freeze")){
					demoSender = damageTarget.AddComponent<DamageS_Freeze>();
				}else if(damageName==("DamageS_Invincible")){
					demoSender = damageTarget.AddComponent<DamageS_Invincible>();
				}else if(damageName==("DamageS_Mucus")){
					demoSender = damageTarget.AddComponent<DamageS_Mucus>();
				}else if(damageName==("DamageS_PoisonShot")){
					demoSender = damageTarget.AddComponent<DamageS_PoisonShot>();
				}else if(damageName==("DamageS_Rock")){
					demoSender = damageTarget.AddComponent<DamageS_Rock>();
				}else if(damageName==("DamageS_Shock")){
					demoSender = damageTarget.AddComponent<DamageS_Shock>();
				}else if(damageName==("DamageS_Violent")){
					demoSender = damageTarget.AddComponent<DamageS_Violent>();
				}else if(damageName==("DamageS_ViolentByAtk")){
					demoSender = damageTarget.AddComponent<DamageS_ViolentByAtk>();
				}else if(damageName==("DamageS_ConcussiveHouse")){
					demoSender = damageTarget.AddComponent<DamageS_ConcussiveHouse>();
				}else if(damageName==("DamageS_TenArrowsShot")){
					demoSender = damageTarget.AddComponent<DamageS_TenArrowsShot>();
				}else if(damageName==("DamageS_Barrel")){
					demoSender = damageTarget.AddComponent<DamageS_Barrel>();
				}else if(damageName==("DamageS_Gravel")){
					demoSender = damageTarget.AddComponent<DamageS_Gravel>();
				}else if(damageName==("DamageS_Curse")){
					demoSender = damageTarget.AddComponent<DamageS_Curse>();
				}else if(damageName==("DamageS_CurseSoldier")){
					demoSender = damageTarget.AddComponent<DamageS_CurseSoldier>();
				}else if(damageName==("DamageS_Encourage")){
					demoSender = damageTarget.AddComponent<DamageS_Encourage>();
				}
				
				return demoSender;
			}
	}
