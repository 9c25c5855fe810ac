using System;

/// <summary>
/// 一個廣告平台 (VungleWrapper, TapjoyWrapper), 由 AdManager 調用
/// </summary>
public interface IAdWrapper
{
	event Action onStartEvent;
	event Action onEndedEvent;

	void init();
	bool isReady();
	void playAd();
	void destroy();
}
