/*
 * Shows the evolution view for a single Dino passed in by DinoDialogs. open stores the dino, and
 * show rebuilds the scroll content for it before becoming visible. The Cancel and Back buttons
 * turn on the owner's exit and back triggers, which its flow loop polls.
 */
using UnityEngine;

public class DinoEvoluteDialog : UIDialog
{
	#region interface
	
	private DatabaseManager dbManager;

	private DinoDialogs dinoDialogs;

	private DinoEvoluteScrollAdder dinoEvoluteScrollAdder;

	private PageHintBarController pageHintBarController;

	private Dino dino;

	#endregion

	#region basic functions

	/// <summary>
	/// Expects a DinoDialogs on the parent and children named ScrollField, PageHintBarController,
	/// Title, ButtonCancel and ButtonBack. It hides the dialog at the end of setup.
	/// </summary>
	public override void initialize()
	{
		dbManager = DatabaseManager.getRuntime();

		dinoDialogs = transform.parent.GetComponent<DinoDialogs>();

		dinoEvoluteScrollAdder = transform.Find("ScrollField").GetComponent<DinoEvoluteScrollAdder>();
		dinoEvoluteScrollAdder.initializingAdder(dinoDialogs, this);
		
		pageHintBarController = transform.Find("PageHintBarController").GetComponent<PageHintBarController>();

		transform.Find("Title").GetComponent<TextMeshEx>().setText(dbManager.localeString("dialogs", "evolute", "title"));

		UIEventListener uiEvtListener;
		
		uiEvtListener = transform.Find("ButtonCancel").GetComponent<UIEventListener>();
        
        uiEvtListener.OnTapDelegateList += dinoDialogs.exit.turnOn;
		uiEvtListener.OnPressEndDelegateList += dinoDialogs.exit.turnOn;

		uiEvtListener = transform.Find("ButtonBack").GetComponent<UIEventListener>();
        
        uiEvtListener.OnTapDelegateList += dinoDialogs.back.turnOn;
		uiEvtListener.OnPressEndDelegateList += dinoDialogs.back.turnOn;

		hide();
	}

	/// <summary>
	/// Does nothing until open has supplied a dino.
	/// </summary>
	public void updateInfo()
	{
		if (dino == null)
		{
			return;
		}
		
		dinoEvoluteScrollAdder.resetScroll(dino);
	}

	/// <summary>
	/// The dino is set before show so that updateInfo rebuilds the scroll for it.
	/// </summary>
	public void open(bool animated, Dino targetDino)
	{
		dino = targetDino;

		show();

		if (animated)
		{
			gameObject.AddComponent<BouncyEffect>().begin(0.4f, 1.5f, 1.5f, 0.05f, -0.1f);
		}
	}

	public void close()
	{
		hide();
	}
	
	public override void show()
	{
		updateInfo();
		
		base.show();
	}
	
	/// <summary>
	/// Hides the page hint bar along with the dialog.
	/// </summary>
	public override void hide()
	{
		pageHintBarController.hide();
		
		base.hide();
	}
	
	/// <summary>
	/// Forwards page counts and page changes to the page hint bar.
	/// </summary>
	public void showHintComponent(int Count)
	{
		pageHintBarController.updateInfo(Count);
	}
	
	public void setHintComponent(int page)
	{
		pageHintBarController.changePage(page);
	}
	#endregion
}
