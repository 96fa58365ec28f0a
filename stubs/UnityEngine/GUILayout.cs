// Stand-in for Unity's immediate-mode GUILayout (OnGUI debug tools): nothing is drawn; the buttons of each frame are recorded and answer the host's press
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GUILayoutOption { }

	public static class GUILayout
	{
		static List<KeyValuePair<MonoBehaviour, string>> _drawing = new List<KeyValuePair<MonoBehaviour, string>>(), _drawn = new List<KeyValuePair<MonoBehaviour, string>>();
		static MonoBehaviour _owner;
		static string _pressed;

		// the buttons drawn in the last frame, each with the behaviour whose OnGUI drew it (a texture button by its texture's name)
		public static KeyValuePair<MonoBehaviour, string>[] drawn { get { return _drawn.ToArray(); } }

		// the button of that label answers true in the next frame's OnGUI
		public static void Press(string label) { _pressed = label; }

		public static bool Button(string text, params GUILayoutOption[] options) { return Draw(text); }
		public static bool Button(Texture image, params GUILayoutOption[] options) { return Draw(image != null ? image.name : ""); }
		public static void BeginHorizontal(params GUILayoutOption[] options) { }
		public static void EndHorizontal() { }
		public static GUILayoutOption Width(float width) { return new GUILayoutOption(); }
		public static GUILayoutOption Height(float height) { return new GUILayoutOption(); }

		static bool Draw(string label)
		{
			_drawing.Add(new KeyValuePair<MonoBehaviour, string>(_owner, label));
			if (_pressed == null || _pressed != label) return false;
			_pressed = null;
			return true;
		}

		// OnGUI once a frame to the active behaviours that have it, as Unity sends it
		internal static void RunOnGUI()
		{
			_drawing.Clear();
			Engine.RunMessage("OnGUI", onEach: mb => _owner = mb);
			_owner = null;
			_pressed = null;
			var last = _drawn;
			_drawn = _drawing;
			_drawing = last;
		}
	}
}
