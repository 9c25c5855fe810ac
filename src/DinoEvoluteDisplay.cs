/*
 * Shows one evolution step as a card with two halves: the B fields are filled into the "Before"
 * children and the A fields into the "After" children, above a row of five relic requirements and
 * a confirm button. initialize looks up every child component by path once and wires the confirm
 * button to the shared confirmEvolute trigger, so it must run before setInfo, setCutoff or hide.
 * setInfo fills both halves from the same dynamic data, so level and soul level are shared and
 * only the stats derived from static data differ. It then compares backpack counts with the
 * requirement row and enables confirm only when every requirement is met and the card is the first
 * page.
 */
using UnityEngine;

public class DinoEvoluteDisplay : UIIcon
{
	private DatabaseManager dbManager;

	private TextMeshEx dinoNameA;
	private TextMeshEx dinoNameB;

	private UILabel lvA;
	private UILabel lvB;
	private UILabel hpA;
	private UILabel hpB;
	private UILabel dpsA;
	private UILabel dpsB;
	private TextMeshEx soulLevelA;
	private TextMeshEx soulLevelB;
	private TextMeshEx powerA;
	private TextMeshEx powerB;

	private SpriteRenderer dinoIconA;
	private SpriteRenderer dinoIconB;


	private StarDisplay starsA;
	private StarDisplay starsB;
	private DinoAbilityDesc dinoAbilityA;
	private DinoAbilityDesc dinoAbilityB;

	private Sprite indicatorYes;
	private Sprite indicatorNo;

	/// <summary>
	/// The three arrays are indexed together: slot i holds the Require, Own and Indicator children
	/// numbered i+1 under DinoEvoReq_BG.
	/// </summary>
	private UILabel[] requirementLabels = new UILabel[5];
	private UILabel[] ownedLabels = new UILabel[5];
	private SpriteRenderer[] indicators = new SpriteRenderer[5];

	private UIButton confirmBtn;


	public void initialize (DinoDialogs dinoDialogs)
	{
		dbManager = DatabaseManager.getRuntime();
                
        
		dinoNameA = transform.Find("EvoInfo(After)/Name").GetComponent<TextMeshEx>();
		dinoNameB = transform.Find("EvoInfo(Before)/Name").GetComponent<TextMeshEx>();

		lvA = transform.Find("EvoInfo(After)/Level").GetComponent<UILabel>();
		lvB = transform.Find("EvoInfo(Before)/Level").GetComponent<UILabel>();

		hpA = transform.Find("EvoInfo(After)/HP").GetComponent<UILabel>();
		hpB = transform.Find("EvoInfo(Before)/HP").GetComponent<UILabel>();

		dpsA = transform.Find("EvoInfo(After)/DPS").GetComponent<UILabel>();
		dpsB = transform.Find("EvoInfo(Before)/DPS").GetComponent<UILabel>();

		soulLevelA = transform.Find("EvoInfo(After)/SoulLevel").GetComponent<TextMeshEx>();
		soulLevelB = transform.Find("EvoInfo(Before)/SoulLevel").GetComponent<TextMeshEx>();

		powerA = transform.Find("EvoInfo(After)/Power").GetComponent<TextMeshEx>();
		powerB = transform.Find("EvoInfo(Before)/Power").GetComponent<TextMeshEx>();

		dinoIconA = transform.Find("EvoInfo(After)/DinoInfoIcon").GetComponent<SpriteRenderer>();
		dinoIconB = transform.Find("EvoInfo(Before)/DinoInfoIcon").GetComponent<SpriteRenderer>();

		dinoAbilityA = transform.Find("EvoInfo(After)/DinoSkillBoard").GetComponent<DinoAbilityDesc>();
        dinoAbilityA.initialize();
		dinoAbilityB = transform.Find("EvoInfo(Before)/DinoSkillBoard").GetComponent<DinoAbilityDesc>();
        dinoAbilityB.initialize();

		starsA = transform.Find("EvoInfo(After)/StarDisplay").GetComponent<StarDisplay>();
		starsB = transform.Find("EvoInfo(Before)/StarDisplay").GetComponent<StarDisplay>();

		for (int i = 0; i < 5; i++)
		{
			requirementLabels[i] = transform.Find("DinoEvoReq_BG/Require" + (i+1)).GetComponent<UILabel>();
			ownedLabels[i] = transform.Find("DinoEvoReq_BG/Own" + (i+1)).GetComponent<UILabel>();
			indicators[i] = transform.Find("DinoEvoReq_BG/Indicator" + (i+1)).GetComponent<SpriteRenderer>();
		}
        // Both indicator sprites are taken from what the first two indicators show when the prefab
        // loads, so Indicator1 must carry the met sprite and Indicator2 the unmet one; they have
        // to be read here because setInfo overwrites these slots later.
        indicatorYes = indicators[0].sprite;
        indicatorNo = indicators[1].sprite;
		
		confirmBtn = transform.Find("Confirm").GetComponent<UIButton>();

        // 設定按鈕UI上顯示文字
        Transform confirmText = confirmBtn.transform.Find("Label");
        confirmText.GetComponent<TextMeshEx>().setText(dbManager.localeString("dialogs", "evolute"));
        
		UIEventListener evoluteListener = confirmBtn.GetComponent<UIEventListener>();
		// Tap and press-end only turn on the dialog's confirmEvolute trigger; whatever watches
		// that trigger performs the evolution.
		evoluteListener.OnTapDelegateList += dinoDialogs.confirmEvolute.turnOn;
		evoluteListener.OnPressEndDelegateList += dinoDialogs.confirmEvolute.turnOn;
	}

