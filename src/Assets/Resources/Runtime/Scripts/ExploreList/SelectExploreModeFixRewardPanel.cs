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
	
	/// <summary>
	/// Each slot gets one of item 501 + 10*id + slot. With id 2, slots 0 to 2 show 521, 522 and
	/// 523, matching the dialog's mode keys.
	/// </summary>
	public void setItemInfo(int id)
	{
		for(int i = 0; i < rewards.Length; ++i)
		{
			ItemInfoObject item = new ItemInfoObject(501 + 10 * id + i, 1);	// the region's growing items by tier: explore 5(id)(mode) brings item 5(id)(mode)
			rewards[i].setItem(item);
		}
	}
	
	public override void hide()
	{
		base.hide();
	}
}
