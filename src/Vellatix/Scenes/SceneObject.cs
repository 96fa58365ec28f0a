/*
 * Keeps the most recently awakened instance in a static field, and clears it on destroy only while
 * it still points to this object. StartInitialization resets loadingPercent to 0 and runs a
 * coroutine that waits one frame and then sets it to 1.
 */
using System.Collections;
using UnityEngine;

namespace Vellatix
{
	public class SceneObject : MonoBehaviour
	{
		private static SceneObject _instance;

		private float _loadingPercent;

		public static SceneObject instance { get { return _instance; } }

		public float loadingPercent { get { return _loadingPercent; } }

		private void Awake()
		{
			_instance = this;
		}

		private void OnDestroy()
		{
			if (_instance == this)
			{
				_instance = null;
			}
		}

		public Coroutine StartInitialization()
		{
			_loadingPercent = 0;
			return StartCoroutine(C_Initialization());
		}

		private IEnumerator C_Initialization()
		{
			yield return 0;
			_loadingPercent = 1;
		}
	}
}
