/*
 * Lets a view raise serialized message delegates: the _onShow list is invoked when the view is
 * shown and the _onHide list when it is hidden.
 */
using UnityEngine;

namespace Vellatix.Dirt
{
    public class GUIViewEvents : GUIView
    {
        [SerializeField, MessageDelegateSettings(null)]
        private MessageDelegate[] _onShow;

        [SerializeField, MessageDelegateSettings(null)]
        private MessageDelegate[] _onHide;

        protected override void OnShow()
        {
            _onShow.Invoke();
        }

        protected override void OnHide()
        {
            _onHide.Invoke();
        }
    }
}
