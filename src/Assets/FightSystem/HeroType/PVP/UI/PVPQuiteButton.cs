/*
 * Hooks both tap and press-end on this button to gameManager.quiteToSLG. When isPvP is anything
 * but 5, the button is deactivated in Start, though the handlers are still attached.
 */
using UnityEngine;

public class PVPQuiteButton : MonoBehaviour
{
	private PVPGameManager gameManager;
	
	// Use this for initialization
	void Start ()
	{
		gameManager = PVPGameManager.getRuntime ();
		
		DatabaseManager dbManager = DatabaseManager.getRuntime ();
		if(dbManager.pvpSetInfoObject.isPvP != 5)
			gameObject.SetActive (false);
		
		UIEventListener eventListener = gameObject.GetComponent <UIEventListener>();
		eventListener.OnTapDelegateList += gameManager.quiteToSLG;
		eventListener.OnPressEndDelegateList += gameManager.quiteToSLG;
	}
}
