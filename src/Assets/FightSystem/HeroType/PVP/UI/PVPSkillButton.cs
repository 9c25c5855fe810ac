/*
 * A soldier button that repeatedly calls PVPGameManager.skillItemUse while it is held, once every
 * pressTimeToUse seconds. setButtonUseful switches between the normal and disabled sprite sets and
 * cancels a hold when the button is disabled. setEvent also hooks touch-start to skillItemUse.
 */
using UnityEngine;

public class PVPSkillButton : MonoBehaviour
{
	public Sprite normalSprite;
	public Sprite downSprite;
	public Sprite unuseSprite;
	/// <summary>
	/// Starts true, so a first setButtonUseful(true) changes nothing and keeps the sprites from
	/// setSprite.
	/// </summary>
	bool buttonUse = true;
	private bool press = false;
	private float pressTimer = 0;
	private float pressTimeToUse = 0.3f;
	
	private Vector3 startPosition;
	// Use this for initialization
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{
		if(press)
		{
			pressTimer += Time.deltaTime;
			// Holding for 1 second fires at about 0.3, 0.6 and 0.9 seconds; releasing resets the
			// count.
			if(pressTimer >= pressTimeToUse)
			{
				GameObject.Find ("PVPManagers").GetComponent <PVPGameManager>().skillItemUse (this.gameObject);
				pressTimer = 0;	
			}
		}
		else
		{
			pressTimer = 0;
		}
	}
	
	public void setEvent()
	{
		UIEventListener eventListener = gameObject.GetComponent <UIEventListener>();
		eventListener.OnTouchStartDelegateList += GameObject.Find ("PVPManagers").GetComponent <PVPGameManager>().skillItemUse;
	}
	
	public void setSprite(Sprite _normalSprite , Sprite _downSprite,Sprite _unuseSprite)
	{
		normalSprite = _normalSprite;
		downSprite = _downSprite;
		unuseSprite = _unuseSprite;
		
		SpriteRenderer render = GetComponent <SpriteRenderer>();
		UIButton button = GetComponent <UIButton>();
		render.sprite = normalSprite;
		button.normal = normalSprite;
		button.pressed = downSprite;
		// In the usable state, the disabled slot shows the normal sprite.
		button.disabled = normalSprite;
	}
	
	public void setButtonUseful(bool useful)
	{
		// PVPSkillUI calls this every frame, so the early return skips reassigning the sprites
		// when the state has not changed.
		if(buttonUse == useful)
			return;
		buttonUse = useful;
		SpriteRenderer render = GetComponent <SpriteRenderer>();
		UIButton button = GetComponent <UIButton>();
		if(buttonUse)
		{
			render.sprite = normalSprite;
			button.normal = normalSprite;
			button.pressed = downSprite;
			button.disabled = normalSprite;
		}
		else
		{
			render.sprite = unuseSprite;
			button.normal = unuseSprite;
			button.pressed = unuseSprite;
			button.disabled = unuseSprite;
			// Disabling cancels an ongoing hold, so no more uses fire.
			press = false;
		}
	}
	
	void OnMouseDown ()
	{
		if(buttonUse == false)
			return;
		gameObject.AddComponent <BouncyEffect>().begin (0.2f,.6f,.5f,.4f,-.1f);
		press = true;
	}
	
	void OnMouseUp()
	{
		// press is cleared before the buttonUse check, so releasing always ends a hold.
		press = false;
		if(buttonUse == false)
			return;
	}
}
