// The start: does Unity's part. Creates the boot object (AppEntryPoint), runs the frame loop at 60 fps and reads
// commands from standard input: tap PATH, type PATH TEXT, drag FROM TO, key NAME, press LABEL, screen, wait SECONDS, quit.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Vellatix;

public static class Program
{
	const float FrameTime = 1f / 60f;
	/// <summary>
	/// Filled by the reader thread; the frame loop takes at most one command per frame and only
	/// when no wait is pending.
	/// </summary>
	static readonly BlockingCollection<string> _lines = new BlockingCollection<string>();

	static int Main(string[] args)
	{
		PlayerLoop.resourcesPath = Path.Combine(AppContext.BaseDirectory, "Resources");
		CreateBoot();

		// ReadLine blocks, so input is read on its own thread and frames keep running while no
		// command arrives. As a background thread it does not keep the process alive after Main
		// returns.
		var reader = new Thread(() =>
		{
			string line;
			while ((line = Console.In.ReadLine()) != null) _lines.Add(line);
			// Marks end of input, so the loop stops once the queue is empty.
			_lines.CompleteAdding();
		}) { IsBackground = true };
		reader.Start();

		var clock = Stopwatch.StartNew();
		long frame = 0;
		int waitFrames = 0;
		while (!Application.isQuitting)
		{
			PlayerLoop.RunFrame(FrameTime);
			frame++;
			// While a wait is counting down, no command is taken but frames still run.
			if (waitFrames > 0) waitFrames--;
			else if (_lines.TryTake(out var line))
			{
				var cmd = line.Trim();
				if (cmd == "quit") break;
				// Seconds become whole frames at 60 fps, truncated: "wait 0.5" is 30 frames, "wait
				// 0.01" is 0. The invariant culture makes "0.5" parse on any locale.
				if (cmd.StartsWith("wait ")) try { waitFrames = (int)(float.Parse(cmd.Substring(5), System.Globalization.CultureInfo.InvariantCulture) * 60f); } catch (FormatException e) { Console.WriteLine("! " + e.Message); }
				else if (cmd.Length > 0) Run(cmd);
			}
			else if (_lines.IsCompleted) break;
			// Paces to wall-clock time: after frame 120 the target is 2.0 s, so at 1.9 s elapsed
			// it sleeps 0.1 s. When behind it does not sleep, and frames run back to back until
			// caught up.
			var ahead = frame * FrameTime - clock.Elapsed.TotalSeconds;
			if (ahead > 0) Thread.Sleep(TimeSpan.FromSeconds(ahead));
		}
		Application.Quit();
		return 0;
	}

	// the boot scene: a GameObject holding AppEntryPoint, its fields set before its Awake as a scene would have them
	public static GameObject CreateBoot()
	{
		var loadingScreen = UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Boot/LoadingScreen"));
		loadingScreen.name = "LoadingScreen";
		var boot = new GameObject("AppEntryPoint");
		// Kept inactive while the component is added so Awake waits until both fields are set; the
		// SetActive(true) below runs it.
		boot.SetActive(false);
		var entry = boot.AddComponent<AppEntryPoint>();
		entry.appModulesPrefab = Resources.Load<GameObject>("Boot/AppModules");
		entry.loadingScreen = loadingScreen;
		boot.SetActive(true);
		return boot;
	}

