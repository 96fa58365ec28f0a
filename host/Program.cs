// The start: does Unity's part. Creates the boot object (AppEntryPoint), runs the frame loop at 60 fps and reads
// commands from standard input: tap PATH, type PATH TEXT, screen, wait SECONDS, quit.
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Vellatix;

static class Program
{
	const float FrameTime = 1f / 60f;
	static readonly BlockingCollection<string> _lines = new BlockingCollection<string>();

	static int Main(string[] args)
	{
		PlayerLoop.resourcesPath = Path.Combine(AppContext.BaseDirectory, "Resources");
		CreateBoot();

		var reader = new Thread(() =>
		{
			string line;
			while ((line = Console.In.ReadLine()) != null) _lines.Add(line);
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
			if (waitFrames > 0) waitFrames--;
			else if (_lines.TryTake(out var line))
			{
				var cmd = line.Trim();
				if (cmd == "quit") break;
				if (cmd.StartsWith("wait ")) waitFrames = (int)(float.Parse(cmd.Substring(5), System.Globalization.CultureInfo.InvariantCulture) * 60f);
				else if (cmd.Length > 0) Run(cmd);
			}
			else if (_lines.IsCompleted) break;
			var ahead = frame * FrameTime - clock.Elapsed.TotalSeconds;
			if (ahead > 0) Thread.Sleep(TimeSpan.FromSeconds(ahead));
		}
		Application.Quit();
		return 0;
	}

	// the boot scene: a GameObject holding AppEntryPoint, its fields set before its Awake as a scene would have them
	static void CreateBoot()
	{
		var loadingScreen = UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Boot/LoadingScreen"));
		loadingScreen.name = "LoadingScreen";
		var boot = new GameObject("AppEntryPoint");
		boot.SetActive(false);
		var entry = boot.AddComponent<AppEntryPoint>();
		entry.appModulesPrefab = Resources.Load<GameObject>("Boot/AppModules");
		entry.loadingScreen = loadingScreen;
		boot.SetActive(true);
	}

	static void Run(string cmd)
	{
		var parts = cmd.Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
		try
		{
			switch (parts[0])
			{
				case "tap": Tap(parts.Length > 1 ? string.Join(" ", parts.Skip(1)) : ""); break;
				case "type": TypeText(parts[1], parts.Length > 2 ? parts[2] : ""); break;
				case "screen": PrintScreen(); break;
				default: Console.WriteLine("? commands: tap PATH | type PATH TEXT | screen | wait SECONDS | quit"); break;
			}
		}
		catch (Exception e) { Console.WriteLine("! " + e.Message); }
	}

	static GameObject At(string path)
	{
		var go = GameObject.Find(path.Contains("/") ? path : "/" + path) ?? GameObject.Find(path);
		if (go == null) Console.WriteLine("! no active object at " + path);
		return go;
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
		field.onEndEdit.Invoke(text);
	}

	// the shown objects with a visible Text, as "path: text"; tappable ones marked with *
	static void PrintScreen()
	{
		var sb = new StringBuilder();
		foreach (var text in UnityEngine.Object.FindObjectsOfType<Text>())
		{
			if (!text.enabled || string.IsNullOrEmpty(text.text)) continue;
			var t = text.transform;
			var path = t.name;
			for (var p = t.parent; p != null; p = p.parent) path = p.name + "/" + path;
			bool tappable = text.GetComponentInParent<IPointerClickHandler>() != null;
			sb.Append(tappable ? "* " : "  ").Append(path).Append(": ").AppendLine(text.text.Replace("\n", " "));
		}
		Console.Write(sb.Length == 0 ? "(no visible texts)\n" : sb.ToString());
	}
}
