/*
 * Shows a titled row of reward slots with an optional summon gem. initialize caches the icons of
 * item types 1 to 5 and links each slot's info button, at the same index, to the shared
 * abilityInfo, so abilityInfoBtns needs at least as many entries as gifts.
 */
using UnityEngine;
using System.Collections.Generic;

public class ResultGiftPanel : MonoBehaviour 
{
	private DatabaseManager dbManager;
	public UILabel title;
	public PVPGiftDisplay[] gifts;
	public AnimationC_SummonGem summonGem;
	public AbilityInfoSmall abilityInfo;
	public AbilityInfoButton[] abilityInfoBtns;
	
	private Dictionary<DatabaseManager.ItemType, Sprite> giftSprites 
		= new Dictionary<DatabaseManager.ItemType, Sprite>();
	
	public void initialize()
	{
		dbManager = DatabaseManager.getRuntime();
		for(int i = 0; i < gifts.Length; ++i)
		{
			gifts[i].initialize();
			abilityInfoBtns[i].initialize(abilityInfo);
		}
		for(int j = 1; j <=5 ; ++j)
		{
			giftSprites.Add((DatabaseManager.ItemType)j, dbManager.getItemIcon(j)); 			
		}
		
		setSummonGenType(0);
		

	}
	
	public void setTitle(string text)
	{
		title.GetComponent<TextMeshEx>().setText(text);
	}
	
	public void setTitleColor(Color color)
	{
		title.color = color;
	}
	
	public void setItemInfo(List<ItemInfoObject> itemInfoObjects)
	{
		for(int i = 0; i < gifts.Length; ++i)
		{
			// Items fill slots in order: extra slots are cleared with null and extra items are
			// dropped. Types without a cached icon are set without a sprite.
			if(i < itemInfoObjects.Count)
			{
				if(giftSprites.ContainsKey( (DatabaseManager.ItemType)itemInfoObjects[i].type))
				{
					gifts[i].setGift(itemInfoObjects[i], giftSprites[(DatabaseManager.ItemType)itemInfoObjects[i].type]);
					abilityInfoBtns[i].setGiftInfo(itemInfoObjects[i]);
				}
				else
				{
					gifts[i].setGift(itemInfoObjects[i]);
					abilityInfoBtns[i].setGiftInfo(itemInfoObjects[i]);
				}
			}
			else
			{
				gifts[i].setGift(null);
				abilityInfoBtns[i].setGiftInfo(null);
			}
		}
	}

	public void setSummonGenType(int type = 0){
		if(summonGem == null)
			return;
		// 0 hides the summon gem and any other type shows it; the call does nothing if no summon
		// gem is assigned.
		if(type == 0)
			summonGem.gameObject.SetActive(false);
		else
			summonGem.gameObject.SetActive(true);
	}

	public void show()
	{
		gameObject.SetActive(true);
		for(int i = 0; i < gifts.Length; ++i)
		{
			gifts[i].show();
		}
	}
	
	public void hide()
	{
		if(summonGem != null)
		{
			summonGem.gameObject.SetActive(false);
		}
		
		gameObject.SetActive(false);
	}
	
	public void setFirstGiftDisplayAmount(int num)
	{
		// Only the second slot, index 1, has its count animated.
		gifts[1].numberAddAnimation.changeTargetNumber(num);
	}
}
