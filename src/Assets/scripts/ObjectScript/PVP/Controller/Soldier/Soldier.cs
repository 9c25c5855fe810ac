/*
 * PVP soldier run as a state machine: onGamePlayUpDate advances its Spine animation by one game
 * frame and runs the handler for the current AttackerState. In action it walks toward attackTarget
 * plus a per-soldier x offset and switches to attack once it stands exactly at that x. Damage is
 * dealt from Spine "attack" events through the DamageController. Animation end events move it into
 * fading, retreat or destruction, and Update keeps the terminal and retreat states ticking by
 * itself.
 */
using UnityEngine;
using Spine;

public class Soldier : PVPActor, IHitTarget {
	
	
	public SoldierInfo soldierInfo;

	public int soldierID;


	public GameObject creatPoint;

	public Transform attackTarget;

	public VoidDelegate SoldierRetreatOverDelegate;


	/// <summary>
	/// Sub-state that is consulted only while _state is action.
	/// </summary>
	public ActionState _actionState;

	/// <summary>
	/// Incremented each deadRetreat frame and reset to 0 on reaching attack position or when the
	/// dead animation ends.
	/// </summary>
	private int atkTimer = 0;

	public DamageType _abnormalState;

	public AttackerState _state = AttackerState.idle;

	public SoldierState _soldier = SoldierState.launcher;

	/// <summary>
	/// x offset from the target's position, taken from walkOffset.
	/// </summary>
	private Vector3 _offset;

	/// <summary>
	/// Read as a percentage in walkOffset: 50 gives a factor of 0.5.
	/// </summary>
	public int offSetSeed;

	/// <summary>
	/// True while a spear_rush_01 animation plays; it pauses walking and victory movement.
	/// </summary>
	private bool moveStop = false;

	/// <summary>
	/// Cleared at the end of each idle animation during victory, so victory picks a new x.
	/// </summary>
	private bool victoryPostionSet = false;
	
	/// <summary>
	/// Caps how many victory x values get picked at 3.
	/// </summary>
	private int victoryPostionSetTime = 0;
	
	private float victoryPostionX = 0;

	
	public HPController hpController;

	
	
	public SkeletonFixedAnimation sAnim;	

	public Transform summon;
	
	private Transform retreatTransform;

	private PeopleInfoObject _infoObject;

	public float ghostFirePostion;

	public SoldierHPIcon soldierHPIcon;

	public DamageController damageController;

	public float atk;

	/// <summary>
	/// For soldier types 17 and 18, index 0 is the damage and index 1 the damage time broadcast to
	/// pattern attacks.
	/// </summary>
	public float[] soldierSkillBuff;

	PVPHouseCreateManger pvpHouseCreateManger;

	private EffectMaker[] effectMakers;

	public enum ActionState
	{
		walk,
		attack,
	}

	public enum AttackerState
	{
		action,
		idle,
		dead,
		deadRetreat,
		victory,
		fail,
		retreat,
		boomerRetreat,
		pause
	}

	public enum SoldierState
	{
		melee,
		launcher
	}

	public AttackerState state
	{
		get { return _state; }
	}

	public SoldierState soldier
	{
		get { return _soldier; }
	}

	public PeopleInfoObject infoObject
	{
		get { return _infoObject; }
		set { _infoObject = value; }
	}

	void Awake()
	{
		// Soldiers without a "Soldier" child have no animation, so later code checks sAnim for
		// null.
		if(this.transform.FindChild("Soldier") != null)
		{
			sAnim = this.transform.FindChild("Soldier").gameObject.GetComponent<SkeletonFixedAnimation>();
		}

		// The game manager runtime must exist before this soldier wakes.
		pvpHouseCreateManger = PVPGameManager.getRuntime().pvpHouseCreateManger;
	}


	// Use this for initialization
	void Start () 
	{
		if(sAnim != null)
		{
			sAnim.state.Event += onSpineEvent;
			sAnim.state.End += onSpineEndEvent;
			sAnim.state.Start += onSpineStartEvent;
		}

		if(attackTarget != null)
		{
			// The offset is set here only when a target was assigned before Start; setAttackTarget
			// covers the other cases.
			_offset = walkOffset();
		}

		// Spawns the summon effect 0.45 units above the soldier with no disappear callback.
		Transform sell = (Instantiate((Object)(summon), this.transform.position, Quaternion.identity)) as Transform;
		sell.GetComponent<RetreatEffectController>().init(this.transform, null, new Vector3(0,0.45f, 0));

		effectMakers = GetComponentsInChildren<EffectMaker>();

	}
	
