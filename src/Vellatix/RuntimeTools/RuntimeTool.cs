/*
 * Base class for the entries of RuntimeTools; its OnGUI calls Show.
 */
using UnityEngine;

namespace Vellatix {

	public abstract class RuntimeTool : MonoBehaviour {

		public abstract void Show ();

		protected bool Button (string text) {
			return GUILayout.Button(text);
		} // method Button

	} // class RuntimeTool
}
