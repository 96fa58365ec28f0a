/*
 * GUI module that shows and hides custom canvases described by GUICustomCanvasInfo records from
 * DB, keeping one ElementData per record. StartShow and StartHide check the canvas's current
 * state, then stop the element and start the C_Show or C_Hide coroutine. The show path creates the
 * canvas instance on demand, and the hide path destroys it. Showing hides GUIRenderControl and a
 * completed hide shows it again, and both default to the Force option.
 */
using System.Linq;
namespace Vellatix {
	using System.Collections;
	using System.Collections.Generic;
	using UnityEngine;

	public class GUICustomCanvases : GUIModule<GUICustomCanvasInfo> {

		#region Constants

		public const string DefaultLayerName = "";

		#endregion

		#region Statics

		public static new GUICustomCanvases instance { get { return (GUICustomCanvases)GUIModule<GUICustomCanvasInfo>.instance; } }

		#endregion

		#region Members

		private Dictionary<GUICustomCanvasInfo, ElementData> _canvases;

		#endregion

		#region Methods

		protected override void Init() {
			// One entry per GUICustomCanvasInfo in DB, keyed by the info object itself, with each
			// entry starting without a component.
			_canvases = DB.GetItems<GUICustomCanvasInfo>().ToDictionary(k => k, v => new ElementData { item = v });
		}

		protected override ElementData GetElementData(GUICustomCanvasInfo item) {
			return _canvases.GetValue(item);
		}

		public override ShowOptions GetDefaultShowOptions() {
			return ShowOptions.Force;
		}

		public override ShowOptions GetDefaultHideOptions() {
			return ShowOptions.Force;
		}

		protected override Coroutine StartShow(ShowData data) {
			ElementData elementData = _canvases.GetValue(data.item);
			GUICustomCanvas form = elementData.GetComponent<GUICustomCanvas>();
			// With an existing canvas, a show already in progress is waited on, a canvas that is
			// neither showing nor hiding is left as it is, and one that is hiding is replaced only
			// when Force is set.
			if (form != null) {
				if (form.showing) {
					Debug.LogWarning(data.item + " already showing");
					return form.WaitWhile(s => s.showing);
				}

				if (!form.hiding) {
					Debug.LogWarning(data.item + " already created");
					return null;
				}

				if (!data.options.IsFlag(ShowOptions.Force)) {
					Debug.LogError(data.item + " hiding");
					return null;
				}
			}
			elementData.Stop();
			// The stored showData is the same object whose stop flag C_Show checks after the
			// effects finish.
			elementData.showData = data;
			return StartCoroutine(C_Show(data));
		}

		private IEnumerator C_Show(ShowData showData) {
			Duels.GUIRenderControl.Hide();
			bool showImmediate = showData.options.IsFlag(ShowOptions.ShowImmediate);
			GUICustomCanvasInfo info = showData.item;
			object[] args = showData.args;
			ElementData elementData = _canvases.GetValue(info);
			var form = elementData.GetComponent<GUICustomCanvas>();
			if (form == null) {
				form = CreateInstance<GUICustomCanvas>(info);
				elementData.component = form;
			}
			InvokeBeforeShow(info);
			form.SetViewsParams(args);
			form.ShowViews();
			elementData.state = GUIModuleState.Showing;
			if (showImmediate) {
				form.ShowEffectsImmediate();
			} else {
				Coroutine coroutine = form.ShowEffects();
				if (coroutine != null) {
					yield return coroutine;
				}
			}
			// A show stopped while its effects were running leaves the element not ready and
			// raises no AfterShow.
			if (showData.stop) {
				Debug.LogWarning("Stop showing");
				yield break;
			} else {
				elementData.Ready();
			}

			InvokeAfterShow(info);
		}

		protected override Coroutine StartHide(ShowData data) {
			ElementData elementData = _canvases.GetValue(data.item);

			GUICustomCanvas form = elementData.GetComponent<GUICustomCanvas>();
			if (form == null) {
				Debug.LogWarning(data.item + " already destroyed");
				return null;
			}

			// A hide already in progress is waited on, and a canvas that is still showing is
			// hidden only when Force is set.
			if (form.hiding) {
				Debug.LogWarning(data.item + " already hiding");
				return form.WaitWhile(s => s.hiding);
			}

			if (!data.options.IsFlag(ShowOptions.Force) && form.showing) {
				Debug.LogError(data.item + " showing");
				return null;
			}

			elementData.Stop();
			elementData.showData = data;
			return this.StartCoroutine(C_Hide, data);
		}

		private IEnumerator C_Hide(ShowData showData) {
			bool hideImmediate = showData.options.IsFlag(ShowOptions.HideImmediate);
			GUICustomCanvasInfo info = showData.item;
			ElementData elementData = _canvases.GetValue(info);
			elementData.state = GUIModuleState.Hiding;
			GUICustomCanvas form = elementData.GetComponent<GUICustomCanvas>();
			// With no canvas instance there is nothing to hide, so the element is cleared and
			// AfterHide is not raised.
			if (form == null) {
				Debug.LogWarning("No canvas");
				elementData.Clear(true);
				yield break;
			}
			InvokeBeforeHide(info);
			form.HideViews();
			if (hideImmediate) {
				form.HideEffectsImmediate();
			} else {
				Coroutine coroutine = form.HideEffects();
				if (coroutine != null) {
					yield return coroutine;
				}
			}
			// A stopped hide skips destroying the canvas, clearing the element, restoring
			// GUIRenderControl and raising AfterHide.
			if (showData.stop) {
				Debug.LogWarning("Stop hiding");
				yield break;
			}
			DestroyInstance(form);
			elementData.Clear(true);
			Duels.GUIRenderControl.Show();
			InvokeAfterHide(info);
		}

		public IEnumerable<GUICustomCanvas> GetCurrentCustomCanvases() {
			foreach(KeyValuePair<GUICustomCanvasInfo, ElementData> pair in _canvases) {
				ElementData data = pair.Value;
				// Lists only elements that have finished showing and still have a component.
				if (!data.isReady || data.component == null) continue;
				yield return data.GetComponent<GUICustomCanvas>();
			}
		}

		#endregion
	}
}
