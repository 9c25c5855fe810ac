/*
 * Projectile moved one game frame per onGamePlayUpDate call: it adds gravity, moves, turns to face
 * its velocity, then casts short rays from a row of points across its width to find its target. A
 * hit on the target deals damage through its DamageMaker and destroys it. Touching an object named
 * "Ground" or reaching 1000 updates also destroys it. Destruction fires projectileDestroyDelegate
 * so owners can unsubscribe.
 */
using UnityEngine;
using System.Collections.Generic;

public class Projectile : AttackController, IProjectileAttackr 
{
	
	/// <summary>
	/// Each listener receives this projectile's GameObject from OnDestroy.
	/// </summary>
	public DelegateList<VoidDelegate> projectileDestroyDelegate = new DelegateList<VoidDelegate>();
	
	public GameObject distGameObject;
	
	public float radius = 1;

	public float velocity_x;

	public bool spinning = true;

	public float eta = -1;

	public float velocity_y = -1;
	
	
	private const float defaultSpace = 0.5f;
	
	private Vector3 lastFramePostion;
	
	private int timer = 0;
	
	private Vector2 velocity = new Vector2();

	private Vector2 hitPoint;
	
	public Projectile()
	{
		
	}
	
	private void OnDestroy()
	{
		if(projectileDestroyDelegate.Count > 0)
		{
			// A listener may remove itself while being called, as the launcher does; when the
			// count changes, j is stepped back so the listener that shifted into slot j is not
			// skipped.
			for(int j=0; j<projectileDestroyDelegate.Count; j++)
			{
				if(projectileDestroyDelegate[j] != null)
				{
					int count = projectileDestroyDelegate.Count;
					projectileDestroyDelegate[j](this.gameObject);
					if(count != projectileDestroyDelegate.Count)
					{
						j--;
					}
				}
			}
		}
	}
	
	public void onGamePlayUpDate(int frame)
	{
		// Velocity is in units per second; gravity and movement are both scaled by 1/gameFrame, so
		// each call is one game-frame step.
		velocity += new Vector2(0, Physics2D.gravity.y / PVPGameManager.gameFrame);
		float xPos = transform.position.x +  velocity.x / PVPGameManager.gameFrame;
		float yPos;
		// velocity_y equal to -1 lets the projectile move vertically; any other value keeps y
		// fixed while x still advances.
		if(velocity_y == -1)
		{
			yPos = transform.position.y +  velocity.y / PVPGameManager.gameFrame;
		}
		else
		{
			yPos = transform.position.y;
		}
		
		
		lastFramePostion = transform.position;
		
		this.transform.localPosition = new Vector3(xPos, yPos, 0);;
		
		updateRotation();
		
		Vector3 vector = transform.position - lastFramePostion;
		
		// The ray direction is this step's displacement, cast forward from the new position.
		GameObject hitGo = raycasTest(transform.position, new Vector2(vector.x, vector.y));
		
		if(hitGo != null)
		{
			hit();
		}	
		
		
		timer++;
		// The projectile destroys itself after 1000 updates without a hit.
		if(timer >= 1000)
		{
			Destroy(gameObject);
		}
		
	}
	
	private void updateRotation()
	{
		if(spinning )
		{
			this.transform.rotation = Quaternion.Euler(0, 0, Mathf.Atan2(velocity.y, velocity.x) * Mathf.Rad2Deg);
		}
		
	}
	
	public void setAttackTarget(Transform distTransform)
	{
		distGameObject = distTransform.gameObject;
	}
	
	public void setVelocity(Vector2 v)
	{
		velocity = v;
	}
	
	
	private GameObject raycasTest(Vector2 origin, Vector2 direction)
	{
		List<Vector2> testList = new List<Vector2>();
		
		testList.Add(origin);
		
		// Extra ray origins sit every 0.5 units on both sides; with the default radius 1, 1/0.5 =
		// 2 leaves only i = 1, which gives three rays in all.
		for(int i=1; i<(int)(radius / defaultSpace); i++)
		{
			testList.Add(getRaycastPositivePoint(origin, defaultSpace * i));
			testList.Add(getRaycastNegativePoint(origin, defaultSpace * i));
		}
		
		for(int k=0; k<testList.Count; k++)
		{
			GameObject hitGo = raycasDistanceTest(testList[k], direction);
			if(hitGo != null)
			{
				return hitGo;
			}	
		}
		
		return null;
		
		
	}
	
