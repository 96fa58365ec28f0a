/*
 * A view that stores the first argument passed to OnParams and exposes it as item.
 */
using UnityEngine;

namespace Vellatix.Dirt {
    public class GUIViewItemArg : GUIView {
        object _item;

        public object item {
            get { return _item; }
        }

        public override void OnParams(object[] args) {
            _item = args[0];
        }
    }
}
