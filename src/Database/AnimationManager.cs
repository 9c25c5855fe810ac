/*
 * Holds four animation components that live on the same GameObject, and provides a static
 * coroutine that eases a Transform's local position and scale toward targets. initialize looks up
 * and initializes each component, and destroy forwards to each, so initialize has to run first.
 * smoothMove speeds up at a constant rate and then slows down at a constant rate, so the motion
 * starts and ends at rest.
 */
using UnityEngine;
using System.Collections;

public class AnimationManager : MonoBehaviour{
	//! 動畫元件的物件參考 (GameObject reference)
	/**
	 * GachaponAnimation元件參考。
	 */
	public GachaponAnimation gachaponAnim;
	/**
	 * DinoLevelingAnimation元件參考。
	 */
	public DinoLevelingAnimation dinoLevelingAnim;
	/**
	 * DinoEvolutingAnimation元件參考。
	 */
	public DinoEvolutingAnimation dinoEvolutingAnim;
	/**
	 * DinoGrowingAnimation元件參考。
	 */
	public DinoGrowingAnimation dinoGrowingAnim;
	//! 執行start時指派動畫物件元件別名 (initial anim objects of System-Animation Controller)
	public void initialize(){
		gachaponAnim=GetComponent<GachaponAnimation>();
		gachaponAnim.initialize();
		
		dinoLevelingAnim=GetComponent<DinoLevelingAnimation>();
		dinoLevelingAnim.initialize();
		
		dinoEvolutingAnim=GetComponent<DinoEvolutingAnimation>();
		dinoEvolutingAnim.initialize();
		
		dinoGrowingAnim=GetComponent<DinoGrowingAnimation>();
		dinoGrowingAnim.initialize();
	}
	//! 清除物件 (release object-ownership)
	public void destroy(){
		gachaponAnim.destroy();
		dinoLevelingAnim.destroy();
		dinoEvolutingAnim.destroy();
		dinoGrowingAnim.destroy();
	}
	//! 平滑移動動畫 (Movement and Scaling-- animation)
	/*!
	  以先加速後減速的方式，將物件移動並縮放至目標位置與尺寸。
	  \param obj 欲移動的物件
	  \param destPos 欲抵達的地點
	  \param destScale 欲抵達的尺寸
	  \param eta 移動與放大的時間(加速持續及減速持續)
	  \param accelRate 加速至最快(topSpeed)的時間比
	 */
	public static IEnumerator smoothMove(Transform obj,Vector3 destPos,Vector3 destScale,float eta,float accelRate){
		// With no duration the object jumps straight to the target position.
		if(eta<=0){
			obj.localPosition=destPos;
			yield break;
		}
		Vector3 originPos=obj.localPosition;
		Vector3 originScale=obj.localScale;
		const float linear=2;
		// Peak rate is twice the average, so the triangular speed profile covers exactly the full
		// distance; e.g. eta 1.6 and accelRate 0.5 give 0.8 seconds of acceleration and a peak of
		// 1.25 times the distance per second.
		Vector3 topSpeed=(destPos-originPos)*linear/eta;
		Vector3 topScale=(destScale-originScale)*linear/eta;
		float accelTime=eta*accelRate;
		Vector3 accel=topSpeed/accelTime;
		Vector3 scale=topScale/accelTime;
		float timer=0;
		while(timer<=accelTime){
			yield return null;
			obj.localPosition=originPos+accel*(timer*timer*0.5f);
			obj.localScale=originScale+scale*(timer*timer*0.5f);
			timer+=Time.deltaTime;
		}
		float breakTime=eta-accelTime;
		// The acceleration phase covers accelRate of the distance, so deceleration restarts from
		// this exact point rather than from the last frame's sample.
		Vector3 checkpoint=originPos+(destPos-originPos)*accelRate;
		Vector3 checkScale=originScale+(destScale-originScale)*accelRate;
		accel=topSpeed/breakTime*-1;
		scale=topScale/breakTime*-1;
		while(timer<=eta){
			yield return null;
			float breakTimer=timer-accelTime;
			obj.localPosition=checkpoint+topSpeed*breakTimer+accel*(breakTimer*breakTimer*0.5f);
			obj.localScale=checkScale+topScale*breakTimer+scale*(breakTimer*breakTimer*0.5f);
			timer+=Time.deltaTime;
		}
		// Each frame samples the curve before the timer advances, so the exact final pose is only
		// reached here.
		obj.localPosition=destPos;
		obj.localScale=destScale;
	}
}
