/*
 * The attacking dino in PVP, stepped by onGamePlayUpDate from the game loop rather than by Update.
 * Each step picks the target house through pvpHouseCreateManger, advances the Spine animation by a
 * fixed step, and runs two nested state machines: AttackerState on the outside and ActionState
 * (walk, attack, skill) inside. Animations are requested through
 * DamageController.sendAnimationType. Damage is sent from Spine events in onSpineEvent, while the
 * end and start events clear the skill flag and re-enable movement. Anger points build up through
 * angerPointAtk and are spent by useAngerPointAtk, which switches to the skill and restores the
 * saved action when the skill animation ends.
 */
using UnityEngine;
using Spine;

public class PVPDino : PVPActor, IHitTarget
{
	public enum ActionState
	{
		walk,
		attack,
		skill
	}
	
	public enum AttackerState
	{
		action,
		idle,
		dead,
		victory,
		fail,
		pause
	}
	
	public DinoSpecialAttackType specialAttack = DinoSpecialAttackType.Splash;		
	public Transform attackTarget;
	private PVPHouse attackTargetPVPHouse;
	public PVPHouseCreateManger pvpHouseCreateManger;
	public AttackerState state = AttackerState.idle;
	public ActionState actionState;
	/// <summary>
	/// The action to return to once the skill animation ends.
	/// </summary>
	private ActionState lastActionState;
	public DamageController damageController;	
	private SkeletonFixedAnimation sAnim;
	public float atkSpeed;
	public float atk;
	public int angerPoint = 0;
	/// <summary>
	/// angerPointAtk clamps angerPoint to this value.
	/// </summary>
	public int angerPointMax = 1;	
	public float specialFloat = 1f;
	public float specialFloatTime = 0f;
	public bool roarOver = false;
	public bool dinoWinShot = false;
	private CameraControl cameraControl;
	private bool skillUseing = false;
	private bool deaded = false;
	private EffectMaker[] effectMakers;
	/// <summary>
	/// Gates walk(): it is false while attacking or using the skill, and is set true again when an
	/// idle animation starts or ends, or is seen in walk().
	/// </summary>
	private bool startToMove = true;
	private DatabaseManager dbManager;	
	private bool startAttack = false;
	
	void Start ()
	{
		sAnim = GetComponent<SkeletonFixedAnimation>();
		
		if(sAnim != null)
		{			
			sAnim.state.Event += onSpineEvent;
			sAnim.state.End += onSpineEndEvent;
			sAnim.state.Start += onSpineStartEvent;
		}
		
		cameraControl = GameObject.Find("CameraPivot").GetComponent<CameraControl>();
		effectMakers = GetComponentsInChildren<EffectMaker>();
		dbManager = DatabaseManager.getRuntime();
		
		// Passes this actor to every component on this object and its children that has a
		// setPVPActor method.
		BroadcastMessage("setPVPActor",this);
	}
	
	void Update ()
	{	}
	
	public void onGamePlayUpDate (int frame)
	{
		// The target is refreshed before the state machine runs, so the transitions see the
		// current house.
		setAttackTarget();
		
		// A fixed step keeps animation speed independent of rendering: a gameFrame of 30 advances
		// 1/30 s per call.
		sAnim.Update(1f/PVPGameManager.gameFrame);
		
		switch (state)
		{
		// With no target, the dino idles unless a skill is pending, in which case the skill still
		// runs; with a target, it enters action.
		case AttackerState.idle:				
			if(attackTarget == null)
			{
				if(actionState != ActionState.skill)
				{
					idle();
				}
				else
				{
					state = AttackerState.action;
					actionStatrSwitch();
				}
			}
			else
			{
				state = AttackerState.action;
				actionStatrSwitch();
			}
			break;
		case AttackerState.action:
			
			// Losing the target drops back to idle, but the action switch still runs once this
			// frame, so a pending skill proceeds and walk returns early.
			if(attackTarget == null)
			{
				state = AttackerState.idle;
				actionStatrSwitch();
			}
			else
			{
				actionStatrSwitch();
			}
			break;
		case AttackerState.dead:
			dead();
			break;
		case AttackerState.victory:
			victory();										
			break;
		case AttackerState.fail:
			// A fail is handled the same way as a death.
			dead();										
			break;
		default:
			break;
		}
	}
	