	// Update is called once per frame
	void Update () 
	{
		// In these states the soldier steps itself every Unity frame; the frame argument is not
		// read by onGamePlayUpDate.
		if(_state == AttackerState.dead|| _state == AttackerState.victory || _state == AttackerState.fail ||
		   _state == AttackerState.boomerRetreat)
		{
			onGamePlayUpDate((int)(1 / PVPGameManager.gameFrame));
		}

		// deadRetreat only advances the animation and fades; no state handler runs.
		if(_state == AttackerState.deadRetreat)
		{
			atkTimer++;
			if(sAnim != null)
			{
				sAnim.Update(1 / PVPGameManager.gameFrame);
			}
			deadRetreat();
		}
		
		if(soldierHPIcon != null)
		{
			soldierHPIcon.soldierHp = hpController.HP;
		}

	}

	public void onGamePlayUpDate(int frame)
	{
		if(sAnim != null)
		{
			sAnim.Update(1 / PVPGameManager.gameFrame);
		}
		
		// deadRetreat and pause have no case, so for them only the animation advances.
		switch (_state) {
		case AttackerState.idle:
			idle();
			break;
		case AttackerState.action:
			// Losing the target drops back to idle for this step.
			if(attackTarget == null)
			{

				_state = AttackerState.idle;
				return;
			}

			actionStatrSwitch();
			break;
		case AttackerState.dead:
			dead();
			break;
		case AttackerState.victory:
			victory();
			break;
		case AttackerState.retreat:
			retreat();
			break;
		case AttackerState.boomerRetreat:
			boomerRetreat();
			break;
		case AttackerState.fail:
			setFail();
			break;
		
		}
	}
	
	void OnDestroy()
	{
		onActorDestroy();
		if(soldierHPIcon != null)
		{
			Destroy(soldierHPIcon.gameObject);
		}
	}
	

	public void onHit(int _damge , CreatHitFloatTextController.FloatTextType type)
	{
		onHitActor();
	}

	private void actionStatrSwitch()
	{

		switch (_actionState) {
		case ActionState.walk:
			walk();
			break;
		case ActionState.attack:
			// A target that has moved off the exact x sends the soldier back to walking.
			if(!checkInTargetPosition())
			{
				_actionState = ActionState.walk;
			}
			else if(attackTarget != null)
			{
				// attackTarget must carry a PVPHouse; once that house is dead the soldier walks
				// again.
				if(attackTarget.GetComponent<PVPHouse>().state != PVPHouse.DefenserState.dead)
				{
					attack();
				}
				else
				{
					_actionState = ActionState.walk;
				}
			}
			break;

		}
	}

	public void setRetreat()
	{
		// Calls are ignored once a retreat effect exists or during a boomer retreat.
		if(_state == AttackerState.boomerRetreat || retreatTransform != null)
		{
			return;
		}
		_state = AttackerState.retreat;

		// The effect's disappear event calls retreatDelegate, which notifies
		// SoldierRetreatOverDelegate and destroys this soldier.
		Transform summon = Resources.Load<Transform>("Soldier/retreat");
		
		retreatTransform = (Instantiate((Object)(summon), this.transform.position, Quaternion.identity)) as Transform;
		
		retreatTransform.GetComponent<RetreatEffectController>().init(this.transform, retreatDelegate);


	}

	public void setBoomerRetreat()
	{

	}

	public void setVictory()
	{
		_state = AttackerState.victory;
		victory();
	}

	/// <summary>
	/// Fail runs the same dead routine as death.
	/// </summary>
	public void setFail()
	{
		_state = AttackerState.fail;
		dead();
	}


