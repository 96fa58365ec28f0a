/*
 * Form backed by a Canvas that falls back to the main camera when no world camera is assigned, and
 * closes with forced options by default.
 */
using UnityEngine;

namespace Vellatix {
    [RequireComponent(typeof(Canvas))]
    public class GUICustomCanvas : GUIForm<GUICustomCanvasInfo> {

        void Awake() {
            var canvas = GetComponent<Canvas>();
            if (canvas.worldCamera == null) {
                canvas.worldCamera = Camera.main;
            }
        }
        
        protected override ShowOptions GetDefaultCloseOptions() {
            return ShowOptions.Force;
        }
    }
}
