/*
 * A skill button whose fill level shows skillEnergy from 0 to 1. Update clamps the energy and
 * eases the displayed value toward it. It then slides the scroll field up and the coloured icon by
 * the opposite amount, revealing more of the icon as the energy rises. When the display reaches
 * full, a Spine effect plays once and the button is armed. A press calls skillItemUse only when it
 * is both full and armed.
 */
using UnityEngine;
using Spine;

public class PVPUIButton : UIComponent
{
	
	public UIScrollField skillImageScrollField;
	private float imageHeight;
	public UIIcon dinoSkillGrayImageIcon;
	public UIIcon dinoSkillImageIcon;
	
	public SkeletonAnimation skillEffect;
	public UIEventListener	skillButtonEventListener;
	private bool skillEffectShow;
	
	public float skillEnergy;
	private float nowSkillEnergy;
	
	public bool donotUseTap;//動作過程中只能使用press
	
	// Use this for initialization
	void Start ()
	{
		// The gray icon's height is read once and sets the travel distance of the fill.
		imageHeight = dinoSkillGrayImageIcon.height;
		// The effect object hides itself when its animation completes.
		skillEffect.state.Complete += completeDelegate;
		skillEffect.gameObject.SetActive (false);
		skillButtonEventListener.OnTouchStartDelegateList += onSkillButtonPress;
		if(!donotUseTap)
		{
			skillButtonEventListener.OnTapDelegateList += onSkillButtonPress;
		}
		// Drag starts are blocked so a drag on the button does not reach other handlers.
		skillButtonEventListener.OnDragStartDelegateList += UIEventListener.blockDragEvent;
		// Hiding and then showing again sets the visibility up after the listeners are attached.
		hide ();
		show();
	}
	
	// Update is called once per frame
	void Update ()
	{
		if(skillEnergy >= 1)
		{
			skillEnergy = 1;
		}
		if(skillEnergy <= 0)
		{
			skillEnergy = 0;
			// Once emptied, the button is disarmed; the effect can play again only after the
			// energy fills back up.
			skillEffectShow = false;
		}
		if(nowSkillEnergy != skillEnergy)
		{
			// Closes a third of the gap each frame; going from 0 to 1 gives about 0.333, 0.556,
			// 0.704.
			nowSkillEnergy += (skillEnergy - nowSkillEnergy) / 3;
			// The gap is signed, so any drop in energy is applied at once; a rise snaps only when
			// it is within 0.003.
			if(skillEnergy - nowSkillEnergy < .003f)
			{
				nowSkillEnergy = skillEnergy;
			}
		}
		
		// With an imageHeight of 2, energy 0 gives -1, 0.5 gives 0 and 1 gives 1.
		float moveOffsetY = -(imageHeight/2) + imageHeight * nowSkillEnergy;
		skillImageScrollField.transform.localPosition = new Vector3(skillImageScrollField.transform.localPosition.x,moveOffsetY,skillImageScrollField.transform.localPosition.z);
		dinoSkillImageIcon.transform.localPosition = new Vector3(dinoSkillImageIcon.transform.localPosition.x,-moveOffsetY,dinoSkillImageIcon.transform.localPosition.z);
		
		// Plays the effect only once per fill, because skillEffectShow stays true until the energy
		// reaches 0.
		if(nowSkillEnergy >= 1 && skillEffectShow == false)
		{
			skillEffect.gameObject.SetActive (true);
			skillEffect.state.SetAnimation (0,"skill_button",false);
			skillEffectShow = true;
		}
	}
	
	public void setSkillIcon(int skillID)
	{
		dinoSkillGrayImageIcon.GetComponent <SpriteRenderer>().sprite = Resources.Load <Sprite>("Ability/Icons/Ability_" + skillID.ToString("000") + "_disable");
		dinoSkillImageIcon.GetComponent <SpriteRenderer>().sprite = Resources.Load <Sprite>("Ability/Icons/Ability_" + skillID.ToString("000"));
	}
	
	public void completeDelegate(Spine.AnimationState state, int trackIndex , int loopCount)
	{
		skillEffect.gameObject.SetActive (false);
	}
	
	public void onSkillButtonPress(GameObject go)
	{
		// Needs skillEffectShow as well as full energy, so a press in the frames before the
		// display reaches full does nothing.
		if(skillEnergy >= 1 && skillEffectShow)
		{
			skillEffect.gameObject.SetActive (false);
			gameObject.AddComponent <BouncyEffect>().begin (0.2f,.6f,.5f,.4f,-.1f);
			PVPGameManager.getRuntime().skillItemUse(gameObject);
		}
	
	}
}
