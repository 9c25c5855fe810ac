/*
 * Runs the end-of-battle result dialog. When gameStepUse receives the GameOverShow step,
 * showBattleResultDialog adjusts the summon gem reward, hands the results to ResultInfoPanel and
 * opens it. When that panel's animation ends, resultniCompleted shows OK and, when allowed, retry.
 * A share button, shown after certain wins, posts to Facebook through EvreVioHandler, whose
 * callback is subscribed in openResult and removed in closeResult; a confirmed share grants 500
 * coins after a server call.
 */
using UnityEngine;
using System.Collections;

public class BattleResultDialog : MonoBehaviour 
{
	private DatabaseManager dbManager;
	
	public ResultTitlePanel resultTitlePanel;
	public ResultInfoPanel resultInfoPanel;
	public UIButton okButton;
	public UIButton retryButton;
	public UIButton shareButton;
	public MeshRenderer overShotRander;
	public Transform gameOverShotBG;
	
	private GameResultInfo resultInfo;
	private PVPGameManager pvpManager;
	private bool buttomShow = false;
	
	public delegate void AniCompletedDelegate();
	public event AniCompletedDelegate AniCompletedEvent;
	
	void Start () {
		initialize();
	}
	
	public void initialize()
	{
		// A set dbManager marks the dialog as initialized, so a later call from Start does
		// nothing.
		if(dbManager != null)
		{
			return;
		}
		dbManager = DatabaseManager.getRuntime();
		pvpManager = PVPGameManager.getRuntime();
		resultTitlePanel.initialize();
		resultInfoPanel.initialize();
		
		UIEventListener listener = shareButton.GetComponent<UIEventListener>();
		// Sharing is triggered both by a tap and by the end of a press on the share button.
		listener.OnTapDelegateList += shareToFB;
		listener.OnPressEndDelegateList += shareToFB;
		
		overShotRander.gameObject.SetActive(false);
		
		okButton.transform.Find("Label").gameObject.GetComponent<TextMesh>().text 
			= dbManager.localeString("dialogs", "confirm");
		
		retryButton.transform.Find("Label").gameObject.GetComponent<TextMesh>().text 
			= dbManager.localeString("dialogs", "retry");
		
		closeResult();
	}
	
	public void setResultInfo (GameResultInfo resultInfo, System.Collections.Generic.List<ItemInfoObject> passGiftList,  int addEnemySummonGem, System.Collections.Generic.List<ItemInfoObject> firstTimeGiftList)
	{
		this.resultInfo = resultInfo;
		resultInfoPanel.setResultInfo(resultInfo, passGiftList, addEnemySummonGem, firstTimeGiftList);
	}
	
	public void openResult (bool isPVE = false)
	{
		// isPVE only decides whether resultniCompleted shows the retry button, and nothing opens
		// until setResultInfo has stored a result.
		buttomShow = isPVE;
		if(resultInfo != null)
		{
			resultTitlePanel.show(resultInfo.gameResult);
			resultInfoPanel.show();
			resultInfoPanel.animationCompleDelet = resultniCompleted;
			EvreVioHandler.Instance.ShareFBEvent += shareToFBCallBack;
		}
	}
	
	public void closeResult(){
		resultTitlePanel.hide();
		resultInfoPanel.hide();
		okButton.hide();
		retryButton.hide();
		shareButton.hide();
		EvreVioHandler.Instance.ShareFBEvent -= shareToFBCallBack;
	}
	
	public void resultniCompleted(GameObject obj){
		okButton.show();
		if (buttomShow)
		{
			retryButton.show();
			// With both buttons, OK moves left and retry moves right; when OK is alone, it is
			// centred.
			okButton.transform.localPosition = new Vector3(-1.103f, okButton.transform.localPosition.y, okButton.transform.localPosition.z);
			retryButton.transform.localPosition = new Vector3(1.054f, okButton.transform.localPosition.y, okButton.transform.localPosition.z);
		}
		else
		{
			okButton.transform.localPosition = new Vector3(-0.024f, okButton.transform.localPosition.y, okButton.transform.localPosition.z);
		}

	}
	
	public void onAniCompleted()
	{
		if(AniCompletedEvent != null)
		{
			AniCompletedEvent();
		}
	}

	public void gameStepUse(PVPGameManager.PVPGameStep targetGameStep)
	{
		// An isPvP value of 5 closes the dialog whatever the step.
		if(dbManager.pvpSetInfoObject.isPvP == 5)
		{
			closeResult();
			return;
		}
		
		if( targetGameStep == PVPGameManager.PVPGameStep.GameOverShow)
		{
			showBattleResultDialog();
		}
	}
	
