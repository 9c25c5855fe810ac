/*
 * Runs the ranking reward page's two tabs, all players and country. Pressing a tab records the
 * ranking type, points the reward scroll list at it, shows the first entry of the matching ranking
 * list in the dialog's player display, and swaps which tab is disabled. show replays the current
 * tab before showing the page, so the page refreshes each time it opens. initialize must run
 * first.
 */
using UnityEngine;

public class RewardPage : UIIcon {
	
	private DatabaseManager dbManager;
	private RankingDialog rankingDialog;
	
	private UIButton allPlayerTabBtn;
	private UIButton countryTabBtn;
	
	private RankingRewardScrollAdder rankingRewardScrollAdder;
	
	private RankingPage.RankingType rankingType;
	
	public void initialize()
	{
		dbManager = DatabaseManager.getRuntime();
		rankingDialog = transform.parent.GetComponent<RankingDialog>();
		
		allPlayerTabBtn =  transform.Find("AllPlayerTabBtn").GetComponent<UIButton>();
		countryTabBtn =  transform.Find("CountryTabBtn").GetComponent<UIButton>();
		rankingRewardScrollAdder = transform.Find ("ScrollField").GetComponent<RankingRewardScrollAdder>();
		// The scroll adder is initialized before any tab press, because each press calls
		// setRankingType on it.
		rankingRewardScrollAdder.initializingAdder();
		
		allPlayerTabBtn.transform.Find("Label").GetComponent<TextMeshEx>().setText(
			dbManager.localeString("dialogs", "ranking", "allPlayer"));
		countryTabBtn.transform.Find("Label").GetComponent<TextMeshEx>().setText(
			dbManager.localeString("dialogs", "ranking", "counter"));
		
		UIEventListener eventListener;
		eventListener = allPlayerTabBtn.GetComponent<UIEventListener>();
		// Both tap and press-end are routed to the same handler for each tab.
		eventListener.OnTapDelegateList += allPlayerTabBtnPress;
		eventListener.OnPressEndDelegateList += allPlayerTabBtnPress;
		eventListener = countryTabBtn.GetComponent<UIEventListener>();
		eventListener.OnTapDelegateList += countryTabBtnPress;
		eventListener.OnPressEndDelegateList += countryTabBtnPress;
		
		// The default tab is applied only when show calls updateInfo, not here.
		rankingType = RankingPage.RankingType.AllPlayer;
	}
	
	private void updateInfo()
	{	
		switch(rankingType){
		case RankingPage.RankingType.AllPlayer:
			allPlayerTabBtnPress(gameObject);
			break;
		case RankingPage.RankingType.Country:
			countryTabBtnPress(gameObject);
			break;
		}
	}
	
	public void allPlayerTabBtnPress(GameObject go)
	{
		rankingType = RankingPage.RankingType.AllPlayer;
		rankingRewardScrollAdder.setRankingType(RankingPage.RankingType.AllPlayer);
		
		// Reads entry 0 of the list, so the list must hold at least one entry by the time this tab
		// is pressed or shown.
		rankingDialog.playerRankingDisplay.setItem(dbManager.allPlayerRankingList[0],
			dbManager.allPlayerRankingList[0].ranking, false);
		
		disableLabeledButton(allPlayerTabBtn);
		enableLabeledButton(countryTabBtn);
	}
	
	public void countryTabBtnPress(GameObject go)
	{
		rankingType = RankingPage.RankingType.Country;
		rankingRewardScrollAdder.setRankingType(RankingPage.RankingType.Country);
		
		rankingDialog.playerRankingDisplay.setItem(dbManager.countryRankingList[0],
			dbManager.countryRankingList[0].ranking, false);
		
		enableLabeledButton(allPlayerTabBtn);
		disableLabeledButton(countryTabBtn);
	}
	
	/// <summary>
	/// The active tab is the disabled button, marked by a tinted label; enableLabeledButton turns
	/// the label back to white.
	/// </summary>
	private void disableLabeledButton(UIButton btn)
	{
		btn.enabled = false;
		btn.transform.Find("Label").GetComponent<TextMesh>().color = new Color(0.56f,1,0.71f);
	}
	
	private void enableLabeledButton(UIButton btn)
	{
		btn.enabled = true;
		btn.transform.Find("Label").GetComponent<TextMesh>().color = new Color(1,1,1);
	}
	
	public override void show ()
	{
		updateInfo ();
		base.show ();
	}
}
