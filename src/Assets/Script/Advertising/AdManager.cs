/*
 * Routes rewarded-ad requests to a list of ad SDK wrappers and enforces a play limit and a
 * cooldown stored on the DatabaseManager. checkAd picks the first ready wrapper and remembers its
 * index, and playAd plays that wrapper. Wrapper start and end events are forwarded outward;
 * background music and sound effects are muted while an ad runs and restored afterward. When an ad
 * ends, the play count and timestamp are updated and saved, and the chosen index is reset, so
 * checkAd must run again before the next play.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 廣告串接管理類，請勿直接調用其他廣告API
/// </summary>
public class AdManager
{
	/// <summary>
	/// At 10 recorded plays checkAd refuses; a count of 9 still passes.
	/// </summary>
	private  const int maxPlayCount = 10;
	/// <summary>
	/// 5 * 60000 = 300000, compared against differences of DatabaseManager.now values.
	/// </summary>
	private const long playTimeInterval = 5 * 60000;

	List<IAdWrapper> wrappers = new List<IAdWrapper>();
	/// <summary>
	/// -1 means no wrapper is chosen, and playAd does nothing in that state.
	/// </summary>
	int currentWrapperIndex = -1;

	DatabaseManager dbm;
	/// <summary>
	/// Remember which sound settings the ad muted, so only those are turned back on afterward.
	/// </summary>
	bool isBGMopen;
	bool isSFXopen;

	public event Action onAdStartedEvent;
	public event Action onAdEndedEvent;

	private static AdManager adInstance = null;

	public static AdManager Instance
	{
		get
		{
			if(adInstance == null)
			{
				lock(m_lock)
				{
					if(adInstance == null)
					{
						adInstance = new AdManager();
					}
				}
			}
			return adInstance;
		}
	}

	private AdManager()
	{
		init();
	}
	private static object m_lock = new object();

	/// <summary>初始化廣告API</summary>
	public void init()
	{
		Debug.Log("adManager init()");
		// Needs a GameObject named Database carrying a DatabaseManager when Instance is first
		// read; otherwise this line throws.
		dbm = GameObject.Find("Database").GetComponent<DatabaseManager>();

		// Clearing lets a repeated init rebuild the list instead of appending to it.
		wrappers.Clear();

		//增加廣告
		IAdWrapper vungle = new VungleWrapper();
		wrappers.Add(vungle);

		wrappers.ForEach((w) => {
			w.init();
			w.onStartEvent += onStartedEvent;
			w.onEndedEvent += onEndedEvent;
		});
	}

	/// <summary>檢查廣告</summary>
	public bool checkAd()
	{
		bool isReady = false;
		// The first ready wrapper in list order wins.
		for(int i=0;i<wrappers.Count;i++)
		{
			if(wrappers[i].isReady())
			{
				isReady = true;
				currentWrapperIndex = i;
				break;
			}
		}

		Debug.LogFormat("checkAd index:{0}", currentWrapperIndex);

		//所有廣告都還沒準備好
		if(isReady == false)
		{
			return false;
		}

		// Both checks must pass. With count 3, 200000 elapsed fails the cooldown and 400000
		// passes; exactly 300000 also fails because the test is strictly greater.
		bool isEnoughCount = false;
		bool isEnoughInterval = false;
		//次數還可以看廣告
		if(dbm.adPlayCount < maxPlayCount)
		{
			isEnoughCount = true;
		}
		//判斷看廣告冷卻時間
		if(DatabaseManager.now - dbm.adPlayTimestamp > playTimeInterval)
		{
			isEnoughInterval = true;
		}
		Debug.LogFormat("isEnoughCount:{0}, isEnoughInterval:{1}", isEnoughCount, isEnoughInterval);

		return (isEnoughCount && isEnoughInterval);
	}

	/// <summary>播放廣告</summary>
	public void playAd()
	{
		if(currentWrapperIndex != -1)
		{
			wrappers[currentWrapperIndex].playAd();
		}
	}

	/// <summary>更新玩家看廣告次數</summary>
	private void updateAdPlayInfo()
	{
		dbm.updateMemberData();
	}

	public void onStartedEvent()
	{
		Debug.Log("onAdStartedEvent");
		//暫時關閉聲音
		if(dbm.gameSettings.bgm)
		{
			dbm.gameSettings.bgm = false;
			isBGMopen = true;
		}
		if(dbm.gameSettings.sfx)
		{
			dbm.gameSettings.sfx = false;
			isSFXopen = true;
		}

		if(onAdStartedEvent != null)
		{
			onAdStartedEvent();
		}
	}
	public void onEndedEvent()
	{
		Debug.Log("onEndedEvent");
		// Cleared so that playAd does nothing until checkAd picks a wrapper again.
		currentWrapperIndex = -1;

		dbm.adPlayCount++;
		dbm.adPlayTimestamp = DatabaseManager.now;

		//恢復聲音
		if(isBGMopen)
		{
			dbm.gameSettings.bgm = true;
			isBGMopen = false;
		}
		if(isSFXopen)
		{
			dbm.gameSettings.sfx = true;
			isSFXopen = false;
		}

		// Runs after the count, timestamp and sound settings are updated, so updateMemberData sees
		// the new values.
		updateAdPlayInfo();
	
		if(onAdEndedEvent != null)
		{
			onAdEndedEvent();
		}
	}
}