	public void showBattleResultDialog()
	{
		resultInfoPanel.DinoInfo.setDinoIconSprite(pvpManager.dino.GetComponent<Dino>().staticDataID);
		
		GameResultInfo resultInfoObject = pvpManager.gameResultInfo;
		// When extra summon points apply, the summon gem gift amount is lowered by the gems earned
		// times 10 for a win or times 1 for a loss, and the result is stored as summonPoint.
		// ResultInfoPanel adds the same step back for each gem animation: with amount 35, 2 gems
		// and a win, the display starts at 15 and climbs to 25, then 35.
		if(resultInfoObject.getExtraSummonPoint)
		{
			for(int i = 0; i < resultInfoObject.passGifts.Count; ++i)
			{
				ItemInfoObject unit = resultInfoObject.passGifts[i];
				if(unit.type == (int)DatabaseManager.ItemType.summonGem)
				{
					int gameResultInt = resultInfoObject.gameResult ? 10 : 1;
					unit.amount -= (resultInfoObject.summonGem*gameResultInt);
					resultInfoObject.summonPoint = unit.amount;
				}
			}
		}
		
		setResultInfo(resultInfoObject, resultInfoObject.passGifts, resultInfoObject.addEnemySummonGem, resultInfoObject.firstTimeGifts);
		if(dbManager.pvpSetInfoObject.isFbFriend)
		{
			if(dbManager.pvpSetInfoObject.isPvP == 1 || dbManager.pvpSetInfoObject.isPvP == 2)
			{
				if(resultInfo.gameResult)
				{
					shareButton.show();
					shareButton.gameObject.AddComponent<BouncyEffect>().begin(0.3f, 0.6f, 0.5f, 0.4f, 0.4f);
					overShotRander.gameObject.SetActive(false);
				}
			}
		}

		
		// For PVE, a stage at or beyond the recorded progress hides retry only when the combat
		// result is 1; earlier stages always offer retry.
		if(dbManager.pvpSetInfoObject.isPvP == 0) // PVE
		{
			if(new Stage(dbManager.pvpSetInfoObject.memberName) >= new Stage(dbManager.tribeInfo.pveProgress))
			{
				if(dbManager.combatResult.result == 1)
				{
					openResult();
				}
				else
				{
					openResult(true);
				}
			}
			else
			{	
				openResult(true);
			}
		}
		else
		{
			openResult();
		}
		
			// AniCompletedEvent fires right after opening, not when the panel animation ends.
			onAniCompleted();
	}
	
	public void shareToFB(GameObject go)
	{
		AnalyticsManager.facebookEvent ("Share");
		
		// Random.Range with int bounds picks 1 to 6. That number picks the two-digit image index
		// and the title text; titles 1-3 are filled with the coin reward and titles 4-6 with the
		// summon gem reward.
		int releaseShareCondition = Random.Range(1, 7);
		string redirectUrl = "https://www.share-redirect.example/redirectURL/1";
		string imgUrl = string.Format(GlobalSettings.fbShareImgURL, releaseShareCondition.ToString("00"));
		string content = dbManager.localeString("dialogs", "share", "content");
		string text = dbManager.localeString("dialogs", "share", "title", releaseShareCondition);
		int getCoin = 0;
		int getSummon = 0;
		
		GameResultInfo resultInfoObject = pvpManager.gameResultInfo;
		// If several gifts share a type, the last one's amount is used.
		foreach(ItemInfoObject info in resultInfoObject.passGifts)
		{
			if(info.type == (int)DatabaseManager.ItemType.summonGem)
			{
				getSummon = info.amount;
			}
			else if(info.type == (int)DatabaseManager.ItemType.coin)
			{
				getCoin = info.amount;
			}
		}
		
		if(releaseShareCondition < 4)
		{
			text = string.Format(text, getCoin);
		}
		else
		{
			text = string.Format(text, getSummon);
		}
		
		string[] fbIds = new string[]{dbManager.pvpSetInfoObject.fbId};
		EvreVioHandler.Instance.shareFB(redirectUrl, imgUrl, text, string.Empty, content, fbIds);
		
	}
	
	public void shareToFBCallBack(string status, string message)
	{
		Debug.Log("Come Back : "+status);
		
		// Any status containing "0" counts as a completed share.
		if(status.Contains("0"))//shared
		{
			StartCoroutine(setShareFBInfo());
		}
		
	}
	
	private IEnumerator setShareFBInfo()
	{
		bool isSuccess = false;
		SystemDialog.showConnectingSplash(0.1f);
		yield return StartCoroutine(DBshareFBExt.shareFB(dbManager, (bool x) => isSuccess = x));
		SystemDialog.hideConnectingSplash();
		
		if(isSuccess)
		{
			shareButton.hide();
			// The 500 coin reward is added to combatResult.attAddCoin and announced in a confirm
			// dialog, and the share button is hidden.
			dbManager.combatResult.attAddCoin += 500;
			StartCoroutine(SystemDialog.confirmDialog(
				string.Format(
					dbManager.localeString("dialogs", "getSharedReward"),
					500
				)
				, string.Empty));
		}
	}
}
