/*
 * Shows one gift's icon and amount, adding an animated amount to PvEGiftDisplay. setGift stores
 * the gift and an optional icon, then refreshes or hides the display.
 */
using UnityEngine;

public class PVPGiftDisplay : PvEGiftDisplay 
{
	public NumberAddAnimation numberAddAnimation;

	protected Sprite giftIconSprite;

	public override void initialize()
	{
		base.initialize();
		numberAddAnimation = transform.Find("GiftAmount").GetComponent<NumberAddAnimation>();
	}

	protected override void updateInfo()
	{
		numberAddAnimation.setNumber(gift.amount);

		// A sprite passed to setGift overrides the item icon looked up by gift type.
		if (giftIconSprite == null)
			((SpriteRenderer)giftIcon.renderer).sprite = dbManager.getItemIcon(gift.type);
		else
			((SpriteRenderer)giftIcon.renderer).sprite = giftIconSprite;

		giftAmount.color = dbManager.getCurrencyColor((DatabaseManager.ItemType)gift.type); 
		giftAmount.text = gift.amount.ToString();
	}

	//~~~~~~ for setting display ~~~~~~//

	public void setGift(ItemInfoObject gift, Sprite iconSptrite)
	{
		this.gift = gift;
		giftIconSprite = iconSptrite;

		// A null gift hides the display instead of refreshing it.
		if (gift != null)
			updateInfo();
		else
			hide();
	}
}
