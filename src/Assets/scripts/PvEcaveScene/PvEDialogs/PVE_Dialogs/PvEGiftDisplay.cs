/*
 * Shows one reward entry. It picks an icon or a dino sprite from the gift's type code, sets the
 * amount label and its color, and fills an optional description bubble. setGift and show both
 * redraw through updateInfo when a gift is set and fall back to hide when it is null, so the
 * display is never shown empty. Touching the display opens the info bubble, and Update closes it
 * on the next release of the primary mouse button while the display is visible.
 */
using UnityEngine;

public class PvEGiftDisplay : UIIcon{
	protected DatabaseManager dbManager;
	public UIIcon giftIcon;
	public UILabel giftAmount;
	public UIIcon dinoFG;
	public UIIcon dino;
	private bool showingInfo;
	public UIIcon infoBubble;
	public  TextMeshEx infoLabel;
	protected ItemInfoObject gift;
	/// <summary>
	/// Must run before setGift or show. It looks up the two child components by name and ends
	/// hidden, so the display stays invisible until a gift is assigned.
	/// </summary>
	public virtual void initialize(){
	  dbManager = DatabaseManager.getRuntime();
    giftIcon = transform.Find("GiftIcon").GetComponent<UIIcon>();
		giftAmount = transform.Find("GiftAmount").GetComponent<UILabel>();
		var eventListener = GetComponent<UIEventListener>();
		if(eventListener != null){
		  eventListener.OnTouchStartDelegateList += showInfoBubble;
		}
    hide();
	}
	private void Update(){
		if(!isHiding()){
			if(showingInfo){
				// The bubble closes on any release of button 0, wherever on screen it happens.
				if(Input.GetMouseButtonUp(0)){
				  infoBubble.hide();
          showingInfo = false;
				}
			}
		}
	}
  protected virtual void updateInfo(){
    // The type range picks the visual: below 1000 uses the database icon, 1000–1999 is a shard
    // with the foreground overlay, and 2000 and up is a plain dino. For example, type 1005 loads
    // DinoPick_No005 with the overlay shown, and 2012 loads DinoPick_No012 without it.
    if(gift.type < 1000){ //currency
      (giftIcon.renderer as SpriteRenderer).sprite = dbManager.getItemIcon(gift.type);
      if(dinoFG != null){
        dinoFG.hide();
        (dino.renderer as SpriteRenderer).sprite = null;
        dino.hide();
      }
    }
    else if(gift.type < 2000){ //dinoShard
      (giftIcon.renderer as SpriteRenderer).sprite = null;
      if(dinoFG != null){
        dinoFG.show();
        (dino.renderer as SpriteRenderer).sprite = Resources.Load<Sprite>(
            "Dino/Icons/DinoPick_No" + (gift.type - 1000).ToString("000"));
        dino.show();
      }
      else{
        Debug.LogWarning("PvEGiftDisplay: Component not found (dino shards)");
      }
    }
    else{ //dino
      (giftIcon.renderer as SpriteRenderer).sprite = null;
      if(dinoFG != null){
        dinoFG.hide();
        (dino.renderer as SpriteRenderer).sprite = Resources.Load<Sprite>(
            "Dino/Icons/DinoPick_No" + (gift.type - 2000).ToString("000"));
        dino.show();
      }
      else{
        Debug.LogWarning("PvEGiftDisplay: Component not found (dino)");
      }
    }
    // The label color comes from casting the raw type code to the item-type enum, and this happens
    // for all three ranges.
    giftAmount.color = dbManager.getCurrencyColor((DatabaseManager.ItemType)gift.type, Color.white);
    giftAmount.text = gift.amount.ToString();
    if(infoLabel != null){
      infoLabel.setText(dbManager.getItemDesc(gift.type));
    }
  }
  public virtual void setGift(ItemInfoObject gift){
    this.gift = gift;
    if(gift != null){
      updateInfo();
    }
    else{
      hide();
    }
  }

	/////////////////////////////////////////////////////////////////////////////  overrides
	public override void show(){
		if(gift != null){
			updateInfo();
			base.show();
		}
		else{
			hide();
		}
  }
	public override void hide(){
    if(dinoFG != null){
      dinoFG.hide();
    }
    if(dino != null){
      dino.hide();
    }
    if(infoBubble != null){
      showingInfo = false;
      infoBubble.hide();
    }
  	base.hide();
  }
	public override void setCutoff(bool _cutoff, Vector4 _cutoffArea){
		if(dinoFG != null) dinoFG.setCutoff(_cutoff, _cutoffArea);
		if(dino != null) dino.setCutoff(_cutoff, _cutoffArea);
		base.setCutoff(_cutoff, _cutoffArea);
	}
	/////////////////////////////////////////////////////////////////////////////  event handlers
	public void showInfoBubble(GameObject go) {
		infoBubble.show();
		showingInfo = true;
	}
}
