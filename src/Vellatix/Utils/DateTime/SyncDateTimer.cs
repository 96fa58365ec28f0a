/*
 * Keeps a clock anchored to a DateTime given to Sync, such as a server time, and advances it with
 * the supplied local float timer. The now property adds the local seconds elapsed since Sync to
 * the synced time. Before any Sync, synced is false and now counts the local timer's seconds from
 * default(DateTime).
 */
using System;

namespace Vellatix {
	/// <summary>
	/// Used together with local timer and DateTime.UtcNow from server
	/// </summary>
	public class SyncDateTimer {
		private readonly Func<float> _localTimer;

		private DateTime _syncTime;

		private float _localTime;

		//==================================================
		// PROPERTIES
		//==================================================

		private bool _synced;

		public bool synced {
			get { return _synced; }
		}

		public float elapsedSecondsFromSync {
			get { return _localTimer() - _localTime; }
		}

		public DateTime now {
			get {
				return _syncTime + TimeSpan.FromSeconds(elapsedSecondsFromSync);
			}
		}

		public double timer {
			get { return DateTimeToSeconds(_syncTime) + elapsedSecondsFromSync; }
		}

		//==================================================
		// CONSTRUCTION
		//==================================================

		public SyncDateTimer(Func<float> localTimer) {
			_localTimer = localTimer;
		}

		public SyncDateTimer(Func<float> localTimer, DateTime syncTime) {
			_localTimer = localTimer;
			Sync(syncTime);
		}

		//==================================================
		// PUBLIC METHODS
		//==================================================

		public void Sync(DateTime syncTime) {
			_synced = true;
			_syncTime = syncTime;
			_localTime = _localTimer();
		}

		public static double TicksToSeconds(long ticks) {
			// A tick is 100 ns, so 10,000 ticks make a millisecond. For example, 15,000,000 ticks
			// give 1.5 seconds, and SecondsToTicks maps 1.5 back to 15,000,000.
			return ticks * 0.001 / 10000;
		}

		public static long SecondsToTicks(double seconds) {
			return (long)(1000 * seconds * 10000);
		}

		public static double DateTimeToSeconds(DateTime dateTime) {
			return TicksToSeconds(dateTime.Ticks);
		}

		public float GetElapsedSeconds(DateTime fromDateTime) {
			TimeSpan elapsedTime = now - fromDateTime;
			return (float)elapsedTime.TotalSeconds;
		}

		public float GetLeftSeconds(DateTime toDateTime) {
			// Returns 0 once the target time has passed, never a negative count.
			return now >= toDateTime ? 0 : (float)(toDateTime - now).TotalSeconds;
		}
	}
}
