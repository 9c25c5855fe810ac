/*
 * The in-game HUD for two soldier buttons, a retreat button and the skill button, all hidden at
 * Start. On the GamePlay step, it loads the soldier and skill sprites, shows the buttons and
 * broadcasts setEvent to the soldier buttons. Each frame while in play, it enables or disables the
 * buttons by comparing soldierCharmPoint with each soldier's cost and checking retreat mode. It
 * also feeds angerPoint to the skill button and refreshes the counters. When isPvP is 5, any step
 * closes the whole HUD.
 */
using UnityEngine;

public class PVPSkillUI : MonoBehaviour
{	
	public HealthBar		angerBar;
	
	public Transform 		skillUIContent;
	public Transform 		soldierUIContent;
	//士兵
	public PVPSkillButton	soldier_01_btn;
	public PVPSkillButton	soldier_02_btn;
	public PVPSkillButton	soldier_retreat_btn;
	//技能
	public PVPUIButton 		skill_btn;
	
	//士兵數量
	public TextMesh 		solidNumberText;
	public TextMesh 		solid01NumberText;
	public TextMesh 		solid02NumberText;
	
	//士兵魔力值
	public TextMesh 		soldierCharmPointText;
	public TextMesh 		soldier01CharmPointText;
	public TextMesh 		soldier02CharmPointText;
	
	//士兵魔力值
	public ImageFloatText	soldier01CharmImageText;
	public ImageFloatText	soldier02CharmImageText;
	
	//灰底閃爍數字
	public ImageFloatText 	soldierCharmPointImageText;
	
	private PVPGameManager	pvpGameManager;
	private DatabaseManager	dbManager;
	
	private bool inGamePlay;
	
	// Use this for initialization
	void Start ()
	{
		pvpGameManager = PVPGameManager.getRuntime ();
		dbManager = DatabaseManager.getRuntime ();
		soldier_01_btn.GetComponent <UIButton>().hide ();
		soldier_02_btn.GetComponent <UIButton>().hide ();
		soldier_retreat_btn.GetComponent <UIButton>().hide ();
		skill_btn.hide ();
		
		// Uses digit set 0 for the cost and charm counters.
		soldier01CharmImageText.init (0,"PVP/Textures/number");
		soldier02CharmImageText.init (0,"PVP/Textures/number");
		
		soldierCharmPointImageText.init (0,"PVP/Textures/number");
	}
	
	// Update is called once per frame
	void Update ()
	{
		if(pvpGameManager != null && inGamePlay)
		{
			// While retreating, both soldier buttons are disabled whatever the charm points are.
			if(pvpGameManager.pvpSoldierCreateManager.inRetreatType)
			{
				soldier_01_btn.setButtonUseful (false);
				soldier_02_btn.setButtonUseful (false);
			}
			else
			{
				// A button is usable only when the charm points reach its cost; with 40 points and
				// a cost of 50 it is disabled, and at 50 it is enabled.
				if(pvpGameManager.pvpSoldierCreateManager.soldierCharmPoint < pvpGameManager.pvpSoldierCreateManager.creatSoldierCharmPoint_1)
				{
					
					soldier_01_btn.setButtonUseful (false);
				}
				else
				{
					soldier_01_btn.setButtonUseful (true);
				}
				
				if(pvpGameManager.pvpSoldierCreateManager.soldierCharmPoint < pvpGameManager.pvpSoldierCreateManager.creatSoldierCharmPoint_2)
				{
					
					soldier_02_btn.setButtonUseful (false);
				}
				else
				{
					soldier_02_btn.setButtonUseful (true);
				}
			}
			// Retreat is offered only when not already retreating and at least one soldier exists.
			if(!pvpGameManager.pvpSoldierCreateManager.inRetreatType && pvpGameManager.pvpSoldierCreateManager.getAllSoldier().Count !=0)
			{
				soldier_retreat_btn.setButtonUseful (true);
			}
			else
			{
				soldier_retreat_btn.setButtonUseful (false);
			}
			// PVPUIButton clamps this value to between 0 and 1.
			skill_btn.skillEnergy = pvpGameManager.angerPoint;
			
			solidNumberText.text = pvpGameManager.soldierNumber.ToString ();
			
			soldierCharmPointImageText.setTextInt (pvpGameManager.pvpSoldierCreateManager.soldierCharmPoint);
			
			soldier01CharmImageText.setTextInt (pvpGameManager.pvpSoldierCreateManager.creatSoldierCharmPoint_1);
			soldier02CharmImageText.setTextInt (pvpGameManager.pvpSoldierCreateManager.creatSoldierCharmPoint_2);
		}
	}
	
