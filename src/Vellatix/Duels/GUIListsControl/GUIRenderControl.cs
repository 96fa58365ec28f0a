/*
 * Each enabled instance adds its Canvas to one list shared by all instances and removes it when
 * disabled, and the static Hide and Show switch canvas.enabled on every registered canvas at once.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Vellatix.Duels
{
	[RequireComponent(typeof(Canvas))]
	public class GUIRenderControl : MonoBehaviour {
		private Canvas _canvas;

		/// <summary>
		/// Turning a canvas off through Hide doesn't disable this component, so the canvas stays
		/// registered and a later Show turns it back on.
		/// </summary>
		private static List<Canvas> _canvases = new List<Canvas>();

		private static void Register(Canvas canvas) {
			// The Contains check keeps each canvas in the list once, even if enabling repeats.
			if (!_canvases.Contains(canvas)) {
				_canvases.Add(canvas);
			}
		}

		private static void Unregister(Canvas canvas) {
			if (_canvases.Contains(canvas)) {
				_canvases.Remove(canvas);
			}
		}

		public static void Hide() {
			_canvases.ForEach((canvas) => {
				canvas.enabled = false;
			});
		}

		public static void Show() {
			_canvases.ForEach((canvas) => {
				canvas.enabled = true;
			});
		}

		void Awake()
		{
			// Cached in Awake, which runs before OnEnable, so Register never receives an unset
			// canvas.
			_canvas = GetComponent<Canvas>();
		}

		void OnEnable() {
			Register(_canvas);
		}

		void OnDisable() {
			Unregister(_canvas);
		}
	}
}
