/*
 * Shows a dinosaur's name and description in a scrolling field and lets a caller wait on it: the
 * open coroutine fills the text, shows the dialog and yields each frame until the confirm button
 * sets result and hides the dialog.
 */
using UnityEngine;
using System.Collections;

public class EncyclopediaDialog : UIDialog
{
	private			DatabaseManager		dbManager;
	
	private			TextMeshEx			title;
	private			UIContent			content;
	private			TextMeshEx			desc;
	private			int					result;
	private			int					dinoStaticID;
	
	public	override	void	initialize () {
		
		dbManager = DatabaseManager.getRuntime();
		
		title = transform.Find("Title").GetComponent<TextMeshEx>();
		content = transform.Find("ScrollField/Content").GetComponent<UIContent>();
		desc = transform.Find("ScrollField/Content/Text").GetComponent<TextMeshEx>();
		
		UIEventListener listener;
		
		listener = transform.Find("Confirm").GetComponent<UIEventListener>();
		listener.OnTapDelegateList += confirmBtnPressed;
		listener.OnPressEndDelegateList += confirmBtnPressed;
		
		hide();
	}
	
	public	IEnumerator	open (int dinoStaticID) {
		
		this.dinoStaticID = dinoStaticID;
		// Resetting result to -1 makes the wait loop below hold until confirmBtnPressed sets it to
		// 1.
		result = -1;
		
		updateInfo();
		
		show();
		
		while(result == -1) {
			yield return null;
		}
	}
	
	public	void	updateInfo () {
		
		title.setText(dbManager.localeString("dinos", dinoStaticID, "name"));
		
		desc.setText(dbManager.localeString("dinos", dinoStaticID, "desc"));
		
		float	height = desc.renderer.bounds.size.y;
		
		// The content is at least 2.36 high; taller text gets 0.2 of padding, so text 3.0 high
		// gives 3.2.
		if(height < 2.36f)
			content.height = 2.36f;
		else
			content.height = height + 0.2f;
	}
	
	public	void	confirmBtnPressed (GameObject go) {
		result = 1;
		hide();
	}
}
