/*
 * Adds a tappable video-ad reward to a decoration house. After initialize subscribes to the ad
 * manager's end event and hooks tap and press-end input, Update polls ad availability every 300
 * seconds and plays the open animation when an ad becomes available. A tap runs openAdAnim, which
 * may first ask a one-time yes/no question, then plays the ad. When the ad manager raises its end
 * event, endAd restores the screen, closes the house, ends the tribal event and grants its reward.
 */
using UnityEngine;
using System.Collections;

public class Theater : House
{
	private const float chcekPeriod = 300.0f;

	private AdManager adManager;
	
	public Transform floatTextPrefab;
	public Transform floatTextAnchor;
	
	/// <summary>
	/// Starts at zero, so the first Update after initialize checks for an ad at once.
	/// </summary>
	private float timer = 0;
	private bool isAdAvailable;
	/// <summary>
	/// Availability seen at the last check; the open animation plays only when availability turns
	/// from false to true.
	/// </summary>
	private bool prvAd;
	/// <summary>
	/// Set while openAdAnim runs, so repeated taps during the dialog do not start a second
	/// coroutine.
	/// </summary>
	private bool opening;
	
	public void initialize ()
	{
		dbManager = DatabaseManager.getRuntime();
		adManager = AdManager.Instance;

		adManager.onAdEndedEvent += endAd;

		isAdAvailable = false;
		prvAd = false;
		
		GetComponent<HouseBumper>().initialize(avatar);
		UIEventListener listener = GetComponent<UIEventListener>();
		listener.OnTapDelegateList += openAd;
		listener.OnPressEndDelegateList += openAd;
	}
	
	void Update ()
	{
		// adManager is null until initialize has run.
		if (adManager == null)
		{		
			return;
		}
		timer -= Time.deltaTime;
		if (timer < 0)
		{
			isAdAvailable = adManager.checkAd();
			timer = chcekPeriod;
			if (isAdAvailable != prvAd && isAdAvailable == true)
			{
				sAnim.state.SetAnimation(0, "open", false) ;
				sAnim.state.AddAnimation(0, "play", true, 0) ;
				prvAd = isAdAvailable;
			}
		}
	}
	
	private void OnDestroy ()
	{
	 	// Without removing the handler, the ad manager's event would keep calling endAd on this
	 	// destroyed component.
	 	adManager.onAdEndedEvent -= endAd;
	}
	
	public void openAd (GameObject go)
	{
		// The click is logged even when no ad is available.
		AnalyticsManager.clickEvent ("Theater");
		if (isAdAvailable && !opening)
		{
			StartCoroutine(openAdAnim());
		}
	}

	private IEnumerator openAdAnim ()
	{
		opening = true;
		// Defaults to 1 (proceed), so the ad plays without a dialog once the hint has been shown.
		int ok = 1;
		if (dbManager.adTutorialShow)
		{
			yield return StartCoroutine(SystemDialog.yesNoDialog(dbManager.localeString("dialogs", "firstTimeAdHint"),
												delegate(int x)
												{
													ok = x;
												}));
			// The hint flag is cleared and saved whether the player answered yes or no.
			dbManager.adTutorialShow = false;
			dbManager.updateMemberData();
		}
		if (ok == 1)
		{
			CameraControl.getRuntime().resetFaderToBlack();
			SystemDialog.showConnectingSplash(0);
			adManager.playAd();
			// Resets both flags and restarts the 300-second wait, so the next check can play the
			// open animation again.
			isAdAvailable = false;
			prvAd = false;
			timer = chcekPeriod;
		}
		opening = false;
	}
	
	public void endAd ()
	{
		CameraControl.getRuntime().resetFaderToTransparent();
		SystemDialog.hideConnectingSplash();
		sAnim.state.SetAnimation(0, "close", false) ;
		sAnim.state.AddAnimation(0, "idle", true, 0);
		// Tribal event index 18 is both ended on the server and rewarded locally; the floating
		// text shows 300.
		StartCoroutine(DBCendTribalEventExt.endTribalEvent(dbManager, 18, 0));
		dbManager.tribalEventSettings[18].reward.addToTribe(dbManager.tribeInfo);
		var floatingText = ((Transform)Instantiate(floatTextPrefab, floatTextAnchor.position, Quaternion.identity)).GetComponent<PVPFloatTextController>();
		floatingText.init(300, true);
	}
}
