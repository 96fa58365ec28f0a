/*
 * Collects the GUIView components beneath this object that belong to it rather than to a nested
 * group, sorts them by priority and makes itself their parent. Collection runs in Awake and again
 * before every dispatch. A non-dynamic group collects once; a dynamic group rebuilds the list each
 * time, after first releasing the views it held. Dispatch skips destroyed views, filters by view
 * type, has each view check its initialisation and then runs the action, which is how RefreshViews
 * calls Refresh.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Vellatix
{
    public class GUIGroupViews : GUIBehaviour
    {
        [SerializeField]
        private bool _dynamicGroup;

        private readonly List< GUIView > _views = new List< GUIView >( 5 );

        private bool _inited;

        public GUIGroupViews()
        {
        }

        public IEnumerable< GUIView > views
        {
            get { return _views.AsReadOnly(); }
        }

        public override bool sourceEnabled
        {
            get { return true; }
        }

        protected bool dynamicGroup
        {
            get { return _dynamicGroup; }
        }

        private void Awake()
        {
            InitGroup();
        }

        private void InitGroup()
        {
            // A dynamic group falls through here on every call, so views added or removed since
            // the last pass are picked up.
            if ( _inited && (!_dynamicGroup) )
            {
                return;
            }

            foreach ( var view in _views )
            {
                view.parent = null;
            }

            _views.Clear();
            GetComponentsInChildren( true, _views );
            // Drops views whose nearest enclosing GUIGroupViews is a different, nested group.
            _views.RemoveAll( v => !IsParent( v.gameObject ) );
            _views.Sort( v => v.priority );

            foreach ( var view in _views )
            {
                view.parent = this;
            }

            Init();
            _inited = true;
        }

        protected virtual void Init()
        {
        }

        protected void SendMessageToViews( Action< GUIView > action )
        {
            SendMessageToViews< GUIView >( action );
        }

        protected void SendMessageToViews< T >( Action< T > action ) where T : GUIView
        {
            InitGroup();
            foreach ( var view in _views.Where(ObjectUtils.IsAlive).SelectOfType<T>() )
            {
                view.CheckInit( true );
                action.Invoke( view );
            }
        }

        public void RefreshViews()
        {
            SendMessageToViews( v =>
                                {
                                    v.Refresh();
                                } );
        }

        public bool IsParent(GameObject go)
        {
            var group = GameObjectUtils.GetComponentInParent< GUIGroupViews >( go, true );
            return group == this;
        }
    }
}
