/*
 * Previews raising a dino by one level with a growth item: the Before side shows current stats,
 * the After side shows stats computed from a new dynamic-data object with level raised by one and
 * exp set to zero. initialize looks up the components, wires the cancel, back and confirm buttons
 * to DinoDialogs triggers, and hides the dialog. open stores the target dino and calls show, which
 * recomputes everything through updateInfo on each show, so dino must be set first. Confirm is
 * enabled only when the backpack holds the item whose id is derived from the dino's zoo type and
 * level band.
 */
using UnityEngine;

public class DinoGrowingDialog : UIDialog
{
	private DatabaseManager dbManager;
	private DinoDialogs dinoDialogs;

	private TextMeshEx nameB;
	private TextMeshEx nameA;

	private UILabel lvB;
	private UILabel lvA;
	private UILabel xpB;
	private UILabel xpA;
	private HealthBar xpbarB;
	private HealthBar xpbarA;
	private UILabel hpB;
	private UILabel hpA;
	private UILabel dpsB;
	private UILabel dpsA;
	private TextMeshEx soulLvB;
	private TextMeshEx soulLvA;
    private TextMeshEx powerB;
    private TextMeshEx powerA;

	private SpriteRenderer dinoIcon;
	private SpriteRenderer itemIcon;

	private UIButton confirm;
	private TextMeshEx hint;

	private Dino dino;

	/// <summary>
	/// Sprite sheet the missing-item icon is picked from by item name.
	/// </summary>
	private SpriteSheet itemGray;

	public override void initialize ()
	{
		dbManager = DatabaseManager.getRuntime();

		// The parent object must carry DinoDialogs, whose triggers the buttons below turn on.
		dinoDialogs = transform.parent.GetComponent<DinoDialogs>();

        nameB = transform.Find( "MergeDinoInfo(Before)/Name" ).GetComponent<TextMeshEx>();
        nameA = transform.Find("MergeDinoInfo(After)/Name").GetComponent<TextMeshEx>();

		lvB = transform.Find( "MergeDinoInfo(Before)/Level" ).GetComponent<UILabel>();
		lvA = transform.Find("MergeDinoInfo(After)/Level").GetComponent<UILabel>();

		xpB = transform.Find( "MergeDinoInfo(Before)/XP" ).GetComponent<UILabel>();
		xpA = transform.Find("MergeDinoInfo(After)/XP").GetComponent<UILabel>();

		hpB = transform.Find( "MergeDinoInfo(Before)/HP" ).GetComponent<UILabel>();
		hpA = transform.Find("MergeDinoInfo(After)/HP").GetComponent<UILabel>();

		dpsB = transform.Find( "MergeDinoInfo(Before)/DPS" ).GetComponent<UILabel>();
		dpsA = transform.Find("MergeDinoInfo(After)/DPS").GetComponent<UILabel>();

        soulLvB = transform.Find("MergeDinoInfo(Before)/SoulLevel").GetComponent<TextMeshEx>();
        soulLvA = transform.Find("MergeDinoInfo(After)/SoulLevel").GetComponent<TextMeshEx>();

		powerB = transform.Find( "MergeDinoInfo(Before)/Power" ).GetComponent<TextMeshEx>();
		powerA = transform.Find("MergeDinoInfo(After)/Power").GetComponent<TextMeshEx>();

		confirm = transform.Find("ConfirmButton").GetComponent<UIButton>();

		dinoIcon = transform.Find( "Dino_Grow_BG/DinoIcon" ).GetComponent<SpriteRenderer>();
		itemIcon = transform.Find( "Dino_Grow_BG/ItemIcon" ).GetComponent<SpriteRenderer>();

		hint = transform.Find( "Hint" ).GetComponent<TextMeshEx>();

		xpbarB = transform.Find("MergeDinoInfo(Before)/XPBar").GetComponent<HealthBar>();
		xpbarB.initialize(1.0f);

		xpbarA = transform.Find("MergeDinoInfo(After)/XPBar").GetComponent<HealthBar>();
        xpbarA.initialize(1.0f);

		itemGray = new SpriteSheet( "UI/MenuDialog/Textures/LevelUp_gray" );
        
        transform.Find( "Title" ).GetComponent<TextMeshEx>().setText( dbManager.localeString( "dialogs", "growing", "title" ) );
        confirm.transform.Find( "Label" ).GetComponent<TextMeshEx>().setText( dbManager.localeString( "dialogs", "growing" ) );
        

		UIEventListener closeEventListener = transform.Find("ButtonCancel").GetComponent<UIEventListener>();
		closeEventListener.OnTapDelegateList += dinoDialogs.exit.turnOn;
		closeEventListener.OnPressEndDelegateList += dinoDialogs.exit.turnOn;

		closeEventListener = transform.Find("ButtonBack").GetComponent<UIEventListener>();
		closeEventListener.OnTapDelegateList += dinoDialogs.back.turnOn;
		closeEventListener.OnPressEndDelegateList += dinoDialogs.back.turnOn;

		closeEventListener = confirm.GetComponent<UIEventListener>();
		closeEventListener.OnTapDelegateList += dinoDialogs.confirmGrowing.turnOn;
		closeEventListener.OnPressEndDelegateList += dinoDialogs.confirmGrowing.turnOn;

		// The dialog starts hidden until open is called.
		hide();
	}

