/*
 * A replay button whose tap and press-end both call gameManager.replayPVP. Unless isPvP is 5,
 * Start hides the UIButton and deactivates the object before the handlers are attached.
 */
using UnityEngine;

public class PVPReplayPVPButton : MonoBehaviour
{
	private UIButton button;
	private PVPGameManager gameManager;
	
	// Use this for initialization
	void Start ()
	{
		gameManager = PVPGameManager.getRuntime ();
		
		DatabaseManager dbManager = DatabaseManager.getRuntime ();
		button = GetComponent <UIButton>();
		if(dbManager.pvpSetInfoObject.isPvP != 5)
		{
			button.hide ();
			gameObject.SetActive (false);
		}
		
		UIEventListener eventListener = gameObject.GetComponent <UIEventListener>();
		eventListener.OnTapDelegateList += gameManager.replayPVP;
		eventListener.OnPressEndDelegateList += gameManager.replayPVP;
	}
}
