/*
 * Plays child effects one after another within a single progress range, each taking a share
 * proportional to its defaultTime.
 */
using System.Linq;
using UnityEngine;

namespace Vellatix
{
	public class GUIEffectQueue : GUIEffect
	{
		#region Fields

		public GUIEffect[] effects;
		int _totalMilliseconds;

		#endregion

		#region Methods

		protected override bool Initialize()
		{
			// Lengths are whole milliseconds, and negative default times count as zero.
			_totalMilliseconds = effects.Sum(GetEffectLength);

			return true;
		}

		protected override void SetProgress(float percent)
		{
			// Lengths 200 and 300 ms give 500 total; at 0.6, time is 300, so the first effect gets
			// 1 and the second gets 100/300 ≈ 0.33.
			var time = Mathf.FloorToInt(percent*_totalMilliseconds);

			foreach (var effect in effects)
			{
				var length = GetEffectLength(effect);
				effect.SetProgress(true, Mathf.InverseLerp(0, length, time));
				time -= length;
			}
		}

		static int GetEffectLength(GUIEffect effect)
		{
			return SecondsToMilliseconds(Mathf.Max(0, effect.defaultTime));
		}

		static int SecondsToMilliseconds(float seconds)
		{
			return Mathf.FloorToInt(seconds * 1000);
		}

		#endregion
	}
}
