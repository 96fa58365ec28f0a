/*
 * Runs popups as the GUIModule for GUIPopupInfo. Init creates one ElementData per popup record and
 * indexes the records by layer name. StartShow and StartHide use the existing form's showing and
 * hiding flags to choose between waiting, refusing and proceeding. To proceed, they stop any
 * request still running and start C_Show or C_Hide. Those coroutines drive the form's views and
 * effects, move the state through Showing to Ready or through Hiding to None, and raise the before
 * and after events. Hiding returns the form to the pool, and both directions default to Force.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Vellatix;
using UnityEngine;

namespace Vellatix
{
    public class GUIPopups : GUIModule<GUIPopupInfo>
    {
        public new static GUIPopups instance
        {
            get
            {
                return (GUIPopups)GUIModule<GUIPopupInfo>.instance;
            }
        }

        public const string DefaultLayerName = "";

        private Dictionary<GUIPopupInfo, ElementData> _popups;
        private Dictionary<string, GUIPopupInfo[]> _popupsByLayer = new Dictionary<string, GUIPopupInfo[]>();

        [SerializeField]
        private bool _logWarning = false;


        /// <summary>
        /// Every GUIPopupInfo gets an ElementData up front. The layer index maps each layer's name
        /// to its popups and maps string.Empty to popups with no layer. ToDictionary and Add throw
        /// ArgumentException on a repeated item or name.
        /// </summary>
        protected override void Init()
        {
            _popups = DB.GetItems<GUIPopupInfo>().ToDictionary(k => k, v => new ElementData { item = v });
            foreach(var layer in DB.GetItems<GUILayerInfo>())
            {
                _popupsByLayer.Add(layer.name, DB.GetItems<GUIPopupInfo>().Where(i => i.layer == layer).ToArray());
            }

            _popupsByLayer.Add(string.Empty, DB.GetItems<GUIPopupInfo>().Where(i => i.layer == null).ToArray());
        }

        protected override ElementData GetElementData(GUIPopupInfo item)
        {
            return _popups.GetValue(item);
        }


        public override ShowOptions GetDefaultShowOptions()
        {
            return ShowOptions.Force;
        }

        public override ShowOptions GetDefaultHideOptions()
        {
            return ShowOptions.Force;
        }

        /// <summary>
        /// Cases, read from the form's own flags: if it is showing, return a wait on it. If it
        /// exists but is neither showing nor hiding, it is already up, so return null. If it is
        /// hiding, refuse unless Force is set; with Force, the show takes over the hide. With no
        /// form, start fresh.
        /// </summary>
        protected override Coroutine StartShow(ShowData data)
        {
            var elementData = _popups.GetValue(data.item);
            var component = elementData.GetComponent<GUIPopup>();
            if(component != null)
            {
                if(component.showing)
                {
                    LogWarning(data.item + " already showing");
                    return component.WaitWhile(s => s.showing, null);
                }
                else if(!component.hiding)
                {
                    LogWarning(data.item + " already created");
                    return null;
                }
                else if(!data.options.IsFlag(ShowOptions.Force))
                {
                    Debug.LogError(data.item + " hiding");
                    return null;
                }
            }


            // Stop comes before the new request is stored, so a superseded coroutine sees stop and
            // quits instead of recycling a form this request will reuse.
            elementData.Stop();
            elementData.showData = data;
            return this.StartCoroutine(C_Show(data));
        }

        private IEnumerator C_Show(ShowData showData)
        {
            var showImmediate = showData.options.IsFlag(ShowOptions.ShowImmediate);
            var info = showData.item;
            var args = showData.args;
            var elementData = _popups.GetValue(info);
            var form = elementData.GetComponent<GUIPopup>();
            // A form left behind by an interrupted hide is still attached here and is reused
            // rather than taken anew from the pool.
            if(form == null)
            {
                form = CreateInstance<GUIPopup>(info);
                elementData.component = form;
            }

            InvokeBeforeShow(info);

            form.SetViewsParams(args);
            form.ShowViews();
            elementData.state = GUIModuleState.Showing;

            if(showImmediate)
                form.ShowEffectsImmediate();
            else
            {
                var coroutine = form.ShowEffects();
                if(coroutine != null)
                    yield return coroutine;
            }

            // A newer request has taken over, so the state and the afterShow event are left to it.
            if(showData.stop)
            {
                LogWarning("Stop showing");
                yield break;
            }


            elementData.Ready();

            InvokeAfterShow(info);
        }

        /// <summary>
        /// If there is no form, there is nothing to hide. If it is hiding, return a wait on it. If
        /// it is showing without Force, refuse. The default hide options are Force, so Hide(item)
        /// interrupts a show in progress.
        /// </summary>
        protected override Coroutine StartHide(ShowData data)
        {
            var elementData = _popups.GetValue(data.item);
            var component = elementData.GetComponent<GUIPopup>();
            if(component == null)
            {
                LogWarning(data.item + " already destroyed");
                return null;
            }
            else if(component.hiding)
            {
                LogWarning(data.item + " already hiding");
                return component.WaitWhile(s => s.hiding, null);
            }
            else if(!data.options.IsFlag(ShowOptions.Force) && component.showing)
            {
                Debug.LogError(data.item + " showing");
                return null;
            }


            elementData.Stop();
            elementData.showData = data;
            return this.StartCoroutine(C_Hide, data);
        }

        private IEnumerator C_Hide(ShowData showData)
        {
            var hideImmediate = showData.options.IsFlag(ShowOptions.HideImmediate);
            var info = showData.item;
            var elementData = _popups.GetValue(info);
            // State becomes Hiding before the form check, so even the no-form path ends in Clear,
            // which returns it to None.
            elementData.state = GUIModuleState.Hiding;

            var form = elementData.GetComponent<GUIPopup>();
            if(form == null)
            {
                LogWarning("No popup");
                elementData.Clear(true, false);
                yield break;
            }

            InvokeBeforeHide(info);

            form.HideViews();

            if(hideImmediate)
                form.HideEffectsImmediate();
            else
            {
                var coroutine = form.HideEffects();
                if(coroutine != null)
                    yield return coroutine;
            }

            if(showData.stop)
            {
                LogWarning("Stop hiding");
                yield break;
            }


            // Only a hide that nobody interrupted recycles the form and resets the element to
            // None. The item stays set, and afterHide fires last.
            DestroyInstance(form);
            elementData.Clear(true, false);

            InvokeAfterHide(info);
        }

        /// <summary>
        /// Lazy: it yields only Ready elements that hold a form, in _popups enumeration order.
        /// </summary>
        public IEnumerable<GUIPopup> GetCurrentPopups()
        {
            foreach(var pair in _popups)
            {
                var data = pair.Value;
                if(data.isReady && data.component != null)
                    yield return data.GetComponent<GUIPopup>();
            }
        }

        public ReadOnlyCollection<GUIPopupInfo> GetPopups(GUILayerInfo layer)
        {
            return _popupsByLayer.GetValue(layer != null ? layer.name : string.Empty, null).AsReadOnly();
        }

        /// <summary>
        /// Skips popups with forceStayOnScreen. The rest are hidden with ForceHideImmediate, so
        /// each one skips the effects coroutine and overrides any show in progress.
        /// </summary>
        public void HideAll()
        {
            GetCurrentPopups().Where(p => !p.info.forceStayOnScreen).ForEach(p => Hide(p.info, ShowOptions.ForceHideImmediate));
        }

        /// <summary>
        /// Last() takes the final Ready popup in _popups enumeration order and throws
        /// InvalidOperationException when no popup is Ready.
        /// </summary>
        public void HideLast()
        {
            Hide(GetCurrentPopups().Last().info, ShowOptions.ForceHideImmediate);
        }


        /// <summary>
        /// Warnings print only when _logWarning is set on the component, while the Debug.LogError
        /// calls in StartShow and StartHide always print.
        /// </summary>
        private void LogWarning(string message)
        {
            if(_logWarning)
                Debug.LogWarning(message);
        }

        private void LogWarning(string message, UnityEngine.Object obj)
        {
            if(_logWarning)
                Debug.LogWarning(message, obj);
        }

    }
}