	/// <summary>
	/// firstpage only decides whether the confirm button is enabled; every other field is filled
	/// either way.
	/// </summary>
	public void setInfo( DinoDynamicInfoObject dynamicData, DinoStaticInfoObject beforeEvoluteDinoStaticData, DinoStaticInfoObject afterEvoluteDinoStaticData, bool firstpage)
	{
		dinoIconB.sprite = Resources.Load<Sprite>( "Dino/Icons/DinoInfo_No" + beforeEvoluteDinoStaticData.id.ToString("000") );
		dinoNameB.setText( dbManager.localeString( "dinos", beforeEvoluteDinoStaticData.id, "name" ) );

		// The MAX suffix compares the shared current level with each stage's own maxLevel, so the
		// same level can read (MAX) on the before side and not on the after side.
		lvB.text = "LV:" + dynamicData.level + ( dynamicData.level >= beforeEvoluteDinoStaticData.maxLevel ? "(MAX)" : string.Empty );
		hpB.text = "HP:" + Dino.getMaxHP(dynamicData, beforeEvoluteDinoStaticData, dbManager);
		dpsB.text = "DPS:" + Dino.getAtk(dynamicData, beforeEvoluteDinoStaticData, dbManager, dbManager.tribeInfo).ToString("0.#");
		// A soul level of 20 or more gets "MAX" appended straight after the number, with no
		// brackets.
		soulLevelB.setText( dbManager.localeString( "dialogs", "soulLevel" ) + ":" + dynamicData.soulLevel + (dynamicData.soulLevel >= 20 ? "MAX" : string.Empty) );
		powerB.setText (dbManager.localeString("dialogs", "powerAttack") + Dino.getPower( dynamicData, beforeEvoluteDinoStaticData, dbManager, dbManager.tribeInfo ));

		dinoAbilityB.setDino(beforeEvoluteDinoStaticData);

		// show takes the filled star count and the remaining empty count, e.g. starLevel 3 with a
		// maximum of 5 gives 3 filled and 2 empty.
		starsB.show( beforeEvoluteDinoStaticData.starLevel, Dino.getMaxStarLevel( beforeEvoluteDinoStaticData.id, dbManager ) - beforeEvoluteDinoStaticData.starLevel );

		dinoIconA.sprite = Resources.Load<Sprite>( "Dino/Icons/DinoInfo_No" + afterEvoluteDinoStaticData.id.ToString("000") );
		dinoNameA.setText( dbManager.localeString( "dinos", afterEvoluteDinoStaticData.id, "name" ) );

		lvA.text = "LV:" + dynamicData.level + ( dynamicData.level >= afterEvoluteDinoStaticData.maxLevel ? "(MAX)" : string.Empty );
		hpA.text = "HP:" + Dino.getMaxHP(dynamicData, afterEvoluteDinoStaticData, dbManager);
		dpsA.text = "DPS:" + Dino.getAtk(dynamicData, afterEvoluteDinoStaticData, dbManager, dbManager.tribeInfo).ToString("0.#");
		soulLevelA.setText( dbManager.localeString( "dialogs", "soulLevel" ) + ":" + dynamicData.soulLevel + (dynamicData.soulLevel >= 20 ? "MAX" : string.Empty) );
		powerA.setText (dbManager.localeString("dialogs", "powerAttack") + Dino.getPower( dynamicData, afterEvoluteDinoStaticData, dbManager, dbManager.tribeInfo ));

		dinoAbilityA.setDino(afterEvoluteDinoStaticData);

		starsA.show( afterEvoluteDinoStaticData.starLevel, Dino.getMaxStarLevel( afterEvoluteDinoStaticData.id, dbManager ) - afterEvoluteDinoStaticData.starLevel );

		// The requirement row is looked up by the target stage's star level, not the current
		// stage's.
		DinoEvoluteRequirement evoluteRequirement = dbManager.dinoEvoluteRequirements[ afterEvoluteDinoStaticData.starLevel ];
		bool enough = true;

		// Slot i reads backpack item type 11+i, so the five slots cover types 11 to 15; an item
		// missing from the backpack counts as zero owned.
		for( int i = 0; i < 5; ++i )
		{
			//get the player's item
            ItemInfoObject backItem = dbManager.tribeInfo.backpack.Find(x => x.type == 11+i);
            int ownedCount = backItem != null ? backItem.amount : 0;
			int requiredAmount = evoluteRequirement.relics[i];

			//the value of requirement is 0
			if( requiredAmount == 0 )
			{
				// A zero requirement greys both numbers and clears the indicator, and it never
				// clears the enough flag.
				requirementLabels[i].text = "<color=#808080ff>" + requiredAmount + "</color>";
				ownedLabels[i].text = "<color=#808080ff>" + ownedCount + "</color>";
                indicators[i].sprite = null;
			}
			else if( ownedCount < requiredAmount )
			{
				// When the player is short, the required count stays in normal colour, the owned
				// count is greyed, and a single failing slot is enough to block confirm.
				requirementLabels[i].text = requiredAmount.ToString();
				ownedLabels[i].text = "<color=#808080ff>" + ownedCount + "</color>";

				indicators[i].sprite = indicatorNo;

				enough = false;
			}
			else
			{
				// Owned count equal to or above the requirement shows both numbers normally with
				// the met indicator.
				requirementLabels[i].text = requiredAmount.ToString();
				ownedLabels[i].text = ownedCount.ToString();

				indicators[i].sprite = indicatorYes;
			}
                            
		}
            
		// Only the first card, the next evolution from the current form, can be confirmed; later
		// cards are preview only even when relics suffice.
		if( enough && firstpage)
		{
			// The label colour, white here and half grey below, is the visible sign of the state;
			// both branches set it because cards are reused across calls.
			confirmBtn.enabled = true;
            Transform confirmText = confirmBtn.transform.Find("Label");
            confirmText.GetComponent<UILabel>().color = new Color(1f, 1f, 1f, 1f);
		}
		else
		{
			confirmBtn.enabled = false;
            Transform confirmText = confirmBtn.transform.Find("Label");
            confirmText.GetComponent<UILabel>().color = new Color(0.5f, 0.5f, 0.5f, 1f);
		}

	}

	public override void setCutoff (bool _cutoff, Vector4 _cutoffArea)
	{
		// The star displays get the cutoff forwarded explicitly before the base class applies it
		// to the rest.
		starsA.setCutoff( _cutoff, _cutoffArea );
		starsB.setCutoff( _cutoff, _cutoffArea );
		
		base.setCutoff( _cutoff, _cutoffArea );
	}

	public override void hide ()
	{
		// Star displays are hidden explicitly before the base hide.
		starsA.hide();
		starsB.hide();

		base.hide();
	}
}
