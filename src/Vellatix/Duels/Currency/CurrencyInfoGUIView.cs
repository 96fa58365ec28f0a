/*
 * GUI view that exposes the value of the CurrencyInfo item it shows.
 */
using UnityEngine;


namespace Vellatix.Duels
{
	public class CurrencyInfoGUIView : GUIDBItemView
	{
		protected CurrencyInfo info
		{
			get { return GetItem<CurrencyInfo>(); }
		}

		public int value
		{
			get { return info.value; }
		}
	}
}