	public void setSkillBtnPic (int soldierID_01 , int soldierID_02 , int skillID)
	{
		// An ID of -1 leaves that soldier button hidden.
		if(soldierID_01 != -1)
		{
			soldier_01_btn.GetComponent <UIButton>().show ();
			// Sprites are loaded as "Soldier_" plus the ID padded to three digits, with "_down"
			// and "_disable" variants; for example, 12 loads Soldier_012.
			Sprite bg_01 = Resources.Load <Sprite>("Soldier/Icons/Soldier_" + soldierID_01.ToString("000"));
			Sprite bg_01_down = Resources.Load <Sprite>("Soldier/Icons/Soldier_" + soldierID_01.ToString("000") + "_down");
			Sprite bg_01_unuse = Resources.Load <Sprite>("Soldier/Icons/Soldier_" + soldierID_01.ToString("000") + "_disable");
			soldier_01_btn.setSprite (bg_01,bg_01_down,bg_01_unuse);
		}
		if(soldierID_02 != -1)
		{
			soldier_02_btn.GetComponent <UIButton>().show ();
			Sprite bg_02 = Resources.Load <Sprite>("Soldier/Icons/Soldier_" + soldierID_02.ToString("000"));
			Sprite bg_02_down = Resources.Load <Sprite>("Soldier/Icons/Soldier_" + soldierID_02.ToString("000") + "_down");
			Sprite bg_02_unuse = Resources.Load <Sprite>("Soldier/Icons/Soldier_" + soldierID_02.ToString("000") + "_disable");
			soldier_02_btn.setSprite (bg_02,bg_02_down,bg_02_unuse);
		}
		
		int setSkillIconID = skillID;
		skill_btn.setSkillIcon (setSkillIconID);
		skill_btn.show ();
		soldier_retreat_btn.GetComponent <UIButton>().show ();
	}
	
	public void gameStepUse(PVPGameManager.PVPGameStep targetGameStep)
	{
		// This check comes before the step test, so with isPvP 5 the HUD closes on any step and
		// the per-frame update stops.
		if(dbManager.pvpSetInfoObject.isPvP == 5)
		{
			closeSkillUI ();
			inGamePlay = false;
			return;
		}
		
		if(targetGameStep == PVPGameManager.PVPGameStep.GamePlay)
		{
			inGamePlay = true;
			setSkillBtnPic (pvpGameManager.soldierID_01,pvpGameManager.soldierID_02,pvpGameManager.skillID);
			
			// Reaches PVPSkillButton.setEvent on the soldier buttons under soldierUIContent.
			soldierUIContent.BroadcastMessage ("setEvent");
		}else if(targetGameStep == PVPGameManager.PVPGameStep.GameOver)
		{
			closeSkillUI ();
		}
	}
	
	private void closeSkillUI()
	{
		soldier_01_btn.GetComponent <UIButton>().hide ();
		soldier_02_btn.GetComponent <UIButton>().hide ();
		soldier_retreat_btn.GetComponent <UIButton>().hide ();
		skill_btn.hide ();
		// The buttons are hidden before both containers are deactivated.
		skillUIContent.gameObject.SetActive (false);
		soldierUIContent.gameObject.SetActive (false);
	}
	
}
