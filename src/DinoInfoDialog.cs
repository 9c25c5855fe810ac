/*
 * Shows a read-only info panel for one dino and waits until the player leaves it. open is an
 * iterator: it resets the ok trigger, stores the data, and shows the panel, which fills every
 * field through updateInfo. It then yields once per frame until the cancel button turns ok on, and
 * hides. The panel only advances while it is iterated, e.g. as a coroutine that the caller waits
 * on.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class DinoInfoDialog : UIDialog
{
	private DatabaseManager dbManager;

	private SpriteRenderer icon;
	private TextMeshEx dinoName;
	private UILabel idLabel;
	private UILabel lv;
	private UILabel dps;
	private UILabel hp;
	private TextMeshEx soulLv;

	private DinoAbilityDesc dinoAbilityDesc;
	private StarDisplay starDisplay;
	private RuneDisplay runeDisplay;
	private UIIcon dinoInZooIcon;

	private TextMeshEx passiveAbilityLabel;
	private TextMeshEx abilityLabel;
	private TextMeshEx soldierLabel1;
	private TextMeshEx soldierLabel2;

	private DinoDynamicInfoObject dinoInfo;

	/// <summary>
	/// Set by a tap or press-end on the cancel button and reset at each open, so an earlier press
	/// does not close a new panel at once.
	/// </summary>
	CoroutineUtility.Trigger ok = new CoroutineUtility.Trigger();

	public override void initialize ()
	{
		dbManager = DatabaseManager.getRuntime();

		icon = transform.Find( "DinoInfoArea/DinoIcon" ).GetComponent<SpriteRenderer>();
		dinoName = transform.Find( "DinoInfoArea/Name" ).GetComponent<TextMeshEx>();
		idLabel = transform.Find( "DinoInfoArea/ID" ).GetComponent<UILabel>();
		lv = transform.Find( "DinoInfoArea/Level" ).GetComponent<UILabel>();
		dps = transform.Find( "DinoInfoArea/DPS" ).GetComponent<UILabel>();
		hp = transform.Find( "DinoInfoArea/HP" ).GetComponent<UILabel>();
		soulLv = transform.Find( "DinoInfoArea/SoulLevel" ).GetComponent<TextMeshEx>();

		dinoInZooIcon = transform.Find( "DinoInfoArea/DinoInZoo" ).GetComponent<UIIcon>();

		passiveAbilityLabel = transform.Find( "DinoInfoArea/PassiveAbilityLabel" ).GetComponent<TextMeshEx>();
		abilityLabel = transform.Find( "DinoInfoArea/AbilityLabel" ).GetComponent<TextMeshEx>();
		soldierLabel1 = transform.Find( "DinoInfoArea/SoldierLabel1" ).GetComponent<TextMeshEx>();
		soldierLabel2 = transform.Find( "DinoInfoArea/SoldierLabel2" ).GetComponent<TextMeshEx>();

		dinoAbilityDesc = transform.Find( "DinoInfoArea/DinoAbilityDesc" ).GetComponent<DinoAbilityDesc>();
        dinoAbilityDesc.initialize();
        starDisplay = transform.Find("DinoInfoArea/StarDisplay").GetComponent<StarDisplay>();

		runeDisplay = transform.Find( "DinoInfoArea/RuneDisplay" ).GetComponent<RuneDisplay>();
        runeDisplay.initialize();

		passiveAbilityLabel.setText( dbManager.localeString( "dialogs", "dinoInfo", "passiveAbilityLabel" ) );
		abilityLabel.setText( dbManager.localeString( "dialogs", "dinoInfo", "abilityLabel" ) );
		soldierLabel1.setText( dbManager.localeString( "dialogs", "dinoInfo", "soldierLabel" ) );
		soldierLabel2.setText( dbManager.localeString( "dialogs", "dinoInfo", "soldierLabel" ) );

		transform.Find( "ButtonCancel/Label" ).GetComponent<TextMeshEx>().setText( dbManager.localeString( "dialogs", "leave" ) );

		UIEventListener okEventListener = transform.Find("ButtonCancel").GetComponent<UIEventListener>();
		okEventListener.OnTapDelegateList += ok.turnOn;
		okEventListener.OnPressEndDelegateList += ok.turnOn;

		hide();
	}

	public IEnumerator open( DinoDynamicInfoObject dinoInfo )
	{
		// Reset before showing so the loop below waits for a fresh press.
		ok.reset();

		this.dinoInfo = dinoInfo;

		show();

		// Polls the trigger once per frame until the button has been pressed.
		while ( true )
		{
			if( ok.isOn() )
			{
				break;
			}
			yield return null;
		}

		hide();
	}

	public void updateInfo()
	{
		DinoStaticInfoObject staticData = dbManager.dinoSettings[dinoInfo.staticDataID];

		int maxHp = Dino.getMaxHP( dinoInfo, staticData, dbManager );
		int maxAtk = Dino.getAtk( dinoInfo, staticData, dbManager, dbManager.tribeInfo );

		icon.sprite = Resources.Load<Sprite>( "Dino/Icons/DinoInfo_No" + dinoInfo.staticDataID.ToString("000") );
		dinoName.setText( dbManager.localeString( "dinos", staticData.id, "name" ) );

		idLabel.text = "NO." + dinoInfo.staticDataID.ToString("000");
		lv.text = "LV:" + dinoInfo.level;
		// DPS is max attack over the static attack speed, formatted with at most one decimal, and
		// 0 when the speed is zero.
		dps.text = "DPS:" + ( staticData.atkSpeed != 0 ? maxAtk / staticData.atkSpeed : 0 ).ToString("0.#");
		hp.text = "HP:" + maxHp;
		// At soul level 20 or more "(MAX)" is appended, otherwise "/20", e.g. "5/20".
		soulLv.setText( dbManager.localeString( "dialogs", "soulLevel" ) + ":" + dinoInfo.soulLevel + ( dinoInfo.soulLevel >= 20 ? "(MAX)" : "/" + 20 ) );
		
		dinoAbilityDesc.setDino( dinoInfo );

		// Filled stars are the current star level; empty ones make up the rest to the maximum for
		// this id.
		starDisplay.show( staticData.starLevel, Dino.getMaxStarLevel( staticData.id, dbManager ) - staticData.starLevel );

		runeDisplay.show( dinoInfo.runeID );
		// The zoo icon is shown only when dinoZooID is positive.
		if ( dinoInfo.dinoZooID > 0 )
		{
			dinoInZooIcon.show();
		}
		else
		{
			dinoInZooIcon.hide();
		}
	}

	public override void show ()
	{
		updateInfo();
		
		base.show();
	}

	public override void hide ()
	{
		// Star, rune and zoo icon children are hidden explicitly along with the dialog.
		starDisplay.hide ();
		runeDisplay.hide ();
		dinoInZooIcon.hide();
		base.hide();
	}
}
