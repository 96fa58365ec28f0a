using System.Linq;
using UnityEngine;

namespace Vellatix
{
	[ExecuteInEditMode]
	public class GUIEffectGroup : GUIEffect
	{
		#region Fields

		public GUIEffect[] effects;
		public bool getFromChildren;

		#endregion

		#region Methods

		protected override bool Initialize()
		{
			if (getFromChildren)
				effects = GetComponentsInChildren<GUIEffect>().Except(this).ToArray();

			return true;
		}

		protected override void SetProgress(float percent)
		{
			for (var i = 0; i < effects.Length; ++i)
				effects[i].SetProgress(true, percent);
		}

		#endregion
	}
}
