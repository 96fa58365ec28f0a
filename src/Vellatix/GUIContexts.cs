/*
 * Keeps the shown context forms in step with a requested list. Init builds one ElementData per
 * database GUIContextInfo. SetContexts walks that table and calls the module's Show or Hide, which
 * reach C_Show and C_Hide through StartShow and StartHide. Both coroutines move the shared
 * ElementData state, create or destroy the GUIContext instance, and play its views and effects.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Vellatix
{
    public class GUIContexts : GUIModule<GUIContextInfo>
    {
        private Dictionary<GUIContextInfo, ElementData> _contexts;

        public static GUIContexts instance { get { return (GUIContexts)GUIModule<GUIContextInfo>.instance; } }

        protected override void Init()
        {
            _contexts = DB.GetItems<GUIContextInfo>().ToDictionary(k => k, v =>
            {
                var item = new ElementData();
                item.item = v;
                return item;
            });
        }

        protected override ElementData GetElementData(GUIContextInfo item)
        {
            return _contexts.GetValue(item);
        }

        /// <summary>
        /// The loop runs over the known table, not over the argument, so every known context is
        /// either added or removed and unknown entries in contexts are ignored. For example, with A
        /// and B known, SetContexts([A]) adds A and removes B.
        /// </summary>
        public void SetContexts(GUIContextInfo[] contexts, ShowOptions options)
        {
            foreach (var kv in _contexts)
            {
                var context = kv.Key;
                bool contain = contexts.Contains(context);
                if (contain)
                    AddContext(context, options);
                else
                    RemoveContext(context, options);
            }
        }

        private void AddContext(GUIContextInfo item, ShowOptions options)
        {
            var data = _contexts.GetValue(item);
            // A context that is ready or showing only gets its views refreshed. Any other state,
            // including hiding, stops the element's current work and shows the context again.
            if (data.isReady || data.isShowing)
            {
                data.component.RefreshViews();
                return;
            }
            data.Stop();
            Show(item, options);
        }

        private void RemoveContext(GUIContextInfo item, ShowOptions options)
        {
            var data = _contexts.GetValue(item);
            // The context is clean or already hiding, so a repeated removal does not restart the
            // hide.
            if (data.isClean || data.isHiding)
                return;
            data.Stop();
            Hide(item, options);
        }

        protected override Coroutine StartShow(ShowData data)
        {
            return this.StartCoroutine(C_Show, data);
        }

        IEnumerator C_Show(ShowData showData)
        {
            var showImmediate = showData.options.IsFlag(ShowOptions.ShowImmediate);
            var info = showData.item;
            var args = showData.args;
            var elementData = _contexts.GetValue(info);
            // The instance is created lazily on the first show and kept until C_Hide destroys it.
            var form = elementData.GetComponent<GUIContext>();
            if (form == null)
            {
                form = CreateInstance<GUIContext>(info);
                elementData.component = form;
            }
            elementData.state = GUIModuleState.Showing;
            if (form.showed == false)
            {
                form.SetViewsParams(args);
                form.ShowViews();
                if (showImmediate) {
                    form.ShowEffectsImmediate();
                }
                else
                {
                    var effectsTask = form.ShowEffects();
                    if (effectsTask != null)
                        yield return effectsTask;
                }
            }
            // A show that was stopped leaves the element in Showing instead of marking it ready.
            if (showData.stop)
                yield break;
            elementData.Ready();
        }

        protected override Coroutine StartHide(ShowData data)
        {
            return this.StartCoroutine(C_Hide, data);
        }

        IEnumerator C_Hide(ShowData showData)
        {
            var hideImmediate = showData.options.IsFlag(ShowOptions.HideImmediate);
            var info = showData.item;
            var elementData = _contexts.GetValue(info);
            elementData.state = GUIModuleState.Hiding;
            var form = elementData.GetComponent<GUIContext>();
            // No instance was ever created, so the element is cleared straight away.
            if (form == null)
            {
                elementData.Clear(true);
                yield break;
            }
            if (form.hided == false)
            {
                form.HideViews();
                if (hideImmediate) {
                    form.HideEffectsImmediate();
                }
                else
                {
                    var effectsTask = form.HideEffects();
                    if (effectsTask != null)
                        yield return effectsTask;
                }
            }
            // The instance is destroyed even when the hide was stopped; only the final Clear is
            // skipped.
            DestroyInstance(form);
            if (showData.stop)
                yield break;
            elementData.Clear(true);
        }
    }
}
