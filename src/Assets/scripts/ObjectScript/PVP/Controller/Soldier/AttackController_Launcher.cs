/*
 * Fires projectiles through the game manager's projectile factory and keeps each live one in a
 * list, so later damage changes also reach projectiles already in flight. Each projectile's
 * destroy delegate calls projectileDestroy, which drops it from the list.
 */
using UnityEngine;
using System.Collections.Generic;

public class AttackController_Launcher : AttackController 
{
	
	public Transform projectile;
	
	private const float force = 100f, variance = 5f;
	
	private PVPGameManager pvpGameManager;
	
	private List<Projectile> projectleList = new List<Projectile>();
	
	public AttackController_Launcher()
	{
		
	}
	
	// Use this for initialization
	void Start () 
	{
		// An attack that arrives before Start has run sees a null manager and fires nothing.
		pvpGameManager = PVPGameManager.getRuntime();
	}

	public override void setAttackDamage(float damage)
	{
		base.setAttackDamage(damage);
		// Null entries are skipped, since a destroyed Unity object compares equal to null.
		for(int i=0; i<projectleList.Count; i++)
		{
			if(projectleList[i] != null)
			{
				projectleList[i].setAttackDamage(damage);
			}
		}
	}
	
	public override void onAttack(Transform attackTarget)
	{
		if(attackTarget != null && pvpGameManager != null)
		{
			
			// The projectile is built with the damage and time stored at this moment, launched
			// from this object's position.
			Projectile instance = pvpGameManager.pvpProjectileCreateManager.creatProjectile(projectile, attackTarget, attackDamage, attackTime, this.transform.position, this.floatTextType);

			instance.SendMessage("setPVPActor", pvpActor);
			
			projectleList.Add(instance);
			
			// Pairs with the unsubscribe in projectileDestroy, so the list forgets the projectile
			// once it is destroyed.
			instance.projectileDestroyDelegate += projectileDestroy;
		}
	}
	
	public void projectileDestroy(GameObject projectileSender)
	{
		Projectile projectile = projectileSender.GetComponent<Projectile>();
		if(projectile != null)
		{
			projectile.projectileDestroyDelegate -= projectileDestroy;
			
			projectleList.Remove(projectile);
			
		}
	}
	
}
