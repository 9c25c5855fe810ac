/*
 * A warning sprite paired with an ability icon, both made fully transparent on Start. Setting show
 * makes Update blink both of them. Each blink ends in endEffect, which starts a hideIconTime
 * countdown. When the countdown reaches zero, Update makes both transparent again.
 */
using UnityEngine;

public class PVPHouseAbilityWarning : MonoBehaviour
{
	private SpriteRenderer spriteRenderer;
	public SpriteRenderer abilityIconSprite;
	
	/// <summary>
	/// Counts down in Update once endEffect has set it.
	/// </summary>
	private float hideTime;//在應為0 時啟動隱藏效果
	private float hideIconTime = 1;//道具圖示的顯示時間
	
	public bool inEffect = false;
	public bool show = false;
	// Use this for initialization
	void Start ()
	{
		spriteRenderer = GetComponent <SpriteRenderer>();
		spriteRenderer.color = new Color (spriteRenderer.color.r , spriteRenderer.color.g , spriteRenderer.color.b , 0);
		abilityIconSprite.color = new Color (abilityIconSprite.color.r , abilityIconSprite.color.g , abilityIconSprite.color.b , 0);
	}
	
	// Update is called once per frame
	void Update ()
	{
		if(show)
		{
			// show is a one-shot request; it is cleared after each trigger.
			abilityIconShow ();
			show = false;
		}
		if(hideTime > 0)
		{
			hideTime -= Time.deltaTime;
		}else
		{
			hideTime = 0;
			// Hiding waits for inEffect, so the warning is only cleared after a blink has ended;
			// the alpha check skips the work when it is already transparent.
			if(spriteRenderer.color.a != 0 && inEffect)
				hideAbilityWarning();
		}
	}
	
	
	public void setAbilityIcon(int abilityID)
	{
		// The ID is padded to three digits, so 7 loads "Ability/Icons/Ability_007".
		abilityIconSprite.sprite = Resources.Load<Sprite>("Ability/Icons/Ability_" + abilityID.ToString("000"));
	}
	
	public void abilityIconShow()
	{
		abilityIconSprite.gameObject.AddComponent <WinkEffect>().begin (0.3f,5,.8f,false,endEffect);
		// Both blinks call endEffect, so hideTime is reset to hideIconTime whenever either one
		// ends.
		gameObject.AddComponent<WinkEffect>().begin (0.3f,5,.8f,false,endEffect);
	}
	
	public void endEffect(GameObject go)
	{
		hideTime = hideIconTime;
		inEffect = true;
	}
	
	public void hideAbilityWarning()
	{
		inEffect = false;
		spriteRenderer.color = new Color (spriteRenderer.color.r , spriteRenderer.color.g , spriteRenderer.color.b , 0);
		abilityIconSprite.color = new Color (abilityIconSprite.color.r , abilityIconSprite.color.g , abilityIconSprite.color.b , 0);
	}
	
}
