using UnityEngine;

namespace Vellatix
{
	public class GUI : MonoBehaviour
	{
		private static GUI _instance;

		public static GUI instance { get { return _instance; } }

		private void Awake()
		{
			this.CheckGlobalInstance(ref _instance);
		}
	}
}
