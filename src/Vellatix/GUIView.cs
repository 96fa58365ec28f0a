/*
 * A view inside a form group. Show and Hide flip the paired _showed and _hided flags, call the
 * OnShow or OnHide hook and report the update. CheckInit lazily resolves the owner's database item
 * from parent. Subclasses override the hooks to react to parameters, saved data and refreshes.
 */
using System;
using UnityEngine;

namespace Vellatix
{
    public abstract class GUIView : GUIBehaviour
    {
        [SerializeField]
        private int _priority;

        [NonSerialized]
        public GUIGroupViews parent;

        /// <summary>
        /// Starts as true so the first Show or Hide resolves the owner; CheckInit then clears it.
        /// </summary>
        private bool _changed = true;

        private bool _showed;

        private bool _hided;

        private DBItem _ownerInfo;

        public int priority
        {
            get { return _priority; }
        }

        public bool showed
        {
            get { return _showed; }
        }

        public bool hided
        {
            get { return _hided; }
        }

        public DBItem ownerInfo
        {
            get { return _ownerInfo; }
        }

        /// <summary>
        /// The behaviour counts as enabled only while the view is shown.
        /// </summary>
        public override bool sourceEnabled
        {
            get { return showed; }
        }

        public void CheckInit(bool force)
        {
            if (_changed == false && force == false)
                return;
            // Without a parent, a warning is logged and ownerInfo keeps its previous value.
            if (parent == null)
            {
                Debug.LogWarning("No GUIObject for view " + name, this);
            }
            else
            {
                _ownerInfo = DBUtils.GetDBItem<DBItem>(parent);
            }

            _changed = false;
        }

        public void Show()
        {
            CheckInit(false);

            // Both flags start false, so the first call of either Show or Hide is accepted.
            // Repeating the same call logs an error and changes nothing.
            if (_showed)
            {
                Debug.LogError("View " + name + " for " + ownerInfo + " already showed");
                return;
            }

            _hided = false;
            _showed = true;
            OnShow();
            OnBehaviourUpdated();
        }

        public void Hide()
        {
            CheckInit(false);

            if (_hided)
            {
                Debug.LogError("View " + name + " for " + ownerInfo + " already hided");
                return;
            }

            _showed = false;
            _hided = true;
            OnHide();
            OnBehaviourUpdated();
        }

        protected virtual void OnShow()
        {
        }

        protected virtual void OnHide()
        {
        }

        public virtual void OnParams(object[] args)
        {
        }

        public virtual void OnLoadData(Json.Hash hash)
        {
        }

        public virtual void OnSaveData(Json.Hash hash)
        {
        }

        public virtual string GetDataCode()
        {
            // Default key for saved data, so sibling views with the same GameObject name share
            // data.
            return gameObject.name;
        }

        public void Refresh()
        {
            OnRefresh();
            OnBehaviourUpdated();
        }

        protected virtual void OnRefresh()
        {
        }

        public T GetOwner<T>() where T : GUIGroupViews
        {
            // This is a hard cast: a parent of another type throws, and a missing parent gives
            // null.
            return (T)parent;
        }

        public T GetOwnerItem<T>() where T : DBItem
        {
            return (T)ownerInfo;
        }

        protected void SendMessageToOwner(Action<GUIGroupViews> action)
        {
            SendMessageToOwner<GUIGroupViews>(action);
        }

        protected void SendMessageToOwner<T>(Action<T> action) where T : GUIGroupViews
        {
            var owner = GetOwner<T>();
            // Without an owner, the action is skipped.
            if (owner != null)
            {
                action(owner);
            }
        }
    }
}