	public void onSpineEvent (Spine.AnimationState state, int trackIndex, Spine.Event e)
	{
		// Both the animation state's text and the event's text must contain "attack".
		if(state.ToString().Contains("attack"))
		{
			if(e.ToString().Contains("attack"))
			{

				// Types 17 and 18 skip house damage and broadcast to the pattern attacks in
				// children instead; the order matters because onPatternAttack uses the actor,
				// damage and time set just before it.
				if(soldierInfo.soldierTypeID == 17 || soldierInfo.soldierTypeID == 18)
				{
					BroadcastMessage("setPVPActor", this, SendMessageOptions.DontRequireReceiver);
					BroadcastMessage("setAttackDamage", soldierSkillBuff[0], SendMessageOptions.DontRequireReceiver);
					BroadcastMessage("setArrackDamageTime", soldierSkillBuff[1], SendMessageOptions.DontRequireReceiver);
					BroadcastMessage("onPatternAttack", SendMessageOptions.DontRequireReceiver);

					return;
				}

				if(attackTarget == null)
				{
					return;
				}

				if(attackTarget.GetComponent<PVPHouse>().state == PVPHouse.DefenserState.dead)
				{
					return;
				}

				Spine.Animation animation = getAnimation(state.ToString());
				// Damage per event is atk × e.Float / ceil(duration) × duration; for example, atk
				// 10, e.Float 1 and duration 1.5 give time 2 and 10 × 0.5 × 1.5 = 7.5. The state's
				// text must equal an animation name, or getAnimation returns null.
				int time = (int)System.Math.Ceiling(animation.duration);
				damageController.setDamageForce(atk * (e.Float / time) * animation.duration);
				damageController.setAttackerFloatTextType(CreatHitFloatTextController.FloatTextType.SOLDIER_HIT_NORMAL);

				// Type 5 switches to boomerRetreat, sends its attack with its own transform,
				// clears its damage list and reports its death.
				if(soldierInfo.soldierTypeID == 5)
				{
					_state = AttackerState.boomerRetreat;
					damageController.sendAttack(this.transform);
					//一定要拿掉不然會一直匡害
					damageController.removeAllDamage();
					
					onActorDead();

				}
				else
				{
					damageController.sendAttack(null);
				}

				// With a robber buff present, a robber-coin damage worth its coin amount is added
				// to the first house, which must exist and have a DamageController.
				DamageS_RobberBuff robberBuff = damageController.checkHaveRobberyDamge() as DamageS_RobberBuff;

				if(robberBuff != null)
				{
					int robberCoin = robberBuff.getRobberCoin();
					GameObject houseObj = pvpHouseCreateManger.getFirstHouse().gameObject;
					DamageS_RobberCoin damageRobbery = houseObj.AddComponent<DamageS_RobberCoin>();

					damageRobbery.damageSetting(robberCoin);

					houseObj.GetComponent<DamageController>().addDamage(damageRobbery, null);

				}
				
			}
		}

		// Every Spine event name, not only attack events, is offered to each child EffectMaker.
		if(effectMakers != null)
		{
			for(int i=0; i<effectMakers.Length; i++)
			{
				effectMakers[i].effectMakeWithName(e.ToString());
			}
		}
	}

	

	public void onSpineEndEvent(Spine.AnimationState state, int trackIndex)
	{
		// For type 5, the end of an attack animation spawns a retreat effect whose disappear event
		// calls boomerReteatDelegate, which destroys the soldier.
		if(soldierInfo.soldierTypeID == 5 )
		{
			if(state.ToString().Contains("attack") && _state != AttackerState.retreat)
			{
				
				Transform summon = Resources.Load<Transform>("Soldier/retreat");
				
				retreatTransform = (Instantiate((Object)(summon), this.transform.position, Quaternion.identity)) as Transform;
				
				retreatTransform.GetComponent<RetreatEffectController>().init(this.transform, boomerReteatDelegate);

			}

		}

		// The end of the dead animation starts the deadRetreat fade and asks children to make the
		// ghost fire effect.
		if(state.ToString().Contains("dead"))
		{
			atkTimer = 0;
			_state = AttackerState.deadRetreat;
			BroadcastMessage("ghostFireEffectMake", this.gameObject, SendMessageOptions.DontRequireReceiver);
		}

		if(state.ToString().Contains("spear_rush_01"))
		{
			moveStop = false;
		}

		if(_state == AttackerState.victory && state.ToString().Contains("idle"))
		{
			victoryPostionSet = false;
		}
	}

	public void onSpineStartEvent(Spine.AnimationState state, int trackIndex)
	{
		if(state.ToString().Contains("spear_rush_01"))
		{
			moveStop = true;
		}
	}

	private Spine.Animation getAnimation(string animationName)
	{
	    Spine.ExposedList<Spine.Animation> allAnimation = sAnim.skeleton.Data.Animations;
	
	    foreach (Spine.Animation animation in allAnimation) 
	        {
	            if (animation.Name == animationName) 
	            {
					return animation;

				}
			}

		return null;
	}

	public void onHPClearn()
	{
		// Only the move into dead adds a score point, so repeated calls while dead do not count
		// twice.
		if(_state == AttackerState.deadRetreat)
		{
			return;
		}

		if(_state != AttackerState.dead)
		{
			_state = AttackerState.dead;
		
		
			PVPGameManager.getRuntime().upDaterScoreTarget(PVEScorerController.ChallengeType.SoldierChallenge, 1);
		}
	}

	private void attack()
	{

		damageController.sendAnimationType(AttackerAnimationState.attack);
	}

