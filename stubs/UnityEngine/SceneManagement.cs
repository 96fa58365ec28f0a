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
		public int handle { get { return _handle; } }
		public string name { get { return info?.name; } }
		public int buildIndex { get { return info?.buildIndex ?? -1; } }
		public bool IsValid() { return info != null; }
		public GameObject[] GetRootGameObjects() { int h = _handle; return Engine.Roots().Where(g => g.scene._handle == h).ToArray(); }
		public void GetRootGameObjects(List<GameObject> rootGameObjects) { rootGameObjects.Clear(); rootGameObjects.AddRange(GetRootGameObjects()); }
		public bool Equals(Scene o) { return _handle == o._handle; }
		public override bool Equals(object o) { return o is Scene s && Equals(s); }
		public override int GetHashCode() { return _handle; }
	}

	public static class SceneManager
	{
		internal sealed class Info { public int handle; public string name; public int buildIndex; }
		sealed class Pending { public string name; public LoadSceneMode mode; public AsyncOperation op; }
		internal static readonly List<Info> _scenes = new List<Info> { new Info { handle = 1, name = "Boot", buildIndex = 0 } };
		static readonly List<Pending> _pending = new List<Pending>();
		internal static int _active = 1;
		static int _nextHandle = 1;

		public static int sceneCount { get { return _scenes.Count; } }
		public static Scene GetActiveScene() { return new Scene(_active); }
		public static Scene GetSceneAt(int index) { return new Scene(_scenes[index].handle); }
		public static Scene GetSceneByName(string name) { return new Scene(_scenes.FirstOrDefault(s => s.name == name)?.handle ?? 0); }

		public static void LoadScene(string sceneName, LoadSceneMode mode = LoadSceneMode.Single) { LoadSceneAsync(sceneName, mode); }
		public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode = LoadSceneMode.Single) { LoadSceneAsync(sceneBuildIndex, mode); }
		public static AsyncOperation LoadSceneAsync(int sceneBuildIndex, LoadSceneMode mode = LoadSceneMode.Single)
		{
			var list = BuildList();
			if (sceneBuildIndex < 0 || sceneBuildIndex >= list.Length) { Debug.LogError("Scene with build index " + sceneBuildIndex + " couldn't be loaded"); return null; }
			return LoadSceneAsync(list[sceneBuildIndex], mode);
		}
		public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
		{
			var name = Path.GetFileNameWithoutExtension(sceneName);
			if (!File.Exists(FilePath(name))) { Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings (no Resources/Scenes/" + name + ".json)"); return null; }
			var op = new AsyncOperation();
			_pending.Add(new Pending { name = name, mode = mode, op = op });
			return op;
		}

		static AsyncOperation Unload(Scene scene)
		{
			foreach (var go in scene.GetRootGameObjects()) Engine.DestroyNow(go);
			_scenes.RemoveAll(s => s.handle == scene.handle);
			var op = new AsyncOperation();
			op.Complete();
			return op;
		}

		static string FilePath(string name) { return Path.Combine(Resources.root, "Scenes", name + ".json"); }

		// the build order: Resources/Scenes/build.txt (a name a line) or else the files' alphabetical order
		static string[] BuildList()
		{
			var dir = Path.Combine(Resources.root, "Scenes");
			var order = Path.Combine(dir, "build.txt");
			if (File.Exists(order)) return File.ReadAllLines(order).Select(l => l.Trim()).Where(l => l.Length > 0).ToArray();
			return Directory.Exists(dir) ? Directory.GetFiles(dir, "*.json").Select(Path.GetFileNameWithoutExtension).OrderBy(x => x, StringComparer.Ordinal).ToArray() : new string[0];
		}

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
			var info = new Info { handle = ++_nextHandle, name = name, buildIndex = Array.IndexOf(BuildList(), name) };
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
			Time._levelLoad = Time.time;
			foreach (var go in ctx.roots) Engine.Activate(go);
		}

		internal static void Reset()
		{
			_scenes.Clear();
			_scenes.Add(new Info { handle = 1, name = "Boot", buildIndex = 0 });
			_pending.Clear();
			_active = 1;
		}
	}
}
