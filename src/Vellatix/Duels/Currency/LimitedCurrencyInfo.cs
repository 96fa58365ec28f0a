/*
 * Adds to the currency a maximum read from the "@Max" key.
 */
using System.Collections.Generic;
using UnityEngine;
using Vellatix.Json;


namespace Vellatix.Duels
{
    public class LimitedCurrencyInfo : CurrencyInfo
    {
		protected int _maxValue;
		
		public override void UpdateValues(IDictionary<string, object> json) {
			// The maximum is read before the base call, so handlers of the update event see the
			// new maximum.
			_maxValue = JsonValuesUtils.GetInt32(json, name + "@Max", _maxValue);
			base.UpdateValues(json);
		}

        public virtual int maxValue
        {
            get { return _maxValue; }
        }
    }
}
