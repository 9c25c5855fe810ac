/*
 * Static helpers that send GameAnalytics events. Tutorial start and completion become progression
 * events under Tutorial with the id as a string, and the other calls build colon-separated design
 * event names.
 */
using UnityEngine;
using GameAnalyticsSDK;

public class AnalyticsManager {
	public AnalyticsManager(){
	}

	public static void startTutorialEvent(int tutorialId)
	{
		GameAnalytics.NewProgressionEvent(GA_Progression.GAProgressionStatus.GAProgressionStatusStart, "Tutorial", tutorialId.ToString());
	}
	
	public static void endTutorialEvent(int tutorialId)
	{
		GameAnalytics.NewProgressionEvent(GA_Progression.GAProgressionStatus.GAProgressionStatusComplete, "Tutorial", tutorialId.ToString());
	}

	public static void gachaEvent(string type, string subType)
	{
		// Each argument becomes one level of the event name; for example, gachaEvent("Normal",
		// "Ten") sends Gacha:Normal:Ten.
		GameAnalytics.NewDesignEvent(string.Format("Gacha:{0}:{1}", type, subType));
	}

	public static void facebookEvent(string type)
	{
		GameAnalytics.NewDesignEvent(string.Format("Facebook:{0}", type));
	}

	public static void depositEvent(string id)
	{
		GameAnalytics.NewDesignEvent(string.Format("Deposit:{0}", id));
	}

	/// <summary>
	/// The two-argument overloads add a second level, so depositEvent("p1", "card") sends
	/// Deposit:p1:card.
	/// </summary>
	public static void depositEvent(string id, string type)
	{
		GameAnalytics.NewDesignEvent(string.Format("Deposit:{0}:{1}", id, type));
	}

	public static void clickEvent(string type)
	{
		GameAnalytics.NewDesignEvent(string.Format("Click:{0}", type));
	}

	public static void clickEvent(string type, string subType)
	{
		GameAnalytics.NewDesignEvent(string.Format("Click:{0}:{1}", type, subType));
	}
}
