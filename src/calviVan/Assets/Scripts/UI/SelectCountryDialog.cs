/*
 * Lets the player pick a country from a scrolling list and passes the choice to the account reset
 * dialog. open shows a connecting splash until the scroll adder sets updateDone. It then shows the
 * dialog and polls until either a selection or the cancel button sets result to 1, after which the
 * dialog closes.
 */
using UnityEngine;
using System.Collections;

public class SelectCountryDialog : UIDialog
{
	DatabaseManager			dbManager;
	
	AccountResetDialog		accountResetDialog;
	SelectCountryScrollAdder selectCountryScrollAdder;
		public string			countryName;
	
	int						result;
	

	
	public override void initialize()
	{
		dbManager = DatabaseManager.getRuntime();
		
		accountResetDialog = transform.parent.Find("AccountResetDialog").GetComponent<AccountResetDialog>();
		selectCountryScrollAdder = transform.Find("ScrollField").GetComponent<SelectCountryScrollAdder>();
		selectCountryScrollAdder.initialize(this);
		
		transform.Find("Title").GetComponent<TextMeshEx>().setText(dbManager.localeString("dialogs", "setting", "selectCountry"));

		transform.Find("ButtonCancel").GetComponent<UIEventListener>().OnTapDelegateList += onExit;
		transform.Find("ButtonCancel").GetComponent<UIEventListener>().OnPressEndDelegateList += onExit;

		hide();
	}
		

	
	public IEnumerator open()
	{
		result = -1;
		countryName = accountResetDialog.countryName;
		
		SystemDialog.showConnectingSplash(0.1f);
		yield return StartCoroutine(updateInfo());
		SystemDialog.hideConnectingSplash();

		show();
		gameObject.AddComponent<BouncyEffect>().begin(0.4f, 1.5f, 1.5f, 0.05f, -0.1f);
		SFXspeaker.play( gameObject, "SE_Fuse", 0.5f);

		while( result != 1 )
			yield return null;

		close();
	}
	
	private IEnumerator updateInfo()
	{
		selectCountryScrollAdder.updateInfo();

		while(!selectCountryScrollAdder.updateDone)
			yield return null;
		
		// Cleared so the next open waits for a fresh update instead of passing straight through.
		selectCountryScrollAdder.updateDone = false;
	}
	
	public void selectNewCountry(string countryName)
	{
		this.countryName = countryName;
		// The account reset dialog is updated before result ends the wait in open.
		accountResetDialog.resetCountry(countryName);
		result = 1;
	}

	public override void show()
	{
		base.show();
	}
	
	public void close()
	{
		hide();
	}
	
	public void onExit( GameObject go )
	{
		result = 1;
	}
	
}
