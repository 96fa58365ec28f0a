// Stand-in for the Kochava SDK (Kochava): each call writes one console line
using UnityEngine;

namespace Kochava
{
	public enum DebugLogLevel { info }
	public enum EventType { Purchase }

	public class Event
	{
		public readonly EventType type;
		public float price;
		public string currency;
		public string name;

		public Event(EventType type) { this.type = type; }
	}

	public static class Tracker
	{
		public static class Config
		{
			public static void SetAppGuid(string appGuid) { Debug.Log("Kochava: AppGuid " + appGuid); }
			public static void SetLogLevel(DebugLogLevel level) { Debug.Log("Kochava: LogLevel " + level); }
		}

		public static void Initialize() { Debug.Log("Kochava: Initialize"); }

		/// <summary>
		/// Only logs the event, which the real tracker sends to Kochava.
		/// </summary>
		public static void SendEvent(Event e)
		{
			Debug.Log("Kochava: Event " + e.type + " " + e.name + " " + e.price + " " + e.currency);
		}
	}
}
