/*
 * Fills the player's dino card on the result screen (icon, name, player and dino level, country
 * mark, HP and up to three summon gems) and plays the gems one after another. setDinoIconSprite
 * must come before setResultInfo, which reads its sprite id for the name. summonGemUIPlay starts
 * gem 1, and each finished gem calls uiCallBack, which reports its number through summonUICallBack
 * and starts the next gem while summonGemNum allows.
 */
using UnityEngine;
using System.Collections.Generic;

public class ResultDinoInfo : MonoBehaviour {

	private DatabaseManager dbManager;
	
	public UILabel dinoName;
	public UILabel playerLevel;
	public UILabel dinoLevel;
	
	public UIIcon countryIcon;
	public UIIcon dinoIcon;

	private int dinoSpriteID;
	private int summonGemNum;
	
	public HealthBar hpBar;
	
	public AnimationC_SummonGem summonGem01;
	public AnimationC_SummonGem summonGem02;
	public AnimationC_SummonGem summonGem03;
	private List<GameObject> summonGems = new List<GameObject>();
	
	public IntDelegate summonUICallBack;
	
	public void initialize()
	{
		dbManager = DatabaseManager.getRuntime();
		hpBar.initialize(1);
		hpBar.autoHide = false;
		
		summonGems.Add(summonGem01.gameObject);
		summonGems.Add(summonGem02.gameObject);
		summonGems.Add(summonGem03.gameObject);

		summonGem01.uiNextDelegate = uiCallBack;
		summonGem02.uiNextDelegate = uiCallBack;
		summonGem03.uiNextDelegate = uiCallBack;
		
		// All gems start hidden until a result arrives.
		summonGemShow(0);
	}
	
	public void setDinoIconSprite (int id)
	{
		dinoSpriteID = id;
		Sprite dinoSprite = Resources.Load<Sprite>("Dino/Icons/DinoPick_No" + dinoSpriteID.ToString("000"));
		(dinoIcon.GetComponent<Renderer>() as SpriteRenderer).sprite = dinoSprite;
	}
	
	public void setResultInfo (GameResultInfo resultInfo)
	{
		dinoName.text = dbManager.localeString("dinos", dinoSpriteID, "name");
		dinoName.GetComponent<TextMeshEx>().setText(dbManager.localeString("dinos", dinoSpriteID, "name"));
		playerLevel.text = resultInfo.playerLevel.ToString();
		dinoLevel.text = "LV:" +  resultInfo.dinoLevel;
		
		summonGemShow(resultInfo.summonGem);
		summonGemNum = resultInfo.summonGem;
		
		int countryInt = dbManager.tribeInfo.country;
		Sprite countrySprite = Resources.Load<Sprite>("Totem/Textures/CountryMark_" + countryInt);
		(countryIcon.GetComponent<Renderer>() as SpriteRenderer).sprite = countrySprite;
		
		hpBar.setHP(System.Convert.ToSingle(resultInfo.dinoHP));
	}
	
	public void show ()
	{
		gameObject.SetActive(true);
		hpBar.show();
	}
	
	public void hide ()
	{
		gameObject.SetActive(false);
	}
	
	private void summonGemShow(int number){

		// Shows the first number of the three gems: 2 shows gems 1 and 2, 0 or less shows none,
		// and anything above 3 shows all three.
		for(int i=0; i<3; i++){
			
			if(i <= number - 1){
				
				summonGems[i].SetActive(true);
			}
			else {
				summonGems[i].SetActive(false);
			}		
		}

	}
	
	public void uiCallBack (GameObject go)
	{
		// Without a listener, finished gems neither report nor start the next one.
		if(summonUICallBack != null)
		{
			if (go == summonGem01.gameObject)
			{
				summonUICallBack(gameObject, 1);
				if(summonGemNum >= 2)
				{
					summonGem02.setSummonGemType(3);
				}
			}
			else if (go == summonGem02.gameObject)
			{
				summonUICallBack(gameObject, 2);
				if(summonGemNum >= 3)
				{
					summonGem03.setSummonGemType(3);
				}
			}
			else if (go == summonGem03.gameObject)
			{
				summonUICallBack(gameObject, 3);
			}
		
		}
		
	}
	
	public void summonGemUIPlay ()
	{
		// Nothing plays when no gems were earned.
		if(summonGemNum >= 1)
		{
			summonGem01.setSummonGemType(3);
		}
	}
}
