/*
 * Currency asset whose value is read from a JSON dictionary, with OnUpdate raised after each read.
 */
using System;
using System.Collections.Generic;
using Vellatix.Json;
using UnityEngine;
using UnityEngine.Assertions;


namespace Vellatix.Duels
{
	[CreateAssetMenu(menuName="Duels infos/Currency", fileName="CurrencyInfo.asset")]
	public class CurrencyInfo : DBItem, IObservable
	{
		event Action _OnUpdate;
		public event Action OnUpdate
		{
			add
			{
				_OnUpdate += value;
			}

			remove
			{
				_OnUpdate -= value;
			}
		}

		protected int _value;

		public virtual void Init(IDictionary<string, object> json)
		{
			UpdateValues(json);
		}

		public virtual void UpdateValues(IDictionary<string, object> json) {
			// The key is the asset's name plus "@Value", for example "Gold@Value", and the current
			// value is passed as the fallback.
			_value = JsonValuesUtils.GetInt32(json, name + "@Value", _value);
			_OnUpdate.SafeInvoke();
		}

		public virtual int value
		{
			get { return _value; }
		}
	}
}
