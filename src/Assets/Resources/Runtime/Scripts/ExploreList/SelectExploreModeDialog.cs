/*
 * Dialog for picking one of three exploration modes for a region id. initialize caches the cost,
 * time and button children, initializes the reward panel, the random reward list and the
 * navigation bar, sets the localized titles, wires the buttons and starts hidden. open resets
 * result, fills in the mode costs and times and both reward views, then shows the dialog. The
 * button handlers only write result and do not hide the dialog, so the choice is read from the
 * public field.
 */
using UnityEngine;

public class SelectExploreModeDialog : UIDialog 
{
	DatabaseManager dbManager;
	
	private UIButton cancel;
	private UILabel time1;
	private UILabel time2;
	private UILabel time3;
	private UIButton btn1;
	private UIButton btn2;
	private UIButton btn3;
	private UILabel cost1;
	private UILabel cost2;
	private UILabel cost3;
	private UIIcon coin1;
	private UIIcon coin2;
	private UIIcon coin3;
	private SelectExploreModeFixRewardPanel fixRewardPanel;
	private SelectExploreModeRandomRewardScrollAdder randomRewardScrollAdder;
	
	private RandomRewardNaviBar randomRewardNaviBar;

	
	/// <summary>
	/// -1 means no choice yet, 0 means cancelled, and 1 to 3 are the chosen mode.
	/// </summary>
	public int result;
	
	public override void initialize()
	{
		dbManager = DatabaseManager.getRuntime();
		
		cancel = this.transform.Find("Cancel").GetComponent<UIButton>();
		time1 = this.transform.Find("choiceBtn_lv1/Time").GetComponent<UILabel>();
		time2 = this.transform.Find("choiceBtn_lv2/Time").GetComponent<UILabel>();
		time3 = this.transform.Find("choiceBtn_lv3/Time").GetComponent<UILabel>();
		btn1 = this.transform.Find("choiceBtn_lv1/Button").GetComponent<UIButton>();
		btn2 = this.transform.Find("choiceBtn_lv2/Button").GetComponent<UIButton>();
		btn3 = this.transform.Find("choiceBtn_lv3/Button").GetComponent<UIButton>();
		cost1 = this.transform.Find("choiceBtn_lv1/Button/CostLabel").GetComponent<UILabel>();
		cost2 = this.transform.Find("choiceBtn_lv2/Button/CostLabel").GetComponent<UILabel>();
		cost3 = this.transform.Find("choiceBtn_lv3/Button/CostLabel").GetComponent<UILabel>();
		coin1 = this.transform.Find("choiceBtn_lv1/Button/ResourceIcon").GetComponent<UIIcon>();
		coin2 = this.transform.Find("choiceBtn_lv2/Button/ResourceIcon").GetComponent<UIIcon>();
		coin3 = this.transform.Find("choiceBtn_lv3/Button/ResourceIcon").GetComponent<UIIcon>();
		fixRewardPanel = this.transform.Find("FixRewardScrollField").GetComponent<SelectExploreModeFixRewardPanel>();
		fixRewardPanel.initialize();
		randomRewardScrollAdder = this.transform.Find("RandomRewardScrollAdder").GetComponent<SelectExploreModeRandomRewardScrollAdder>();
		randomRewardScrollAdder.initializingAdder();
		
		randomRewardNaviBar = this.transform.Find("RandomRewardNaviBar").GetComponent<RandomRewardNaviBar>();
		randomRewardNaviBar.initialize();
		
		this.transform.Find("Title").GetComponent<TextMeshEx>().setText(dbManager.localeString("dialogs","selectExploreMode","title"));
		this.transform.Find("FixRewardTitle").GetComponent<TextMeshEx>().setText(dbManager.localeString("dialogs","selectExploreMode","fixRewardTitle"));
		this.transform.Find("RandomRewardTitle").GetComponent<TextMeshEx>().setText(dbManager.localeString("dialogs","selectExploreMode","randomRewardTitle"));
		
		UIEventListener tmp;
		tmp = btn1.GetComponent<UIEventListener>();
		tmp.OnTapDelegateList += onBtn1Pressed;
		// Tap and press-end both run the handler. It is a plain assignment, so a second call
		// leaves the same result.
		tmp.OnPressEndDelegateList += onBtn1Pressed;
		tmp = btn2.GetComponent<UIEventListener>();
		tmp.OnTapDelegateList += onBtn2Pressed;
		tmp.OnPressEndDelegateList += onBtn2Pressed;
		tmp = btn3.GetComponent<UIEventListener>();
		tmp.OnTapDelegateList += onBtn3Pressed;
		tmp.OnPressEndDelegateList += onBtn3Pressed;
		tmp = cancel.GetComponent<UIEventListener>();
		tmp.OnTapDelegateList += onCancel;
		tmp.OnPressEndDelegateList += onCancel;

		hide();
	}
	
