/*
 * Adapts the Vungle SDK to IAdWrapper. init starts the SDK and forwards its static ad-started and
 * ad-ended events through this instance's events, isReady asks the SDK whether an ad is available,
 * and destroy removes the subscriptions.
 */
using UnityEngine;

public class VungleWrapper : IAdWrapper {
	public VungleWrapper(){
	}

	public event System.Action onStartEvent;
	public event System.Action onEndedEvent;
	
	public void init()
	{
		Debug.LogFormat("VungleWrapper.init()");
		Vungle.init ("YOUR_VUNGLE_APP_ID", "YOUR_VUNGLE_APP_KEY");

		//委派方法
		Vungle.onAdStartedEvent += onStart;
		Vungle.onAdEndedEvent += onEnd;
	}
	
	public bool isReady()
	{
		bool isReady = Vungle.isAdvertAvailable();
		Debug.LogFormat("VungleWrapperisReady:{0}", isReady);
		return isReady;
	}

	public void playAd()
	{
		Debug.LogFormat("VungleWrapper.playAd()");
		Vungle.playAd(false, string.Empty, 6);
	}

	public void destroy()
	{
		Debug.LogFormat("VungleWrapper.destroy()");
		// Must mirror the subscriptions made in init; otherwise the static SDK events keep calling
		// this instance.
		Vungle.onAdStartedEvent -= onStart;
		Vungle.onAdEndedEvent -= onEnd;
	}

	public void onStart()
	{
		Debug.LogFormat("VungleWrapper.onStart()");
		if(onStartEvent != null)
		{
			onStartEvent();
		}
	}

	public void onEnd()
	{
		Debug.LogFormat("VungleWrapper.onEnd()");
		if(onEndedEvent != null)
		{
			onEndedEvent();
		}
	}
}
