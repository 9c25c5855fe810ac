/*
 * Wires three screen buttons to open the combat mode selection, the combat record and the ranking
 * dialogs through the window manager. initialize must run before any button press, because each
 * handler uses the window manager that initialize caches.
 */
using UnityEngine;

public class CombatNaviBar : MonoBehaviour {
	
	private WindowManager windowManager;
	
	public UIScreenButton combatBtn;
	public UIScreenButton recordBtn;
	public UIScreenButton rankingBtn;
	
	public void initialize()
	{
		windowManager = WindowManager.getRuntime();
		
		// Each button gets this transform and a method name string; the strings equal the handler
		// names below, so renaming a handler means changing its string here too.
		combatBtn.target = transform;
		combatBtn.methodName = "startCombat";
		recordBtn.target = transform;
		recordBtn.methodName = "openRecordDialog";
		rankingBtn.target = transform;
		rankingBtn.methodName = "openRankingDialog";
	}

	public void show()
	{
		combatBtn.show();
		recordBtn.show();
		rankingBtn.show();
	}
	
	public void hide()
	{
		combatBtn.hide();
		recordBtn.hide();
		rankingBtn.hide();
	}
	
	public void startCombat(float isPvP)
	{
		windowManager.open("pvpDialogs", new object[]{PvPDialogs.PvPDialogEntry.selectMode});
	}
	
	public void openRecordDialog()
	{
		windowManager.open("pvpDialogs", new object[]{PvPDialogs.PvPDialogEntry.record});
	}
	
	public void openRankingDialog()
	{
		windowManager.open("menuDialogs", new object[]{MenuDialogs.MenuDialogEntry.ranking});
	}	
}