	static void Run(string cmd)
	{
		// At most three parts, so for "type PATH TEXT" the text keeps its inner spaces.
		var parts = cmd.Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
		try
		{
			switch (parts[0])
			{
				case "tap": Tap(parts.Length > 1 ? string.Join(" ", parts.Skip(1)) : ""); break;
				case "type": TypeText(parts[1], parts.Length > 2 ? parts[2] : ""); break;
				case "drag": Drag(parts[1], parts[2]); break;
				// The key name must match a KeyCode member exactly; an unknown name throws and is
				// printed by the catch below.
				case "key": Input.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), parts[1])); break;
				case "screen": PrintScreen(); break;
				case "press": Press(string.Join(" ", parts.Skip(1))); break;
				default: Console.WriteLine("? commands: tap PATH | type PATH TEXT | drag FROM TO | key NAME | press LABEL | screen | wait SECONDS | quit"); break;
			}
		}
		catch (Exception e) { Console.WriteLine("! " + e.Message); }
	}

	static GameObject At(string path)
	{
		// The slash path is tried first; GameObject.Find is the fallback.
		var go = Resolve(path) ?? GameObject.Find(path);
		if (go == null) Console.WriteLine("! no active object at " + path);
		return go;
	}

	// names from a root down; "Name#2" is the second active object of that name among its siblings (as `screen` prints it)
	static GameObject Resolve(string path)
	{
		Transform t = null;
		foreach (var part in path.Trim('/').Split('/'))
		{
			// A '#' at index 0 is part of the name. A suffix that is not a number leaves the whole
			// part as the name; a number of 0 or below counts as 1.
			int hash = part.LastIndexOf('#'), n = 1;
			var name = hash > 0 && int.TryParse(part.Substring(hash + 1), out n) ? part.Substring(0, hash) : part;
			// The first part is matched among scene roots, each later part among the children of
			// the previous match.
			var level = t == null ? UnityEngine.Object.FindObjectsOfType<Transform>().Where(x => x.parent == null) : t.Cast<Transform>();
			t = level.Where(x => x.name == name && x.gameObject.activeInHierarchy).Skip(Math.Max(n, 1) - 1).FirstOrDefault();
			if (t == null) return null;
		}
		return t?.gameObject;
	}

	static void Tap(string path)
	{
		var go = At(path);
		if (go == null) return;
		// the click goes to the nearest object up the hierarchy that handles it, as Unity's event system does
		for (var t = go.transform; t != null; t = t.parent)
		{
			var handlers = t.GetComponents<IPointerClickHandler>();
			if (handlers.Length == 0) continue;
			// Every click handler on that one object gets the click; objects further up get none.
			foreach (var h in handlers) h.OnPointerClick(new PointerEventData(EventSystem.current));
			return;
		}
		Console.WriteLine("! nothing to tap at " + path);
	}

	static void TypeText(string path, string text)
	{
		var go = At(path);
		if (go == null) return;
		var field = go.GetComponent<InputField>();
		if (field == null) { Console.WriteLine("! no InputField at " + path); return; }
		field.text = text;
		// Listeners on onEndEdit get the text as if editing had just ended.
		field.onEndEdit.Invoke(text);
	}

	// an OnGUI button of the last frame, pressed in the next one
	static void Press(string label)
	{
		// Checked against the buttons drawn in the last frame, before the press is queued.
		if (!GUILayout.drawn.Any(b => b.Value == label)) Console.WriteLine("! no OnGUI button " + label);
		else GUILayout.Press(label);
	}

	// a finger's drag as Unity's event system delivers it: down on FROM, held a moment, enter on TO, up to the object that took the down;
	// Input.touches holds the touch until the frame after the release
	static void Drag(string from, string to)
	{
		GameObject a = At(from), b = At(to);
		if (a == null || b == null) return;
		var data = new PointerEventData(EventSystem.current) { position = a.transform.position };
		Input.touches = new[] { new Touch { position = data.position, phase = TouchPhase.Began } };
		var pressed = Handler<IPointerDownHandler>(a);
		pressed?.OnPointerDown(data);
		// Holds the press for 15 frames, a quarter second at 60 fps.
		for (int i = 0; i < 15; i++) PlayerLoop.RunFrame(FrameTime);
		data.position = b.transform.position;
		Input.touches = new[] { new Touch { position = data.position, phase = TouchPhase.Moved } };
		Handler<IPointerEnterHandler>(b)?.OnPointerEnter(data);
		(pressed as IPointerUpHandler ?? Handler<IPointerUpHandler>(a))?.OnPointerUp(data);
		PlayerLoop.RunFrame(FrameTime);
		// After one frame in the Moved phase the touch list is emptied.
		Input.touches = new Touch[0];
	}

	// the nearest handler up the hierarchy, as Unity's event system finds it
	static T Handler<T>(GameObject go) where T : class
	{
		for (var t = go.transform; t != null; t = t.parent)
		{
			var handler = t.GetComponent<T>();
			if (handler != null) return handler;
		}
		return null;
	}

	// the shown forms (the nearest GUI form up, else the root) with their visible Texts as "path: text"; tappable ones marked with *
	static void PrintScreen()
	{
		var groups = new List<KeyValuePair<Transform, StringBuilder>>();
		foreach (var text in UnityEngine.Object.FindObjectsOfType<Text>())
		{
			if (!text.enabled || string.IsNullOrEmpty(text.text)) continue;
			var owner = text.GetComponentInParent<GUIFormBase>()?.transform ?? text.transform.root;
			// Groups keep the order in which their first Text was found.
			var group = groups.FirstOrDefault(g => g.Key == owner).Value;
			if (group == null) groups.Add(new KeyValuePair<Transform, StringBuilder>(owner, group = new StringBuilder()));
			// Marked tappable when the Text or any parent handles clicks, as Tap would reach it.
			bool tappable = text.GetComponentInParent<IPointerClickHandler>() != null;
			group.Append(tappable ? "  * " : "    ").Append(PathOf(text.transform, owner)).Append(": ").AppendLine(text.text.Replace("\n", " "));
		}
		var sb = new StringBuilder();
		foreach (var g in groups)
		{
			var form = g.Key.GetComponent<GUIFormBase>();
			sb.Append(form != null ? "[" + form.GetDBItem<DBItem>()?.name + "] " : "").AppendLine(PathOf(g.Key, null)).Append(g.Value);
		}
		foreach (var g in GUILayout.drawn.GroupBy(b => b.Key))
			sb.Append("(OnGUI) ").AppendLine(PathOf(g.Key.transform, null)).Append(string.Concat(g.Select(b => "  > " + b.Value + "\n")));
		Console.Write(sb.Length == 0 ? "(no visible texts)\n" : sb.ToString());
		// then the AudioSources sounding: object, clip, volume
		Console.WriteLine("Audio playing:");
		foreach (var a in UnityEngine.Object.FindObjectsOfType<AudioSource>().Where(a => a.isActiveAndEnabled))
		{
			if (a.isPlaying) Console.WriteLine("    " + PathOf(a.transform, null) + ": " + a.clip.name + " " + a.volume.ToString("0.00", System.Globalization.CultureInfo.InvariantCulture));
			if (a.oneShot != null) Console.WriteLine("    " + PathOf(a.transform, null) + ": " + a.oneShot.name + " " + a.oneShotVolume.ToString("0.00", System.Globalization.CultureInfo.InvariantCulture));
		}
	}

	static string PathOf(Transform t, Transform above)
	{
		var path = "";
		for (; t != null && t != above; t = t.parent)
		{
			// Numbered like Resolve reads it: 1-based among active siblings of the same name, with
			// a suffix only when there are two or more.
			var same = t.parent == null ? new Transform[0] : t.parent.Cast<Transform>().Where(x => x.name == t.name && x.gameObject.activeInHierarchy).ToArray();
			var name = same.Length > 1 ? t.name + "#" + (Array.IndexOf(same, t) + 1) : t.name;
			path = path.Length == 0 ? name : name + "/" + path;
		}
		// "." when t is already the stop transform.
		return path.Length == 0 ? "." : path;
	}
}
