// Stand-in for Unity's player loop: the host and tests call RunFrame once a frame
using System;

namespace UnityEngine
{
	public static class PlayerLoop
	{
		public static string resourcesPath { get { return Resources.root; } set { Resources._root = value; Resources.Forget(); } }

		public static void RunFrame(float deltaTime)
		{
			Time.unscaledDeltaTime = deltaTime;
			Time.deltaTime = deltaTime * Time.timeScale;
			Time.unscaledTime += deltaTime;
			Time.time += Time.deltaTime;
			Time.frameCount++;
			SceneManagement.SceneManager.RunPending();
			Engine.RunStarts();
			while (Time.fixedTime + Time._fixedStep <= Time.time)
			{
				Time.fixedTime += Time._fixedStep;
				Time.fixedUnscaledTime += Time._fixedStep;
				Engine.RunMessage("FixedUpdate");
			}
			Engine.RunMessage("Update");
			Coroutines.Run(false);
			Engine.RunStarts();
			Engine.RunMessage("LateUpdate");
			GUILayout.RunOnGUI();
			Coroutines.Run(true);
			Engine.RunDestroys();
		}

		// destroys every object (also DontDestroyOnLoad ones) and forgets loaded assets: a fresh start for tests
		public static void Reset()
		{
			Engine.Clear();
			Resources.Forget();
			SceneManagement.SceneManager.Reset();
		}
	}
}