	public void onSpineEvent (Spine.AnimationState state, int trackIndex, Spine.Event e) {	
		// Event names are matched by substring; a roar event plays the sound whose id is the
		// event's int.
		if(e.ToString().Contains("roar"))
		{
			SendMessage("playSFX",e.Int,SendMessageOptions.DontRequireReceiver);
			
			// Inside these handlers, state is the Spine AnimationState parameter, whose ToString
			// is matched against animation names; this.state is the dino's AttackerState.
			if(this.state == AttackerState.victory)
			{
				if(state.ToString().Contains("victory"))
				{
					dinoWinShot = true;
				}
			}
		}
		
		//if has shake event
		if(e.ToString().Contains("shake"))
		{
			// The shake count comes from the part after the first underscore, so "shake_3" gives
			// 3; a name with no count gives 1.
			string[] strArry = e.ToString().Split(new string[]{"_"},System.StringSplitOptions.RemoveEmptyEntries);
			int shakeTimes = (strArry.Length>=2)?System.Convert.ToInt32(strArry[1]):1;		
			
			// While the last house is alive and the dino is in position, the house shakes;
			// otherwise the camera shakes. For n = 3 the camera shake uses 0.3 and 0.9.
			if(pvpHouseCreateManger.checkLastHouseLive())
			{
				//only the last house can shake
				if(checkInAttackPosition())
				{
					attackTarget.SendMessage("houseShake",shakeTimes);
				}
			}
			else
			{
				cameraControl.gameObject.AddComponent<ShakeEffect>().begin(0.1f*shakeTimes,null,0.01f,0.01f,0.0f,0.1f*shakeTimes*shakeTimes);
			}			
		}
				
		
		//set dmageSetting , if skill is on
		if(skillUseing && e.ToString().Contains("skill"))
		{
			SendMessage("setSpecialFloat",specialFloat,SendMessageOptions.DontRequireReceiver);              
			SendMessage("setSpecialTime",specialFloatTime,SendMessageOptions.DontRequireReceiver);
            SendMessage("specilAttack", specialAttack, SendMessageOptions.DontRequireReceiver);
			return;
		}
		else if(state.ToString().Contains("attack") && e.ToString().Contains("attack") && checkInAttackPosition())
		{	
			if(attackTarget.GetComponent<PVPHouse>().state == PVPHouse.DefenserState.dead || attackTarget == null)
				return;
			
			Spine.Animation nowAni = getAnimation(state.ToString());
			// Damage is atk × (e.Float / ceil(duration)) × duration. With atk 100, a duration of
			// 1.5 and e.Float 1, that is 100 × 0.5 × 1.5 = 75.
			int floorAniDuration = (int)System.Math.Ceiling(nowAni.duration);
			
			if(checkInAttackPosition())
			{
				//send attack type
				BroadcastMessage("setAttackerFloatTextType",CreatHitFloatTextController.FloatTextType.DINO_HIT_NORMAL);
				
				damageController.setDamageForce(atk*(e.Float/floorAniDuration)*nowAni.duration);	
				damageController.sendAttack(attackTarget);
			}
		}
		
		
		// Every effect maker receives the event name.
		foreach(EffectMaker eM in effectMakers)
		{
			eM.effectMakeWithName(e.ToString());
		}
	}
	
	public void onSpineEndEvent (Spine.AnimationState state, int trackIndex) {
				
		// The end of the skill animation restores the action saved by useAngerPointAtk.
		if(skillUseing && state.ToString().Contains("skill"))
		{
			skillUseing = false;	
			actionState = lastActionState;
		}
		
		if(actionState == ActionState.walk && state.ToString().Contains("idle"))
		{
			startToMove = true;
		}
		
		// When the victory animation ends, roarOver and dinoWinShot are both set.
		if(this.state == AttackerState.victory)
		{
			if(state.ToString().Contains("victory"))
			{
				roarOver = true;
				dinoWinShot = true;
			}
		}
	}
	
	public void onSpineStartEvent (Spine.AnimationState state, int trackIndex) {
				
		if(state.ToString().Contains("idle"))
		{
			startToMove = true;
		}
	}
	
	/// <summary>
	/// A linear search by name that returns null when no animation matches.
	/// </summary>
	private Spine.Animation getAnimation(string animationName)
	{
		ExposedList<Spine.Animation> allAni = sAnim.skeleton.Data.Animations;
		foreach(Spine.Animation an in allAni)
		{
			if(an.Name == animationName)
				return an;
		}
		return null;
	}
		
	public void onHit(int _damge,CreatHitFloatTextController.FloatTextType type)
	{	}
	
	public void onHPClearn()
	{
		// The dead animation and cleanup run in dead() on the next onGamePlayUpDate.
		if(state != AttackerState.dead)
			state = AttackerState.dead;		
	}
	
	private void actionStatrSwitch()
	{
		switch (actionState)
		{
		case ActionState.walk:
			walk();
			break;
		case ActionState.attack:
			attack();
			break;
		case ActionState.skill:
			skill();
			break;
		}			
	}
	
	private void attack()
	{			
		// Out of position, the dino falls back to walk; the walk itself is applied on the next
		// update.
		if(!checkInAttackPosition())
		{
			startAttack = false;
			actionState = ActionState.walk;
		}
		else
		{
			startToMove = false;
						
			if(!startAttack)
			{
				startAttack = true;
			}
				
			damageController.sendAnimationType(AttackerAnimationState.attack);								
		}
	}
	
