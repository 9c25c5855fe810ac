/*
 * Pattern attack aimed at the first house from the house manager, or at the next house when the
 * first is dead. It can be limited to targets within attRange along x.
 */
using UnityEngine;

public class AttackPattern_HitFirstHouse : AttackPattern 
{
	
	private PVPHouseCreateManger pvpHouseCreateManger;

	public bool checkAttackRange;

	public float attRange = 3.5f;
	
	public AttackPattern_HitFirstHouse()
	{
		
	}

	void Awake()
	{
		pvpHouseCreateManger = GameObject.Find("PVPManagers").GetComponent<PVPHouseCreateManger>();
	}	

	// Use this for initialization
	void Start () 
	{
	
	}
	
	// Update is called once per frame
	void Update () 
	{



	}

	public override void onPatternAttack ()
	{
		PVPHouse pvpHouse = pvpHouseCreateManger.getFirstHouse();

		if(pvpHouse != null && pvpHouse.state == PVPHouse.DefenserState.dead)
		{
			pvpHouse = pvpHouseCreateManger.getNextHouse();
		}

		if(pvpHouse != null)
		{	
			if(pvpHouse.state != PVPHouse.DefenserState.dead)
			{
				if(checkAttackRange)
				{
					float houeX = pvpHouse.transform.position.x;
					
					float selfX = this.transform.position.x;
					
					// The distance is signed, so any house behind the soldier passes; for example,
					// a house at x 10 and a soldier at 7 give 3, which is inside the default 3.5.
					float dist = houeX - selfX;
					
					if(dist <= attRange)
					{
						sendAttackMessage(pvpHouse.gameObject);
					}
				}
				else
				{
					sendAttackMessage(pvpHouse.gameObject);
				}
			}
		}
	}
}
