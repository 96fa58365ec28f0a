/*
 * Shows one frame at a time and keeps a stack of opened frames, so hiding the current frame brings
 * back the one below with its saved view state. StartShow either refreshes the frame already
 * current, rejects the request while another frame is in transition, or pushes or rewinds the
 * stack before running C_Show. C_Show stops and hides the previous frame, creates the form if
 * needed and plays its effects; C_Hide hides a frame and, if it was current, shows the stack top
 * again. Per-frame runtime data lives in ElementData entries built in Init.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Vellatix.Json;
using UnityEngine;

namespace Vellatix
{
    public class GUIFrames : GUIModule<GUIFrameInfo>
    {
        /// <summary>
        /// One stack entry: the frame's info, the arguments last used to show it, and view data
        /// saved on hide and loaded on restore.
        /// </summary>
        private class StackElement
        {
            public GUIFrameInfo info;
            public object[] args;
            public readonly Hash data = new Hash();
        }

        public new static GUIFrames instance
        {
            get { return (GUIFrames)GUIModule<GUIFrameInfo>.instance; }
        }

        /// <summary>
        /// Built once in Init for every frame item in the database; the other methods rely on Init
        /// having run.
        /// </summary>
        private Dictionary<GUIFrameInfo, ElementData> _frames;

        /// <summary>
        /// Bottom to top; the last element is the frame shown again when the current one is hidden.
        /// </summary>
        private readonly List<StackElement> _stack = new List<StackElement>();

        /// <summary>
        /// Set to the new frame at the start of C_Show, before the old one has finished hiding.
        /// </summary>
        private ElementData _current;

        protected override void Init()
        {
            _frames = DB.GetItems<GUIFrameInfo>().ToDictionary(k => k, v => new ElementData { item = v });
        }

        protected override ElementData GetElementData(GUIFrameInfo item)
        {
            return _frames.GetValue(item);
        }

        public GUIFrameInfo GetCurrentFrameInfo()
        {
            return _current != null ? _current.item : null;
        }

        public GUIFrame GetCurrentFrame()
        {
            return _current != null ? _current.GetComponent<GUIFrame>() : null;
        }

        public bool InProcess()
        {
            return _frames.Values.Any(d => d.inProcess);
        }

        public bool ContainsInStack(GUIFrameInfo info)
        {
            return _stack.Any(e => e.info == info);
        }

        public void ClearStack()
        {
            _stack.Clear();
        }

        protected override Coroutine StartShow(ShowData data)
        {
            var elementData = _frames.GetValue(data.item);
            // Showing the frame that is already current and ready only refreshes its parameters
            // and views; the stack and effects are left alone.
            if (elementData == _current && elementData.isReady)
            {
                var form = elementData.GetComponent<GUIFrame>();
                form.SetViewsParams(data.args);
                form.RefreshViews();
                return null;
            }
            // A frame still showing or hiding blocks a new show unless Force is set.
            if (InProcess() && !data.options.IsFlag(ShowOptions.Force))
            {
                Debug.LogError(data.item + " not showed: other frame in process");
                return null;
            }

            // A frame already in the stack drops everything above it, so showing it acts like
            // going back: stack A, B, C and a show of A leaves only A.
            var index = _stack.FindIndex(e => e.info == data.item);
            var restore = index >= 0;
            StackElement element;
            if (restore)
            {
                element = _stack[index];
                _stack.RemoveRange(index + 1, _stack.Count - index - 1);
                // Null or empty args keep the arguments stored from the earlier show.
                if (data.args != null && data.args.Length > 0)
                    element.args = data.args;
            }
            else
            {
                element = new StackElement { info = data.item, args = data.args };
                _stack.Add(element);
            }
            return StartCoroutine(C_Show(data, element, restore));
        }

        private IEnumerator C_Show(ShowData showData, StackElement element, bool restore)
        {
            var info = showData.item;
            var elementData = _frames.GetValue(info);
            var prev = _current;
            if (prev != null)
                prev.Stop();
            elementData.Stop();
            elementData.showData = showData;
            elementData.state = GUIModuleState.Showing;
            // Switching here means GetCurrentFrame and the refresh check in StartShow already see
            // the new frame while the old one hides.
            _current = elementData;

            // Skipped when re-showing the same frame or when the previous form was already
            // destroyed.
            if (prev != null && prev != elementData && prev.component != null)
                yield return C_HideForm(prev, showData.options);

            InvokeBeforeShow(info);

            var form = elementData.GetComponent<GUIFrame>();
            // Created on the first show and after every hide, since C_HideForm destroys the
            // instance.
            if (form == null)
            {
                form = CreateInstance<GUIFrame>(info);
                elementData.component = form;
            }
            // Saved view data is loaded before parameters are applied.
            if (restore)
                form.LoadViewsData(element.data);
            form.SetViewsParams(element.args);
            form.ShowViews();

            if (showData.options.IsFlag(ShowOptions.ShowImmediate))
                form.ShowEffectsImmediate();
            else
            {
                var coroutine = form.ShowEffects();
                if (coroutine != null)
                    yield return coroutine;
            }

            // A show marked as stopped during the effects is never marked ready and AfterShow
            // listeners are not called.
            if (showData.stop)
                yield break;

            elementData.Ready();

            InvokeAfterShow(info);
        }

        protected override Coroutine StartHide(ShowData data)
        {
            var elementData = _frames.GetValue(data.item);
            // With no live instance there is nothing to hide, so the request is ignored.
            if (elementData.component == null)
                return null;
            if (elementData.inProcess && !data.options.IsFlag(ShowOptions.Force))
            {
                Debug.LogError(data.item + " in process");
                return null;
            }

            // The frame leaves the stack before hiding, so it is not restored later and its view
            // data is not saved.
            _stack.RemoveAll(e => e.info == data.item);
            elementData.Stop();
            return StartCoroutine(C_Hide(data));
        }

        private IEnumerator C_Hide(ShowData showData)
        {
            var elementData = _frames.GetValue(showData.item);
            // Only hiding the current frame triggers the fallback below.
            var current = elementData == _current;
            if (current)
                _current = null;

            yield return C_HideForm(elementData, showData.options);

            // A still-null current frame means no other show started meanwhile; the stack top is
            // then shown again with restore, e.g. stack A, B with B current: hiding B brings back
            // A with its saved view data.
            if (current && _current == null && _stack.Count > 0)
            {
                var element = _stack[_stack.Count - 1];
                var data = new ShowData { item = element.info, options = showData.options, args = element.args };
                yield return C_Show(data, element, true);
            }
        }

        private IEnumerator C_HideForm(ElementData elementData, ShowOptions options)
        {
            var info = elementData.item;
            var form = elementData.GetComponent<GUIFrame>();
            elementData.state = GUIModuleState.Hiding;

            InvokeBeforeHide(info);

            // Only frames replaced by another show are still in the stack here, so only they keep
            // their view data.
            var element = _stack.Find(e => e.info == info);
            if (element != null)
                form.SaveViewsData(element.data);
            form.HideViews();

            if (options.IsFlag(ShowOptions.HideImmediate))
                form.HideEffectsImmediate();
            else
            {
                var coroutine = form.HideEffects();
                if (coroutine != null)
                    yield return coroutine;
            }

            // The instance is destroyed on every hide, so the next show creates a fresh one and
            // restores views from saved data.
            DestroyInstance(form);
            elementData.Clear(true, false);

            InvokeAfterHide(info);
        }
    }
}
