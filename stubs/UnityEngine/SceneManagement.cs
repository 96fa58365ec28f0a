// Stand-in for UnityEngine.SceneManagement: scenes are root-object lists in Resources/Scenes/<name>.json ({"roots":[...]})
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode { Single, Additive }

	public struct Scene : IEquatable<Scene>
	{
		readonly int _handle;
		internal Scene(int handle) { _handle = handle; }
		SceneManager.Info info { get { int h = _handle; return SceneManager._scenes.FirstOrDefault(s => s.handle == h); } }
		public string name { get { return info?.name; } }
		public GameObject[] GetRootGameObjects() { int h = _handle; return Engine.Roots().Where(g => g.scene._handle == h).ToArray(); }
		public void GetRootGameObjects(List<GameObject> rootGameObjects) { rootGameObjects.Clear(); rootGameObjects.AddRange(GetRootGameObjects()); }
		public bool Equals(Scene o) { return _handle == o._handle; }
		public override bool Equals(object o) { return o is Scene s && Equals(s); }
		public override int GetHashCode() { return _handle; }
	}

	public static class SceneManager
	{
		internal sealed class Info { public int handle; public string name; }
		sealed class Pending { public string name; public LoadSceneMode mode; public AsyncOperation op; }
		internal static readonly List<Info> _scenes = new List<Info> { new Info { handle = 1, name = "Boot" } };
		static readonly List<Pending> _pending = new List<Pending>();
		internal static int _active = 1;
		static int _nextHandle = 1;

		public static int sceneCount { get { return _scenes.Count; } }
		public static Scene GetActiveScene() { return new Scene(_active); }
		public static Scene GetSceneAt(int index) { return new Scene(_scenes[index].handle); }

		public static void LoadScene(string sceneName, LoadSceneMode mode = LoadSceneMode.Single) { LoadSceneAsync(sceneName, mode); }
		public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
		{
			var name = Path.GetFileNameWithoutExtension(sceneName);
			if (!File.Exists(FilePath(name))) { Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings (no Resources/Scenes/" + name + ".json)"); return null; }
			var op = new AsyncOperation();
			_pending.Add(new Pending { name = name, mode = mode, op = op });
			return op;
		}


		static string FilePath(string name) { return Path.Combine(Resources.root, "Scenes", name + ".json"); }

		internal static void RunPending()
		{
			foreach (var p in _pending.ToArray())
			{
				if (!p.op.allowSceneActivation) { p.op._progress = 0.9f; continue; }
				_pending.Remove(p);
				Load(p.name, p.mode);
				p.op.Complete();
			}
		}

		static void Load(string name, LoadSceneMode mode)
		{
			if (mode == LoadSceneMode.Single)
			{
				foreach (var go in Engine.Roots()) if (!go._dontDestroy) Engine.DestroyNow(go);
				_scenes.Clear();
			}
			var info = new Info { handle = ++_nextHandle, name = name };
			_scenes.Add(info);
			int prev = _active;
			_active = info.handle;
			var ctx = new Resources.Ctx { file = FilePath(name), roots = new List<GameObject>() };
			using (var doc = JsonDocument.Parse(File.ReadAllText(ctx.file), new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip, AllowTrailingCommas = true }))
			{
				if (doc.RootElement.TryGetProperty("roots", out var roots))
					foreach (var r in roots.EnumerateArray()) { ctx.root = null; ctx.roots.Add(Resources.Build(r, ctx, null)); }
				ctx.Populate();
			}
			foreach (var go in ctx.roots) Engine.MakeLive(go);
			if (mode == LoadSceneMode.Additive) _active = prev;
			foreach (var go in ctx.roots) Engine.Activate(go);
		}

		internal static void Reset()
		{
			_scenes.Clear();
			_scenes.Add(new Info { handle = 1, name = "Boot" });
			_pending.Clear();
			_active = 1;
		}
	}
}
