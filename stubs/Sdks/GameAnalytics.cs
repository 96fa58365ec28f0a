// Stand-in for the GameAnalytics SDK (GameAnalyticsSDK): each call writes one console line
using UnityEngine;
using GameAnalyticsSDK.Events;

namespace GameAnalyticsSDK.Events
{
	public enum GAResourceFlowType { Source, Sink }
	public enum GAProgressionStatus { Complete }
}

namespace GameAnalyticsSDK
{
	/// <summary>
	/// Events only go to the console here; the real SDK sends them to the GameAnalytics servers.
	/// </summary>
	public class GameAnalytics : MonoBehaviour
	{
		public static void Initialize() { Debug.Log("GameAnalytics: Initialize"); }

		public static void NewResourceEvent(GAResourceFlowType flowType, string currency, float amount, string itemType, string itemId)
		{
			Debug.Log("GameAnalytics: ResourceEvent " + flowType + " " + currency + " " + amount + " " + itemType + " " + itemId);
		}

		public static void NewDesignEvent(string eventName, float eventValue)
		{
			Debug.Log("GameAnalytics: DesignEvent " + eventName + " " + eventValue);
		}

		public static void NewProgressionEvent(GAProgressionStatus status, string progression01, string progression02)
		{
			Debug.Log("GameAnalytics: ProgressionEvent " + status + " " + progression01 + " " + progression02);
		}

		public static void NewBusinessEventGooglePlay(string currency, int amount, string itemType, string itemId, string cartType, string receipt, string signature)
		{
			Debug.Log("GameAnalytics: BusinessEvent " + currency + " " + amount + " " + itemType + " " + itemId + " " + cartType);
		}
	}
}