	private void walk()
	{
		if(attackTarget == null)
			return;
		
		// Movement waits until an idle animation has been reached.
		if(!startToMove)
		{
			if(sAnim.state.ToString().Contains("idle"))
			{
				startToMove = true;
			}
			return;
		}
		
		// Once in position, the dino switches to attack and stops; the attack begins on the next
		// update.
		if(checkInAttackPosition())
		{
			actionState = ActionState.attack;
			SendMessage("moveStop",SendMessageOptions.DontRequireReceiver);
		}
		else
		{						
			damageController.sendAnimationType(AttackerAnimationState.walk);
			Vector3 toPosition = attackTarget.position;
			SendMessage("moveToPostion",toPosition,SendMessageOptions.DontRequireReceiver);	
		}
	}

	private void skill()
	{
		startToMove = false;
		
		skillUseing = true;
		damageController.sendAnimationType(AttackerAnimationState.skill);			
	}
	
	private void idle()
	{		
		startToMove = true;
		damageController.sendAnimationType(AttackerAnimationState.idle);
	}
	
	private void dead()
	{
		// dead and fail call this every frame; deaded makes the animation and cleanup run once.
		if(!deaded)
		{
			damageController.sendAnimationType(AttackerAnimationState.dead);
			angerPoint = 0;
			damageController.removeAllDamage();
			deaded = true;
		}
	}
	
	private void victory()
	{									
		// Runs on every frame spent in victory, resending the animation and clearing damage each
		// time.
		damageController.sendAnimationType(AttackerAnimationState.victory);
		damageController.removeAllDamage();
	}
	
	private void setAttackTarget()
	{
		// With no current target, the first house is tried, or the next one if the first is
		// missing or dead. A dead current target is replaced by the next house. Any dead choice
		// becomes null, and null clears both target fields.
		PVPHouse selectHouse = null;
		
		if(attackTargetPVPHouse == null)
		{
			selectHouse = pvpHouseCreateManger.getFirstHouse();	
			if(selectHouse == null)
			{
				selectHouse = pvpHouseCreateManger.getNextHouse();
			}
			else
			{
				if(selectHouse.state == PVPHouse.DefenserState.dead)
				{
					selectHouse = pvpHouseCreateManger.getNextHouse();
				}
				
				if(selectHouse!=null && selectHouse.state==PVPHouse.DefenserState.dead)
				{
					selectHouse = null;
				}
			}
		}
		else
		{
			if(attackTargetPVPHouse.state == PVPHouse.DefenserState.dead)
			{
				selectHouse = pvpHouseCreateManger.getNextHouse();
				if(selectHouse!=null && selectHouse.state==PVPHouse.DefenserState.dead)
				{
					selectHouse = null;
				}
			}
			else
			{
				selectHouse = attackTargetPVPHouse;
			}
		}
		
		if(selectHouse == null)
		{
			attackTargetPVPHouse = null;
			attackTarget = null;
		}
		else
		{
			attackTargetPVPHouse = selectHouse;
			attackTarget = selectHouse.transform;
		}
	}
	
	private bool checkInAttackPosition()
	{
		bool reData = false;
		if(pvpHouseCreateManger == null)
		{	return reData;	}
		
		if(attackTarget == null)
		{	return reData;	}
		
		Vector3 targetPosition = attackTarget.position;			
		// Only the x axis is compared, not the distance: a dino at x 5 against a house at x 4
		// counts as in position.
		if(transform.position.x >= targetPosition.x)
		{	reData=true;	}
		
		return reData;
	}
	
	public void angerPointAtk(int point)
	{
		angerPoint += point;
		
		// Clamped at the maximum: with a max of 1, adding 3 to 0 gives 1.
		if(angerPoint > angerPointMax)
			angerPoint = angerPointMax;			
	}
	
	public bool cheeckAngerPointToAtk()
	{
		// A replay always allows the skill. The Cleanup types skip the freeze and concussive
		// check. Every other type is blocked while frozen or concussed. In all live cases the dino
		// must be in action or idle, not already in a skill, and at full anger.
		if(dbManager.pvpSetInfoObject.isPvP == (int)PvpSceneState.TRY_DINO_REPLAY)
		{
			return true;
		}
		
		if((specialAttack == DinoSpecialAttackType.Cleanup_101) || (specialAttack == DinoSpecialAttackType.Cleanup_102))
		{
			if((state == AttackerState.action) || (state == AttackerState.idle))
			{
				if(actionState != ActionState.skill && angerPoint == angerPointMax)
					return true;
			}
			return false;
		}
		
		if(damageController.checkDamageType() == DamageType.Freeze || damageController.checkDamageType() == DamageType.ConcussiveShot)
		{
			return false;
		}
		
		if((state == AttackerState.action) || (state == AttackerState.idle))
		{			
			if(actionState != ActionState.skill && angerPoint == angerPointMax)
				return true;
		}
		return false;
	}
	
	public bool useAngerPointAtk()
	{
		if(!cheeckAngerPointToAtk())
			return false;
		
		// The current action is saved so it can be restored when the skill ends; skill() itself
		// runs through actionStatrSwitch on the next update.
		lastActionState = actionState;
		
		actionState = ActionState.skill;
		angerPoint = 0;
		
		return true;
	}
}
