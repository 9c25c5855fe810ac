/*
 * Shows one purchasable blessing card and runs its purchase flow. initialize reads the child
 * labels, binds the button and picks a background. updateInfo shows the duration and soul gem cost
 * while no entry with this id is in tribeInfo.blessings; otherwise it shows the remaining hours
 * and a "started" state with the button disabled. Pressing the button starts purchaseConfirm,
 * which asks through a yes/no dialog and hands the purchase itself to PurchaseBlessingPage.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PurchaseBlessingDisplay : UIIcon
{
	private DatabaseManager dbManager;
	private PurchaseBlessingPage purchaseBlessingPage;
	
	private TextMeshEx nameLabel;
	private SpriteRenderer icon;
	private TextMeshEx targetLabel;
	private TextMeshEx effect;
	private TextMeshEx timeLabel;
	private UILabel time;
	private TextMeshEx desc;
	
	private TextMeshEx costLabel;
	private UIIcon gemIcon;
	private UIButton button;
	
	public List<Sprite> backgrounds = new List<Sprite>();
	
	public DatabaseManager.BlessingID blessingID;
	private BlessingStaticInfoObject data;
	
	public Color nameColorA;
	public Color nameColorB;
	
	/// <summary>
	/// This must run before show or updateInfo, because it fills the label fields those use. The
	/// background is picked by pos modulo the sprite count, so pos 5 with 4 backgrounds uses index
	/// 1.
	/// </summary>
	public void initialize(PurchaseBlessingPage parent, DatabaseManager.BlessingID blessingID, int pos)
	{
		dbManager = DatabaseManager.getRuntime();
		purchaseBlessingPage = parent;
		this.blessingID = blessingID;
		data = dbManager.blessingSettings[blessingID];
		
		nameLabel = transform.Find("NameLabel").GetComponent<TextMeshEx>();
		icon = transform.Find("TotemBufferIcon").GetComponent<SpriteRenderer>();
		targetLabel = transform.Find("TargetLabel").GetComponent<TextMeshEx>();
		effect = transform.Find("Effect").GetComponent<TextMeshEx>();
		timeLabel = transform.Find("TimeLabel").GetComponent<TextMeshEx>();
		time = transform.Find("Time").GetComponent<UILabel>();
		desc = transform.Find("Desc").GetComponent<TextMeshEx>();
		
		costLabel = transform.Find("CostLabel").GetComponent<TextMeshEx>();
		gemIcon = transform.Find("Gem_Small").GetComponent<UIIcon>();
		button = transform.Find("Button").GetComponent<UIButton>();
		
		transform.Find("EffectLabel").GetComponent<TextMeshEx>().setText(dbManager.localeString(new string[]{"dialogs", "totem", "totemBlessing", "effect"}));
		
		UIEventListener buttonListener = button.GetComponent<UIEventListener>();
		// Both a tap and a press end on the button call purchase.
		buttonListener.OnTapDelegateList += purchase;
		buttonListener.OnPressEndDelegateList += purchase;
		
		((SpriteRenderer)renderer).sprite = backgrounds[pos % backgrounds.Count];
		
		// hide calls gemIcon.hide, so the child lookups above have to come before it.
		hide();
	}
	
	public void updateInfo()
	{
		bool isStarted = false;
		float endTime = -1;
		// The blessing counts as active when any entry in the tribe's blessing list has this id;
		// that entry's endTime is kept for the remaining-time display.
		foreach(BlessingDynamicInfoObject blessing in dbManager.tribeInfo.blessings)
		{
			if(blessing.id == blessingID)
			{
				isStarted = true;
				endTime = blessing.endTime;
				break;
			}
		}
		
		nameLabel.setText(dbManager.localeString(new string[]{"blessings", blessingID.ToString(), "name"}));
		icon.sprite = Resources.Load<Sprite>("UI/HouseDialog/Textures/" + data.component);
		targetLabel.setText(dbManager.localeString(new string[]{"blessings", data.type.ToString(), "target"}));
		effect.setText(string.Format(dbManager.localeString(new string[]{"blessings", data.type.ToString(), "effect"}), data.parameter));
		desc.setText(dbManager.localeString(new string[]{"blessings", data.type.ToString(), "desc"}));
		
		if(!isStarted)
		{
			nameLabel.textMesh.color = nameColorA;
			timeLabel.setText(dbManager.localeString(new string[]{"dialogs", "totem", "totemBlessing", "effectiveTime"}));
			// Times are in milliseconds, so dividing by 3,600,000 gives whole hours; 86,400,000
			// shows as 24H.
			time.text = (int)(data.time / 3600000L) + "<color=#808080ff>H</color>";
			
			costLabel.setText(data.cost.ToString());
			costLabel.textMesh.color = dbManager.getCurrencyColor(DatabaseManager.ItemType.soulGem);
			gemIcon.show();
			UILabel.centerWithIcon(gemIcon, costLabel.GetComponent<UILabel>(), button.transform.position + new Vector3(0, -0.02f, -0.1f), 0.08f);
			button.enabled = true;
		}
		else
		{
			nameLabel.textMesh.color = nameColorB;
			timeLabel.setText(dbManager.localeString (new string[]{"dialogs", "totem", "totemBlessing", "restTime"}));
			
			// The +1 rounds the remaining time up: 2.5 hours left gives 2 + 1 = 3H, and anything
			// under one hour gives 1, which is shown as <1H.
			int restHour = (int)((endTime - DatabaseManager.now) / 3600000f) + 1;
			if(restHour > 1)
                time.text = restHour.ToString() + "<color=#808080ff>H</color>";
            else
                time.text = "<1<color=#808080ff>H</color>";
			
			costLabel.setText(dbManager.localeString (new string[]{"dialogs", "totem", "totemBlessing", "started"}));
			costLabel.textMesh.color = new Color(0.5f, 0.5f, 0.5f, 1.0f);
			gemIcon.hide();
			// With the gem icon hidden, the status text alone is placed at the button, using the
			// same offset the centred cost uses.
			costLabel.transform.position = button.transform.position + new Vector3(0, -0.02f, -0.1f);
			// The button is enabled only while this blessing is not running.
			button.enabled = false;
		}
	}
	
	public override void show()
	{
		// Refreshes first so the card reflects the current blessing list and clock when it
		// appears.
		updateInfo();
		base.show();
	}
	
	public override void hide()
	{
		gemIcon.hide();
		base.hide();
	}
	
	public override void setCutoff(bool _cutoff, Vector4 _cutoffArea)
	{
		gemIcon.setCutoff(_cutoff, _cutoffArea);
		base.setCutoff(_cutoff, _cutoffArea);
	}
	
	private void purchase(GameObject go)
	{
		StartCoroutine(purchaseConfirm());
	}

	/// <summary>
	/// Rereads the settings and then picks one of three dialogs. Too few soul gems offers the shop.
	/// A blessing parameter for this effect type other than the neutral 1.0 asks to replace.
	/// Anything else asks to start. A result of 1 means yes.
	/// </summary>
	IEnumerator purchaseConfirm()
	{
		BlessingStaticInfoObject data = dbManager.blessingSettings[blessingID];

		int dialogResult = -1;
		if(dbManager.tribeInfo.soulGem < data.cost)
		{
			yield return StartCoroutine(SystemDialog.yesNoDialog(string.Format(dbManager.localeString(new string[]{"dialogs", "notEnoughSoulGem"}), data.cost, dbManager.tribeInfo.soulGem),
			                                                     (int r)=>{ dialogResult = r; }));
			if(dialogResult == 1)
				purchaseBlessingPage.gotoShop();
		}
		else if(TribalInfoObject.getBlessingParameter(dbManager.tribeInfo, dbManager, data.type, 1.0f) != 1.0f)
		{
			// The replacement itself happens in purchaseBlessing, which removes the blessings of
			// the same effect type.
			yield return StartCoroutine(SystemDialog.yesNoDialog(string.Format(dbManager.localeString(new string[]{"dialogs", "confirmReplaceBlessing"}), data.cost, dbManager.localeString(new string[]{"blessings", blessingID.ToString(), "name"})),
			                                                     (int r)=>{ dialogResult = r; }));
			if(dialogResult == 1)
				StartCoroutine(purchaseBlessingPage.purchaseBlessing(blessingID));
		}
		else
		{
			yield return StartCoroutine(SystemDialog.yesNoDialog(string.Format(dbManager.localeString(new string[]{"dialogs", "confirmStartBlessing"}), data.cost, dbManager.localeString(new string[]{"blessings", blessingID.ToString(), "name"})),
			                                                     (int r)=>{ dialogResult = r; }));
			if(dialogResult == 1)
				StartCoroutine(purchaseBlessingPage.purchaseBlessing(blessingID));
		}
	}
}