	public void open( bool animated, Dino targetDino )
	{
		dino = targetDino;

		show();

		if (animated)
		{
			gameObject.AddComponent<BouncyEffect>().begin(0.4f, 1.5f, 1.5f, 0.05f, -0.1f);
		}
	}

	private void updateInfo ()
	{
		DinoStaticInfoObject growingDinoStaticData = dbManager.dinoSettings[dino.staticDataID];

		dinoIcon.sprite = Resources.Load<Sprite>( "Dino/Icons/DinoPick_No" + growingDinoStaticData.id.ToString("000") );

		// The current level cap rounds the level up to the next multiple of ten: level 23 gives
		// 30, level 30 stays 30.
		int beforeMaxLevel = Mathf.CeilToInt( dino.level / 10f ) * 10;
		
		int beforeMaxExp = dino.maxExp;
		int beforeMaxHp = dino.maxHP;
		// Before-DPS is the floored dino.dps, while after-DPS is computed below as attack over
		// atkSpeed, floored, and 0 when atkSpeed is not positive.
		int beforeMaxDps = Mathf.FloorToInt(dino.dps);
		int beforeMaxPower = Dino.getPower(dino.dynamicData, dbManager.dinoSettings[dino.staticDataID], dbManager, dbManager.tribeInfo);

		nameB.setText( dbManager.localeString( "dinos", growingDinoStaticData.id, "name" ) );
		lvB.text = "LV:" + dino.level + "/" + beforeMaxLevel;
		xpB.text = "XP:" + dino.exp + "/" + beforeMaxExp;
		xpbarB.setHPimmed( (float) dino.exp / (float) beforeMaxExp );
		hpB.text = "HP:" + dino.maxHP;
		dpsB.text = "DPS:" + beforeMaxDps;
	
		soulLvB.setText(dbManager.localeString("dialogs", "soulLevel") + ":" + dino.soulLevel);

		powerB.setText (dbManager.localeString("dialogs", "powerAttack") + beforeMaxPower);

		// The preview works on a new object built from the current dynamic data, with level raised
		// by one and exp reset to zero.
		DinoDynamicInfoObject afterEvoluteDinoDynamicData = new DinoDynamicInfoObject( dino.dynamicData );
		++afterEvoluteDinoDynamicData.level;
		afterEvoluteDinoDynamicData.exp = 0;

		// Max exp uses static data looked up by the preview's staticDataID, while HP, attack and
		// power use the current static data.
		int afterMaxExp = Dino.getMaxExp(afterEvoluteDinoDynamicData, dbManager.dinoSettings[afterEvoluteDinoDynamicData.staticDataID]);
		int afterMaxHp = Dino.getMaxHP(afterEvoluteDinoDynamicData, growingDinoStaticData, dbManager);
		int afterMaxAtk = Dino.getAtk(afterEvoluteDinoDynamicData, growingDinoStaticData, dbManager, dbManager.tribeInfo);
		int afterMaxDps = Mathf.FloorToInt(dino.atkSpeed > 0f ? afterMaxAtk / dino.atkSpeed : 0f);
		int afterMaxPower = Dino.getPower(afterEvoluteDinoDynamicData, growingDinoStaticData, dbManager, dbManager.tribeInfo);

		nameA.setText( dbManager.localeString( "dinos", growingDinoStaticData.id, "name" ) );
		// The after cap is shown as the before cap plus ten, e.g. "23/30" on the left becomes
		// "24/40" on the right.
		lvA.text = "LV:" + afterEvoluteDinoDynamicData.level + "/" + (beforeMaxLevel + 10);
		xpA.text = "XP:" + afterEvoluteDinoDynamicData.exp + "/" + afterMaxExp;
		xpbarA.setHPimmed( (float) afterEvoluteDinoDynamicData.exp / (float) afterMaxExp );
		// A green (+n) suffix is added only when the value rises, measured against the before
		// values computed above.
		hpA.text = "HP:" + afterMaxHp + ( afterMaxHp > beforeMaxHp ? "<color=#30a930ff>(+" + (afterMaxHp - beforeMaxHp) + ")</color>" : string.Empty );
		dpsA.text = "DPS:" + afterMaxDps + ( afterMaxDps > beforeMaxDps ? "<color=#30a930ff>(+" + (afterMaxDps - beforeMaxDps) + ")</color>" : string.Empty );
		soulLvA.setText(dbManager.localeString("dialogs", "soulLevel") + ":" + afterEvoluteDinoDynamicData.soulLevel );
		powerA.setText( dbManager.localeString( "dialogs", "powerAttack" ) + afterMaxPower + ( afterMaxPower > beforeMaxPower ? "<color=#30a930ff>(+" + (afterMaxPower - beforeMaxPower) + ")</color>" : string.Empty ) );

		// The required item id is 500 + (zoo type − 1) × 10 + cap / 10, e.g. zoo type 2 at level
		// 23: cap 30, so 500 + 10 + 3 = 513.
		int requiredItemID = 500 + (growingDinoStaticData.dinoZooType - 1) * 10 + beforeMaxLevel / 10;

        ItemInfoObject backItem = dbManager.tribeInfo.backpack.Find(x => x.type == requiredItemID);

        int amount = backItem != null ? backItem.amount : 0;

        // Any amount above zero enables confirm; the level-up itself is handled by whoever watches
        // confirmGrowing.
        if (amount > 0)
        {
            confirm.enabled = true;
            Transform confirmText = confirm.transform.Find("Label");
            confirmText.GetComponent<UILabel>().color = new Color(1f, 1f, 1f, 1f);
            itemIcon.sprite = dbManager.getItemIcon(requiredItemID);

            hint.setText(string.Empty);
        }
        else
        {
            confirm.enabled = false;
            Transform confirmText = confirm.transform.Find("Label");
            confirmText.GetComponent<UILabel>().color = new Color(0.5f, 0.5f, 0.5f, 1f);
            // Without the item the icon comes from the grey sheet by the ItemType name of the id,
            // and the hint fills the needItem format with that item's localized name.
            itemIcon.sprite = itemGray.get(((DatabaseManager.ItemType)requiredItemID).ToString());
            hint.setText(string.Format(dbManager.localeString("dialogs", "growing", "needItem"), dbManager.localeString("items", "" + ((DatabaseManager.ItemType)requiredItemID), "name")));
        }
	}

	public void close()
	{
		hide();
	}

	public override void show ()
	{
		// Fields are filled before the base show so the dialog never appears with the previous
		// dino's values.
		updateInfo();

		xpbarB.show();
		xpbarA.show();

		base.show();
	}

	public override void hide ()
	{
		// The XP bars are hidden explicitly before the base hide.
		xpbarB.hide();
		xpbarA.hide();

		base.hide();
	}
}
