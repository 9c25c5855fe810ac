/*
 * Lets one backpack rune be dragged from its BackpackRuneDisplay onto the slots of a
 * RuneEditDialog. initialize receives the dialog, finds the parent display and the ItemIcon child,
 * and hooks the drag-start event. startDrag loads the rune's icon and tells the dialog that a
 * backpack drag has begun. Update then keeps the icon under the pointer until the button is
 * released, and at that point the dialog's stopDrag decides where the rune landed.
 */
using UnityEngine;

public class RuneDrager : UIIcon {
	
	private DatabaseManager dbManager;
	
	private BackpackRuneDisplay itemDisplay;
	private BoxCollider2D collider;
	private RuneEditDialog dragCtrl;
	
	private Transform itemIcon;
	
	private bool isDragging;
	
	public void initialize(RuneEditDialog dragCtrl) {
		dbManager = DatabaseManager.getRuntime();
		
		itemDisplay = transform.parent.GetComponent<BackpackRuneDisplay>();
		collider = GetComponent<BoxCollider2D>();
		
		this.dragCtrl = dragCtrl;
		
		itemIcon = transform.Find("ItemIcon");
		
		GetComponent<UIEventListener>().OnDragStartDelegateList += startDrag;
	}
	
	void Update () {
		
		if (itemDisplay==null) return;
		
		if (isDragging) {
			// The icon is shifted 0.6 up and 0.3 along -z from the pointer's world position, so it
			// sits above the touch point.
			itemIcon.position = CameraControl.convertMousePositionToWorld(Input.mousePosition, transform.position.z) + new Vector3(0, 0.6f, -0.3f);
			if (Input.GetMouseButtonUp(0)) {
				dragCtrl.stopDrag();
				isDragging = false;
			}
		}
		else {
			// When no drag is active, the icon is parked at local z 30. The collider follows the
			// display's visibility, so a hidden entry cannot start a drag.
			itemIcon.localPosition = new Vector3(0, 0, 30);
			collider.enabled = !itemDisplay.isHiding();
		}
	}
	
	public void startDrag(GameObject go, Vector2 delta) {
		itemIcon.GetComponent<SpriteRenderer>().sprite = dbManager.getItemIcon(itemDisplay.getItem().type);
		dragCtrl.startDragFromBackpack(itemDisplay.getItem());
		isDragging = true;
	}
	
}
