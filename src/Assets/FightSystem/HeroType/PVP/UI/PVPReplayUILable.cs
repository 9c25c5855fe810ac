/*
 * A label whose text is the localized "leave" string when lableType is 0, or "replay" otherwise.
 * It starts hidden. On the GameOverShow step, and only when isPvP is 5, it appears, rises 0.35 and
 * grows by 0.02 with an elastic ease.
 */
using UnityEngine;
using System.Collections;

public class PVPReplayUILable : MonoBehaviour
{
	private Vector3 startPosition;
	private UILabel lable;
	private TextMeshEx lableTextMesh;
	public int lableType;
	
	private DatabaseManager dbManager;
	void Start () 
	{
		dbManager = DatabaseManager.getRuntime ();
		string showString = lableType == 0 ? dbManager.localeString ("dialogs" , "leave") : dbManager.localeString ("dialogs" , "replay");
		lableTextMesh = GetComponent <TextMeshEx>();
		lable = GetComponent <UILabel>();
		lableTextMesh.setText (showString);
		// The starting local position is stored so the rise targets a fixed height and does not
		// stack if the step arrives again.
		startPosition = transform.localPosition;
		lable.hide();
	}
	
	public void gameStepUse (PVPGameManager.PVPGameStep targetGameStep)
	{
		// Depends on Start having already set dbManager.
		if(!(dbManager.pvpSetInfoObject.isPvP == 5))
			return;
		if(targetGameStep == PVPGameManager.PVPGameStep.GameOverShow)
		{
			lable.show();
			// The replay label, any lableType other than 0, animates 0.2 seconds longer than the
			// leave label.
			float delay = lableType == 0 ? 0 : .2f;
			Hashtable offset = iTween.Hash("y",startPosition.y + .35f,"easeType","easeOutElastic","loopType","none","time",.5f + delay,"islocal",true);
			Hashtable offsetScale = iTween.Hash("x",transform.localScale.x + .02f,"y",transform.localScale.y + .02f,"easeType","easeOutElastic","loopType","none","time",.6f + delay);
			
			iTween.MoveTo(transform.gameObject,offset);
			iTween.ScaleTo (transform.gameObject,offsetScale);
		}
	}
}