	public void open(int id)
	{
		// Clearing result before showing keeps a choice from an earlier opening from being read as
		// a new one.
		result = -1;
		updateInfo(id);
		show();
	}
	
	private void updateInfo(int id)
	{
		// Modes are keyed as 501, 502 and 503 plus id*10, so id 2 reads 521, 522 and 523. The
		// fixed reward panel and the random reward lookup use the same 501+id*10 base.
		EvoItemStaticInfoObject item = dbManager.evoItemSettings[501+id*10];
		time1.text = UILabel.getTimeCostString(item.productTime, "HM");
		cost1.text =  item.cost.ToString();
		// The coin icon and cost are centred on the button, offset 0.1 along negative z.
		UILabel.centerWithIcon(coin1, cost1, btn1.transform.position + Vector3.back * 0.1f, 0.08f);

		item = dbManager.evoItemSettings[502+id*10];
		time2.text = UILabel.getTimeCostString(item.productTime, "HM");
		cost2.text = item.cost.ToString();
		UILabel.centerWithIcon(coin2, cost2, btn2.transform.position + Vector3.back * 0.1f, 0.08f);

		item = dbManager.evoItemSettings[503+id*10];
		time3.text = UILabel.getTimeCostString(item.productTime, "HM");
		cost3.text = item.cost.ToString();
		UILabel.centerWithIcon(coin3, cost3, btn3.transform.position + Vector3.back * 0.1f, 0.08f);
		
		fixRewardPanel.setItemInfo(id);
		// getRewardList also refreshes the random reward list.
		randomRewardScrollAdder.getRewardList(id);
	}	
	
	/// <summary>
	/// Disabling also dims the cost label to alpha 0.5 and the icon to 0.75; enableLabeledButton
	/// restores both to full alpha.
	/// </summary>
	private void disableLabeledButton(UIButton btn)
	{
		btn.enabled = false;
		btn.transform.Find("CostLabel").GetComponent<TextMesh>().color = new Color(1.0f, 0.78f, 0.0f, 0.5f);
		btn.transform.Find("ResourceIcon").GetComponent<SpriteRenderer>().color = new Color(1.0f, 1.0f, 1.0f, 0.75f);
	}
	
	private void enableLabeledButton(UIButton btn)
	{
		btn.enabled = true;
		btn.transform.Find("CostLabel").GetComponent<TextMesh>().color = new Color(1.0f, 0.78f, 0.0f, 1.0f);
		btn.transform.Find("ResourceIcon").GetComponent<SpriteRenderer>().color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
	}
	
	public override void hide()
	{
		base.hide();
	}
	
	public void onBtn1Pressed(GameObject go)
	{
		result = 1;
	}
	public void onBtn2Pressed(GameObject go)
	{
		result = 2;
	}
	public void onBtn3Pressed(GameObject go)
	{
		result = 3;
	}
	public void onCancel(GameObject go)
	{
		result = 0;
	}
}
