/*
 * Lays out and animates the result screen: the dino card, the pass reward panel, an optional
 * first-pass panel and the star panel. setResultInfo must come before show, because it picks
 * first-pass mode, fills the panels and parks them at height aniStartY. show tweens them down to y
 * 0 with delays of 0, 0.1 and 0.2 seconds. iTween then calls onPassGiftAniCompleted and
 * onFirstPassAniCompleted by name on this object; these start the summon gem playback and then
 * either the star panel or animationCompleDelet.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ResultInfoPanel : MonoBehaviour {

	private DatabaseManager dbm;
	
	public ResultDinoInfo DinoInfo;
	public ResultGiftPanel PassGiftPanel;
	public ResultGiftPanel FirstPassGiftPanel;
	public ResultStarPanel StarPanel;
	
	private bool isFirstPass;
	public VoidDelegate animationCompleDelet;
	
	private Hashtable dinoInfoAniParam;
	private Hashtable passGiftAniParam;
	private Hashtable firstPassGiftAniParam;
	
	private bool isSummonGemGet = false;
	private bool isSummonGemGivePoint = false;
	private int summonPoint = 0;
	
	private bool gameResult = false;
	
	private float panelShift = 0.30f;
	private float aniStartY = 6.5f;
	private GameResultInfo gameResultInfo; 
	
	public void initialize()
	{
		dbm = GameObject.Find("Database").GetComponent<DatabaseManager>();
		DinoInfo.initialize();
		PassGiftPanel.initialize();
		FirstPassGiftPanel.initialize();
		
		StarPanel.initialize();
		
		DinoInfo.hide();
		PassGiftPanel.hide();
		FirstPassGiftPanel.hide();
		
		dinoInfoAniParam = iTween.Hash(
			"y", 0,
			"islocal", true, "easeType", "easeInOutElastic",
			"loopType", "none",
			"time", 1.0f, 
			"delay", 0
		);

		passGiftAniParam = iTween.Hash(
			"y", 0,
			"islocal", true, "easeType", "easeInOutElastic",
			"loopType", "none",
			"time", 1.0f, 
			"delay", 0.1,
			"oncomplete", "onPassGiftAniCompleted", 
			"oncompletetarget", gameObject
		);
		
		firstPassGiftAniParam =iTween.Hash(
			"y", 0,
			"islocal", true, "easeType", "easeInOutElastic",
			"loopType", "none",
			"time", 1.0f, 
			"delay", 0.2,
			"oncomplete", "onFirstPassAniCompleted", 
			"oncompletetarget", gameObject
		);
		
		StarPanel.animationCompleDelet = new VoidDelegate(starPanelAnimationComple);
	}
	
	/// <summary>
	/// Scene view outline: averages the child renderers' centres and draws a box big enough to hold
	/// all their bounds, so each child needs a Renderer.
	/// </summary>
	void OnDrawGizmos () {
		var colliderCenter = Vector3.zero;

		foreach (Transform child in gameObject.transform) {
			colliderCenter += child.gameObject.GetComponent<Renderer>().bounds.center;

		}
		colliderCenter /= gameObject.transform.childCount;
		var totalSize = new Bounds(colliderCenter, Vector3.zero);
	
		foreach (Transform child in gameObject.transform) {
			totalSize.Encapsulate(child.gameObject.GetComponent<Renderer>().bounds);
		}

		Gizmos.color = Color.yellow;
		Gizmos.DrawWireCube(colliderCenter, totalSize.size);
	}
	
	public void setResultInfo (GameResultInfo resultInfo, System.Collections.Generic.List<ItemInfoObject> passGiftList, int addSummonGem, System.Collections.Generic.List<ItemInfoObject> firstTimeGiftList)
	{
		gameResultInfo = resultInfo;
		DinoInfo.setResultInfo(resultInfo);
		DinoInfo.summonUICallBack = dinoInfoSummonUICallBack;
		isSummonGemGivePoint = resultInfo.getExtraSummonPoint;
		summonPoint = resultInfo.summonPoint;
		gameResult = resultInfo.gameResult;
		// Earned summon gems take priority over first-time gifts, and the first-pass panel then
		// shows the gem instead of items.
		if(addSummonGem > 0)
		{
			isFirstPass = true;
			isSummonGemGet = true;
			FirstPassGiftPanel.setTitle(dbm.localeString("dialogs", "getSummonGem"));
			FirstPassGiftPanel.setSummonGenType(1);
		}
		else if(firstTimeGiftList == null || firstTimeGiftList.Count == 0)
		{
			isFirstPass = false;
		}
		else
		{
			isFirstPass = true;
			FirstPassGiftPanel.setItemInfo(firstTimeGiftList);
			FirstPassGiftPanel.setTitle(dbm.localeString("dialogs", "firstTimePassReward"));
			FirstPassGiftPanel.setSummonGenType(0);
		}
		
		setPosition();
		
		PassGiftPanel.setItemInfo(passGiftList);
		PassGiftPanel.setTitle(dbm.localeString("dialogs", "reward"));
		
		StarPanel.setShowStarNumber(resultInfo.pveStarNumber, resultInfo.pveStartType,  isFirstPass);
	}
	
	public void setPosition()
	{
		if(isFirstPass)
		{
			// With three columns, the outer panels sit one dino card width plus panelShift from
			// the centre; with two columns, each sits half a width plus half the shift away. For a
			// width of 4 this gives centres at -4.3, 0 and 4.3, or at -2.15 and 2.15.
			float disPlayerDinoDistence = panelShift + DinoInfo.GetComponent<Renderer>().bounds.size.x;
			DinoInfo.transform.localPosition = new Vector3(-disPlayerDinoDistence, aniStartY, 0);
			PassGiftPanel.transform.localPosition = new Vector3(0, aniStartY, 0);
			FirstPassGiftPanel.transform.localPosition = new Vector3(disPlayerDinoDistence, aniStartY, 0);
						
		}
		else
		{
			FirstPassGiftPanel.hide();
			float disPlayerDinoDistence = panelShift/2.0f + DinoInfo.GetComponent<Renderer>().bounds.extents.x;
			DinoInfo.transform.localPosition = new Vector3(-disPlayerDinoDistence, aniStartY, 0);
			PassGiftPanel.transform.localPosition = new Vector3(disPlayerDinoDistence, aniStartY, 0);;
		}
	}
	
	public void show()
	{
		DinoInfo.show();
		PassGiftPanel.show();
		

		iTween.MoveTo(DinoInfo.gameObject, dinoInfoAniParam);
		iTween.MoveTo(PassGiftPanel.gameObject, passGiftAniParam);
		
		if(isFirstPass)
		{
			FirstPassGiftPanel.show();
			iTween.MoveTo(FirstPassGiftPanel.gameObject, firstPassGiftAniParam);

		}
		else
		{
			FirstPassGiftPanel.hide();
		}

	}
	
	public void hide()
	{
		DinoInfo.hide();
		PassGiftPanel.hide();
		FirstPassGiftPanel.hide();
		StarPanel.hide();
	}
	
	public void onPassGiftAniCompleted()
	{

		// Whichever panel holds the summon gem starts the gem playback when its tween ends: the
		// pass panel here, or the first-pass panel in onFirstPassAniCompleted.
		if(!isSummonGemGet && isSummonGemGivePoint)
		{
			DinoInfo.summonGemUIPlay();
		}
		
		// A pveStarNumber of -1 skips the star panel and reports completion at once; otherwise
		// starPanelAnimationComple reports it when the stars finish.
		if(gameResultInfo.pveStarNumber != -1)
		{
			StarPanel.show();
		}
		else if(animationCompleDelet != null)
		{
			animationCompleDelet(gameObject);
		}
	}
	
	public void starPanelAnimationComple(GameObject obj)
	{
		if(animationCompleDelet != null)
		{
			animationCompleDelet(gameObject);
		}
	}
	
	public void onFirstPassAniCompleted()
	{
		if(isSummonGemGet && isSummonGemGivePoint)
		{
			DinoInfo.summonGemUIPlay();
		}

	}
	
	public void dinoInfoSummonUICallBack(GameObject go, int id )
	{
		// Each played gem adds 10 points on a win or 1 on a loss to the second pass reward slot,
		// rebuilding the amount BattleResultDialog lowered beforehand.
		if(gameResult)
		{
			summonPoint += 10;
		}
		else
		{
			summonPoint++;
		}
		PassGiftPanel.setFirstGiftDisplayAmount(summonPoint);
	}
}
