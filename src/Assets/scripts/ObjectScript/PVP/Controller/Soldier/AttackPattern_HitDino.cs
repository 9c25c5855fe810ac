/*
 * Pattern attack aimed at the one dino held by the PVPDinoCreateManager on the "PVPManagers"
 * object; it sends nothing while that dino is dead or failed.
 */
using UnityEngine;

public class AttackPattern_HitDino : AttackPattern 
{


	private PVPDino dino;
	
	public AttackPattern_HitDino()
	{
		
	}
	
	void Awake()
	{
		dino = GameObject.Find("PVPManagers").GetComponent<PVPDinoCreateManager>().pvpDino;
	}
	
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
	}
	
	public override void onPatternAttack ()
	{
		if(dino.state ==  PVPDino.AttackerState.dead || dino.state ==  PVPDino.AttackerState.fail)
		{
			return;
		}
		
		sendAttackMessage(dino.gameObject);
	}
	
	
}
