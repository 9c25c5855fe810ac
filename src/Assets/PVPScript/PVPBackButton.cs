/*
 * On tap, closes the parent's BattleResultDialog, then asks the game manager to return to SLG,
 * passing on the tapped object.
 */
using UnityEngine;

public class PVPBackButton : MonoBehaviour
{
	private PVPGameManager gameManager;
	
	void Start()
	{
		gameManager = PVPGameManager.getRuntime();
		UIEventListener event_listener = gameObject.GetComponent<UIEventListener>();
		event_listener.OnTapDelegateList += backButtonPress;
	}

	public void backButtonPress (GameObject gameObj)
	{
		transform.parent.GetComponent<BattleResultDialog> ().closeResult ();

		gameManager.backToSLG (gameObj);
	}
}
