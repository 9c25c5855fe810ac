/*
 * Modal help dialog: open shows the illustrations for one type and, as a coroutine, yields each
 * frame until the close button fires the ok trigger, then hides again.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GameIllustrationDialog : UIDialog {
	private DatabaseManager dbManager;
	
    private TextMeshEx title;

	private string illustrationType;
    private GameIllustrationScrollAdder gameIllustrationScrollAdder;

	private CoroutineUtility.Trigger ok = new CoroutineUtility.Trigger();
	
	public override void initialize () {
		dbManager = DatabaseManager.getRuntime ();

		title = transform.Find ("Title").GetComponent<TextMeshEx> ();
        gameIllustrationScrollAdder = transform.Find("ScrollField").GetComponent<GameIllustrationScrollAdder>();

        gameIllustrationScrollAdder.initializingAdder();
        UIEventListener listener = transform.Find("InfoCloseBtn").GetComponent<UIEventListener>();
        listener.OnTapDelegateList += ok.turnOn;
        listener.OnPressEndDelegateList += ok.turnOn;
        hide();
	}

    public IEnumerator open(string illustrationType) {
		// Resetting first drops a close press left over from an earlier opening; the type is
		// stored before show because show calls updateInfo, which reads it.
		ok.reset();
		this.illustrationType = illustrationType;
		show ();
		while(!ok.isOn()) {
		    yield return null;
		}
        hide();
    }

	public void updateInfo() {
        title.setText(dbManager.localeString("dialogs", "illustration", illustrationType, "title"));
        gameIllustrationScrollAdder.getIllustration(illustrationType);
	}
	
	public override void show() {
		updateInfo();
		base.show();
	}
}