	private GameObject raycasDistanceTest(Vector2 origin, Vector2 direction)
	{
		GameObject hitTarget = null;
		//因為firefly 所以長度要配合speed 否則會raycast 找不到
		RaycastHit2D[] hit = Physics2D.RaycastAll(origin, direction, 0.5f);
		//方向*速度   子彈跑的路程
		for(int i=0; i<hit.Length; i++)
		{
			if(hit[i].collider != null)
			{
				Vector2 ggg = new Vector2(this.transform.position.x, this.transform.position.y) - hit[i].point;
				// px and py repeat the next step of onGamePlayUpDate, including the gravity that
				// is added first.
				float py = transform.position.y +  (velocity.y + Physics2D.gravity.y / PVPGameManager.gameFrame) / PVPGameManager.gameFrame;
				float px = transform.position.x +  velocity.x / PVPGameManager.gameFrame;
				
				Vector2 hhh = new Vector2(this.transform.position.x, this.transform.position.y) - new Vector2(px, py);
				
				// A collider counts only if it lies no farther away than next step's travel and
				// belongs to the target; any other collider is passed over.
				if((ggg.magnitude <= hhh.magnitude) &&
				 hitTargetTest(hit[i].transform.gameObject))
				{	
					hitTarget = hit[i].collider.transform.gameObject;
					hitPoint = hit[i].point;
					break;
				
				}
				
				//Ground reflectTest
				if(ggg.magnitude <= 0.1f && hit[i].transform.gameObject.name == "Ground")
				{
					Destroy(this.gameObject);
				}
				
			}
		}
		
		return hitTarget;
	}
	
	private Vector2 getRaycastPositivePoint(Vector2 _point, float _distance)
	{
		// Places a point at distance d to one side of the current z rotation; z 0 gives (0, d).
		float radEuler  = -this.transform.eulerAngles.z;
		
		float y = _distance * Mathf.Cos(radEuler * Mathf.Deg2Rad);
		float x = _distance * Mathf.Sin(radEuler * Mathf.Deg2Rad);	
		_point = _point + new Vector2(x,y);
		return _point;
	}
	
	private Vector2 getRaycastNegativePoint(Vector2 _point, float _distance)
	{
		// The 180 offset gives the opposite side; z 0 gives (0, -d).
		float radEuler  = 180 - this.transform.eulerAngles.z;
		
		float y = _distance * Mathf.Cos(radEuler * Mathf.Deg2Rad);
		float x = _distance * Mathf.Sin(radEuler * Mathf.Deg2Rad);	
		_point = _point + new Vector2(x,y);
		return _point;
	}
	
	private bool hitTargetTest(GameObject go)
	{
		// Until setAttackTarget has been called, nothing counts as a hit.
		if(distGameObject == null)
		{
			return false;
		}
		
		if(go.name == distGameObject.name &&
		   go == distGameObject)
		{
			return true;
		}
		
		if(go.transform.parent == null)
		{
			return false;
		}
		
		// A collider on a direct child also counts, matched by its parent's name.
		if(go.transform.parent.name == distGameObject.name)
		{
			return true;

		}
		return false;
	}
	
	private void OnTriggerEnter2D(Collider2D other)
	{
		
		if(other.name == "Ground")
		{
			Destroy(this.gameObject);
		}
	}
	
	private void hit()
	{
		// This object must carry a DamageMaker; damage goes to distGameObject at the recorded
		// hitPoint.
		DamageMaker damageMaker = this.gameObject.GetComponent<DamageMaker>();
		damageMaker.floatTextType = this.floatTextType;
		damageMaker.setPVPActor(pvpActor);
		damageMaker.beforeDamageHitTarget(distGameObject, attackTime, attackDamage, hitPoint, null);
		
		Destroy(this.gameObject);
	}
	
}
