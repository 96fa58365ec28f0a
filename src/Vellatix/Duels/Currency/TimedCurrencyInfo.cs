/*
 * Limited currency that also tracks a replenish interval in seconds and the UTC time of the last
 * replenish.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Assertions;
using Vellatix.Json;


namespace Vellatix.Duels
{
	public class TimedCurrencyInfo : LimitedCurrencyInfo
	{
		protected int _replenishRate = 10 * 60; // [sec]
		protected DateTime _lastReplenish = DateTime.UtcNow;

		public virtual DateTime lastReplenish
		{
			get { return _lastReplenish; }
		}

		public int timeLeft
		{
			get
			{
				// The result is cut to whole seconds and is negative once overdue. A last
				// replenish 590.7 seconds ago with a rate of 600 gives 9.
				var durationBeforeNextReplenish = 
					_lastReplenish.AddSeconds(_replenishRate) - DateTime.UtcNow;
				return (int)durationBeforeNextReplenish.TotalSeconds;
			}
		}

		public override void UpdateValues(IDictionary<string, object> json) {
			// A missing key resets the rate to 600 instead of keeping the earlier value.
			_replenishRate = JsonValuesUtils.GetInt32(json, name + "@ReplenishRate", 10 * 60);
			_lastReplenish = JsonValuesUtils.GetUtcDateTime(json, name + "@LastReplenish", _lastReplenish);
			base.UpdateValues(json);
		}
	}
}
