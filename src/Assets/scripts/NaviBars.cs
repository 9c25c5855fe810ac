/*
 * Reparents the combat, position, event and menu bars to the window manager's four corner anchors,
 * offsets each 0.1 units along negative z, and then initializes it; show and hide forward to all
 * four bars.
 */
using UnityEngine;

public class NaviBars : MonoBehaviour {
	
	public CombatNaviBar combatNaviBar;
	public PositionNaviBar positionNaviBar;
	public EventNaviBar eventNaviBar;
	public MenuNaviBar menuNaviBar;
	
	public void initialize(WindowManager windowManager, TribalManager tribalManager) {

		// Each bar is parented and positioned before its initialize call, so anything it sets up
		// is relative to its corner.
		combatNaviBar.transform.parent = windowManager.topLeft;
		combatNaviBar.transform.localPosition = Vector3.back * 0.1f;
		combatNaviBar.initialize();
		
		positionNaviBar.transform.parent = windowManager.bottomLeft;
		positionNaviBar.transform.localPosition = Vector3.back * 0.1f;
		positionNaviBar.initialize(tribalManager);
		
		eventNaviBar.transform.parent = windowManager.bottomRight;
		eventNaviBar.transform.localPosition = Vector3.back * 0.1f;
		eventNaviBar.initialize(tribalManager);
		
		menuNaviBar.transform.parent = windowManager.topRight;
		menuNaviBar.transform.localPosition = Vector3.back * 0.1f;
		menuNaviBar.initialize ();
	}
	
	public void show(){
		combatNaviBar.show();
		positionNaviBar.show();
		eventNaviBar.show();
		menuNaviBar.show();
	}
	
	public void hide(){
		combatNaviBar.hide();
		positionNaviBar.hide();
		eventNaviBar.hide();
		menuNaviBar.hide();
	}
}
