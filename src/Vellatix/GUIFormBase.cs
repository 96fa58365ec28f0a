/*
 * Base for a form that groups views and child effects and tracks a show and hide state.
 * ShowEffects and HideEffects check the current state, switch to Showing or Hiding, run every
 * collected GUIFormEffect, and switch to Showed or Hided when done. The Immediate variants do the
 * same within one call. The view methods forward show, hide, parameters and saved data to the
 * views in the group.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Vellatix
{
    public abstract class GUIFormBase : GUIGroupViews
    {
        private GUIFormState _state;

        private bool _effectsInited;

        private readonly List<GUIFormEffect> _effects = new List<GUIFormEffect>(5);

        public event Action stateChanged;

        public GUIFormState state
        {
            get { return _state; }
            private set
            {
                _state = value;
                OnStateChanged();
                OnBehaviourUpdated();
                stateChanged.SafeInvoke();
            }
        }

        public bool showed { get { return _state.IsFlag(GUIFormState.Showed); } }
        public bool hided { get { return _state.IsFlag(GUIFormState.Hided); } }
        public bool showing { get { return _state.IsFlag(GUIFormState.Showing); } }
        public bool hiding { get { return _state.IsFlag(GUIFormState.Hiding); } }

        protected void InitEffects()
        {
            // Effects are collected once, except in a dynamic group, which rescans on every show
            // or hide. Children for which IsParent returns false are dropped.
            if (_effectsInited && dynamicGroup == false)
                return;
            GetComponentsInChildren<GUIFormEffect>(true, _effects);
            _effects.RemoveAll(e => IsParent(e.gameObject) == false);
            _effectsInited = true;
        }

        protected bool CheckState(GUIFormState correctStates)
        {
            // For a disallowed state, the error lists every state flag contained in correctStates,
            // and the calling Pre method returns false so the transition is abandoned.
            if (correctStates.IsFlag(_state))
                return true;
            var requireString = Enum.GetValues(typeof(GUIFormState)).Cast<GUIFormState>().Where(s => correctStates.IsFlag(s)).PrintAll();
            Debug.LogError(string.Format("GUIObject {0} has state {1}, require {2}", name, _state, requireString));
            return false;
        }

        public abstract void CloseWithOptions(ShowOptions options);

        protected virtual void OnStateChanged() {}

        protected virtual ShowOptions GetDefaultCloseOptions()
        {
            return ShowOptions.None;
        }

        public void Close()
        {
            CloseWithOptions(GetDefaultCloseOptions());
        }

        public Coroutine ShowEffects()
        {
            if (PreShowEffects() == false)
                return null;
            // Without effects the state goes straight to Showed and null is returned, so the
            // caller has nothing to wait for.
            if (_effects.Count == 0)
            {
                PostShowEffects();
                return null;
            }
            var tasks = _effects.Select(e => e.Show()).ToArray();
            if (tasks.Length == 0)
            {
                PostShowEffects();
                return null;
            }
            // The effect coroutines are combined into one. PostShowEffects is handed to
            // WaitCoroutine to run after it, so Showed is set once the combined coroutine
            // completes.
            var task = StartCoroutine(tasks.ToIEnumerator());
            return this.WaitCoroutine(task, PostShowEffects);
        }

        public void ShowEffectsImmediate()
        {
            if (PreShowEffects() == false)
                return;
            _effects.ForEach(e => e.ShowImmediate());
            PostShowEffects();
        }
        
        private bool PreShowEffects()
        {
            // Showing is allowed only from Hided or Hiding, so a hide can be reversed midway.
            if (CheckState(GUIFormState.Hided | GUIFormState.Hiding) == false)
                return false;
            InitEffects();
            state = GUIFormState.Showing;
            return true;
        }

        private void PostShowEffects()
        {
            state = GUIFormState.Showed;
        }

        public Coroutine HideEffects()
        {
            if (PreHideEffects() == false)
                return null;
            if (_effects.Count == 0)
            {
                PostHideEffects();
                return null;
            }
            var tasks = _effects.Select(e => e.Hide()).ToArray();
            if (tasks.Length == 0)
            {
                PostHideEffects();
                return null;
            }
            var task = StartCoroutine(tasks.ToIEnumerator());
            return this.WaitCoroutine(task, PostHideEffects);
        }

        public void HideEffectsImmediate()
        {
            if (PreHideEffects() == false)
                return;
            _effects.ForEach(e => e.HideImmediate());
            PostHideEffects();
        }

        private bool PreHideEffects()
        {
            // Hiding is allowed from Showed or Showing, so a show can likewise be reversed.
            if (CheckState(GUIFormState.Showed | GUIFormState.Showing) == false)
                return false;
            InitEffects();
            state = GUIFormState.Hiding;
            return true;
        }

        private void PostHideEffects()
        {
            state = GUIFormState.Hided;
        }

        public void ShowViews()
        {
            SendMessageToViews(v => v.Show());
        }

        public void HideViews()
        {
            SendMessageToViews(v => v.Hide());
        }

        public void SetViewsParams(object[] args)
        {
            // Null or empty args are not forwarded to the views.
            if (args == null || args.Length == 0)
                return;
            SendMessageToViews(v => v.OnParams(args));
        }

        public void LoadViewsData(Json.Hash data)
        {
            SendMessageToViews(v => v.OnLoadData(GetViewData(v, data)));
        }

        public void SaveViewsData(Json.Hash data)
        {
            SendMessageToViews(v => v.OnSaveData(GetViewData(v, data)));
        }

        static Json.Hash GetViewData(GUIView view, Json.Hash data)
        {
            // Each view reads and writes the child hash keyed by its GetDataCode, which is created
            // when absent; views with equal codes share one child.
            return data.GetChildOrCreate<Json.Hash>(view.GetDataCode());
        }
    }
}
