using UnityEngine;

public class SelectExploreModeFixRewardPanel : UIIcon 
{
	public ItemDisplay[] rewards;
	
	public void initialize()
	{
		for(int i = 0; i < rewards.Length; ++i)
		{
			rewards[i].initialize(true);
		}
	}
	
	public void setItemInfo(int id)
	{
		for(int i = 0; i < rewards.Length; ++i)
		{
			ItemInfoObject item = new ItemInfoObject(500 + 10 * i + id, 1);
			rewards[i].setItem(item);
		}
	}
	
	public override void hide()
	{
		base.hide();
	}
}