	private void walk()
	{

		damageController.sendAnimationType(AttackerAnimationState.walk);

		// The walk animation is still sent while movement is paused.
		if(moveStop)
		{
			return;
		}

		if(attackTarget == null)
		{
			return;
		}

		Vector3 targetPostion = attackTarget.position + _offset;
		
		SendMessage("moveToPostion", targetPostion, SendMessageOptions.DontRequireReceiver);

		if(checkInTargetPosition())
		{
			_actionState = ActionState.attack;
			
			atkTimer = 0;

		}
	}

	private void idle()
	{

		damageController.sendAnimationType(AttackerAnimationState.idle);
	}

	private void dead()
	{
		damageController.removeAllDamage();

		damageController.sendAnimationType(AttackerAnimationState.dead);
		// The soldier needs a GhostFireMaker child; its x is recorded.
		ghostFirePostion = this.transform.FindChild("GhostFireMaker").position.x;
		onActorDead();
	}

	private void victory()
	{


		// The first pass only picks x, in [creatX - 3, creatX + 4.5]; for example, creatPoint x 0
		// gives -3 to 4.5. After three picks the last x is kept.
		if(!victoryPostionSet && victoryPostionSetTime < 3)
		{
			victoryPostionX =(float)Random.Range(creatPoint.transform.position.x - 3, creatPoint.transform.position.x + 3+ 1.5f);
			
			victoryPostionSet = true;
			
			victoryPostionSetTime++;
		}
		else 
		{
			if(!moveStop)
			{
				SendMessage("moveToPostion", new Vector3(victoryPostionX, this.transform.position.y, this.transform.position.z), SendMessageOptions.DontRequireReceiver);
			}
			// The victory pose plays only at an exact x match; otherwise the soldier faces the
			// target x by flipping scale x and walks.
			if(this.transform.position.x == victoryPostionX)
			{
				damageController.sendAnimationType(AttackerAnimationState.victory);

				this.transform.localScale = new Vector3(1,1,1);
			}
			else
			{
				if(this.transform.position.x <= victoryPostionX)
				{
					this.transform.localScale = new Vector3(1,1,1);
				}
				else
				{
					this.transform.localScale = new Vector3(-1,1,1);
				}
				
				
				damageController.sendAnimationType(AttackerAnimationState.walk);
			}
		}
	}

	private void deadRetreat()
	{
		// Alpha drops by 0.01 per frame, so from 1 it takes about 100 frames to reach 0, and the
		// next frame destroys the soldier.
		if(sAnim.skeleton.A != 0)
		{
			sAnim.skeleton.A -= 0.01f;
			if(sAnim.skeleton.A <= 0)
			{
				sAnim.skeleton.A = 0;
			}
		}
		else
		{
			Destroy(this.gameObject);
		}
	}

	private void retreat()
	{

		damageController.sendAnimationType(AttackerAnimationState.retreat);
	}

	public void retreatDelegate(GameObject go)
	{
		if(SoldierRetreatOverDelegate != null)
		{
			SoldierRetreatOverDelegate(this.gameObject);
		}
				
		Destroy(this.gameObject);
	}

	private void boomerRetreat()
	{
		damageController.sendAnimationType(AttackerAnimationState.retreat);
	}

	public void boomerReteatDelegate(GameObject go)
	{
		Destroy(this.gameObject);
	}

	private void paues()
	{

	}

	public void setAttackTarget(Transform _target)
	{
		if(_target == null)
		{
			attackTarget = null;
			return;
		}

		// The offset is recomputed only when the target changes, and it depends only on soldier
		// type and offSetSeed.
		if(attackTarget != _target)
		{
			_offset = walkOffset();
			attackTarget = _target;
		}
	}

	private Vector3 walkOffset()
	{
		float xOffSet;
		// Soldiers stand left of the target: a melee soldier with seed 50 gets -0.35, a launcher
		// with seed 50 gets -(1.5 + 0.75) = -2.25.
		if(_soldier == SoldierState.melee)
		{
			xOffSet = -(0.7f * (offSetSeed / 100f));
		}
		else
		{
			xOffSet = -(1.5f + 1.5f* (offSetSeed / 100f));
		}

		return new Vector3(xOffSet, 0, 0);
	}

	private bool checkInTargetPosition()
	{
		bool boo = false;
		Vector3 targetPosition = attackTarget.position + _offset;
		// Exact x equality is required, so reaching attack position depends on moveToPostion
		// landing exactly on the target x.
		if(this.transform.position.x == targetPosition.x)
		{
			boo = true;
		}
		return boo;
	}
	

}
