/*
 * Shows a small description for a gift item while a touch is held, and hides it when the mouse
 * button is next released. initialize stores the shared AbilityInfoSmall and adds a
 * UIEventListener whose touch-start calls onPress. setGiftInfo stores the item, or deactivates the
 * whole button when it is given null.
 */
using UnityEngine;

public class AbilityInfoButton : MonoBehaviour {
	

	
	public AbilityInfoSmall abilityInfoSmall;
	
	private ItemInfoObject giftInfo;
	
	public Vector3 abilityInfoShift = new Vector3();
	
	private bool isInfoShow = false;
	
	void Start () {
		
	}
	
	void Update () {
		
		// Release is polled every frame instead of coming through the listener. Lifting the touch
		// anywhere on screen therefore hides the info, not only lifting it over this button.
		if(Input.GetMouseButtonUp(0)){
			if(isInfoShow){
				onPressUp();
			}
		}
	}

	public void setGiftInfo(ItemInfoObject giftInfo){

		if (giftInfo != null) {
			gameObject.SetActive(true);
			this.giftInfo = giftInfo;
		}
		else gameObject.SetActive(false);
	}
	
	public void initialize(AbilityInfoSmall abilityInfoSmall){
		this.abilityInfoSmall = abilityInfoSmall;
		
		
		UIEventListener l;
		l = gameObject.AddComponent<UIEventListener>();
		
		l.OnTouchStartDelegateList += onPress;
	}
	
	public void onPress(GameObject go) {
		if (giftInfo == null) return;
		Debug.Log("onPress : "+giftInfo.type);
		// Only item types above 10 show a description. For lower types isInfoShow stays false, so
		// a release does nothing.
		if(giftInfo.type > 10) {			
			abilityInfoSmall.showAtLocalPosition(DatabaseManager.getRuntime().getItemDesc(giftInfo.type), transform.localPosition+abilityInfoShift);
			isInfoShow = true;
		}

	}
	
	public void onPressUp () {
		
		abilityInfoSmall.hide();
		
		isInfoShow = false;
	}
	
	
}
