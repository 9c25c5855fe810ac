/*
 * Keeps a unit's health as a fraction of MaxHP, applies hits to it and pushes it to an optional
 * HealthBar each frame. onHit takes damage in points and onHitPercent takes it as a fraction. Both
 * show floating damage text, pass the points actually removed to the hitDelegate listeners, clamp
 * HP to [0, 1] and send onHPClearn upward when HP reaches 0. setMaxHP has to run before onHit,
 * which divides by MaxHP.
 */
using UnityEngine;

public class HPController : MonoBehaviour, IHitTarget 
{
	public	float			HP;			//血量
	
	public	HealthBar				healthBar;       //HP条
	public	CreatHitFloatTextController		floatTextController;
	
	public	DelegateList<IntDelegate> hitDelegate= new DelegateList<IntDelegate>();
	
	public  float MaxHP{ get ; private set; } 
	
	/// <summary>
	/// Reset in Update, so soldier hit types show at most one floating text per frame while other
	/// types always show.
	/// </summary>
	private bool seandSoldierHitFloat = true;
	
	public bool useHpBarLayer = true;
	
	void Start()
	{		

		GameObject hpBarLayer = GameObject.Find("HPBarLayer");
		if(hpBarLayer != null && useHpBarLayer)
		{
			// Any component on this object or its children that has setHpBarPositionZ, such as
			// HealthBar, moves to the HP bar layer's depth.
			BroadcastMessage("setHpBarPositionZ", hpBarLayer.transform.position.z,SendMessageOptions.DontRequireReceiver);
		}


		if(healthBar == null){
			Transform _transform = transform.Find("HPBar");
			if(_transform != null)
			{
				healthBar = _transform.GetComponent<HealthBar>();
			}
		}


	}

	void Update()
	{
		if(healthBar!= null)
		{
			healthBar.setHP(HP);
		}
		
		seandSoldierHitFloat = true;
	}


	public	void	setMaxHP(int _hp)
	{
		MaxHP=_hp;
	}
	
	public float		getMaxHP(){
		return MaxHP;
	}
	
	public void setCurrentHP( float _hp){
		HP = _hp;
	}
	public	void	onHit( int damge , CreatHitFloatTextController.FloatTextType	type){
		
		// Example: 50 damage with a MaxHP of 200 removes 0.25, so an HP of 0.5 becomes 0.25.
		float totalDamge =(float)damge / MaxHP;
		
		float previousHP = HP;
		HP -= totalDamge;
		
		if (floatTextController != null) 
		{						
			if(type == CreatHitFloatTextController.FloatTextType.SOLDIER_HIT_NORMAL ||
			   type == CreatHitFloatTextController.FloatTextType.SOLDIER_HIT_ABILITY)
			{				
				if(seandSoldierHitFloat){					
					floatTextController.showFloatText(new FloatTextInfo(damge, (int)MaxHP , type));	
					seandSoldierHitFloat = false;
				}
			}else{
				floatTextController.showFloatText(new FloatTextInfo(damge, (int)MaxHP , type));	
			}
		}
		
		if(HP <= 0)
		{
			HP = 0;
			SendMessageUpwards("onHPClearn",SendMessageOptions.DontRequireReceiver);
		}
		
		//血量最大值控制到1
		if(HP >= 1)
		{
			HP = 1;
		}

		if(hitDelegate.Count!=0)
		{
			int result = 0;
			// Listeners get the points actually removed. With HP 0.1, MaxHP 200 and 50 damage, 0.1
			// - 0.25 is negative, so they get 200 * 0.1 = 20.
			if( (previousHP - totalDamge) >= 0)
			{
				result = damge;
			}else{
				result = (int)(MaxHP * previousHP);
			}
			
			foreach(IntDelegate intDelegate in hitDelegate)
			{
				intDelegate(gameObject, result);
			}
		}
	}
	
	public void onHitPercent(float percentDamge ,CreatHitFloatTextController.FloatTextType type)
	{
		if (floatTextController != null) 
		{						
			if(type == CreatHitFloatTextController.FloatTextType.SOLDIER_HIT_NORMAL ||
			   type == CreatHitFloatTextController.FloatTextType.SOLDIER_HIT_ABILITY)
			{				
				if(seandSoldierHitFloat){					
					floatTextController.showFloatText(new FloatTextInfo( (int)(MaxHP * percentDamge) , (int)MaxHP , type));	
					seandSoldierHitFloat = false;
				}
			}else{
				floatTextController.showFloatText(new FloatTextInfo((int)(MaxHP * percentDamge), (int)MaxHP , type));	
			}
		}

		// Unlike onHit, listeners are notified before HP is reduced, so the overkill check uses
		// the HP from before this hit.
		if(hitDelegate.Count!=0)
		{
			int result = 0;
			if( (HP - percentDamge) >= 0)
			{
				result = (int)(MaxHP * percentDamge);
			}else{
				result = (int)(MaxHP * HP);
			}
			
			foreach(IntDelegate intDelegate in hitDelegate)
			{
				intDelegate(gameObject, result);
			}
		}


		HP -= percentDamge;
		if(HP <= 0)
		{
			HP = 0;
			SendMessageUpwards("onHPClearn",SendMessageOptions.DontRequireReceiver);
		}
		
		//血量最大值控制到1
		if(HP >= 1)
		{
			HP = 1;
		}
	}

	void OnDestroy()
	{
		if (healthBar != null) {
			Destroy(healthBar.gameObject);
		}
	}

	public void onGamePlayUpDate(int frame)
	{
		// Sends onHPClearn again on every call while HP stays at 0.
		if(HP <= 0)
		{
			HP = 0;
			SendMessageUpwards("onHPClearn",SendMessageOptions.DontRequireReceiver);
		}
	}
}
