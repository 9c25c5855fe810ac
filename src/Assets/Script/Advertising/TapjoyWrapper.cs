/*
 * Adapts a Tapjoy placement to IAdWrapper by turning the placement's show and dismiss callbacks
 * into the wrapper's start and end events. init subscribes to the static callbacks and requests
 * content, isReady asks again while content is missing, and destroy unsubscribes.
 */
using UnityEngine;
using LitJson;
using TapjoyUnity;

public class TapjoyWrapper : IAdWrapper {

	TJPlacement p;

	public TapjoyWrapper(){
	}
	
	public event System.Action onStartEvent;
	public event System.Action onEndedEvent;
	
	public void init()
	{
		Debug.LogFormat("TapjoyWrapper.init()");
		// These are static events, so the handlers fire for any placement; the placement argument
		// is never checked.
		TJPlacement.OnContentShow += onStart;
		TJPlacement.OnContentDismiss += onEnd;

		p = TJPlacement.CreatePlacement("Theater");
		if(Tapjoy.IsConnected)
		{
			Debug.LogFormat("TapjoyWrapper.IsConnected:{0}", Tapjoy.IsConnected);
			p.RequestContent();
		}
	}

	public bool isReady()
	{
		bool isReady = p.IsContentReady();
		Debug.LogFormat("TapjoyWrapper.isReady:{0}", isReady);
		// Polling isReady also drives loading, because each not-ready check made while connected
		// requests content again.
		if(isReady == false && Tapjoy.IsConnected)
		{
			p.RequestContent();
		}
		return isReady;
	}

	public void playAd()
	{
		Debug.LogFormat("TapjoyWrapper.playAd()");
		p.ShowContent();
	}

	public void destroy()
	{
		Debug.LogFormat("TapjoyWrapper.destroy()");
		TJPlacement.OnContentShow -= onStart;
		TJPlacement.OnContentDismiss -= onEnd;
	}

	public void onStart(TJPlacement p)
	{
		Debug.LogFormat("TapjoyWrapper.onStart()");
		if(onStartEvent != null)
		{
			onStartEvent();
		}
	}

	public void onEnd(TJPlacement p)
	{
		Debug.LogFormat("TapjoyWrapper.onEnd()");
		if(onEndedEvent != null)
		{
			onEndedEvent();
		}
	}
}
