/*
 * IMGUI menu that shows each active child RuntimeTool as a button; choosing one draws only that
 * tool, with a Back button, until Back is pressed.
 */
using UnityEngine;

namespace Vellatix {

	public class RuntimeTools : MonoBehaviour {

		RuntimeTool _opened;

		void OnGUI () {
			if (_opened != null) {
				if (GUILayout.Button("Back")) {
					_opened = null;
				} else {
					_opened.Show();
				}
				return;
			}

			foreach (var tool in GetComponentsInChildren<RuntimeTool>()) {
				if (GUILayout.Button(tool.GetType().Name)) {
					_opened = tool;
				}
			}
		} // method OnGUI

	} // class RuntimeTools
}
