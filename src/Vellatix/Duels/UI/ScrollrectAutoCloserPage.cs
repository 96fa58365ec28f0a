/*
 * Page marker that raises its selected messages when ScrollrectAutoCloser scrolls to it and its
 * leave messages when it scrolls away; an empty or null list raises nothing.
 */
using System.Linq;
using UnityEngine;

namespace Vellatix.Duels
{
    public class ScrollrectAutoCloserPage : MonoBehaviour
    {
        [SerializeField, MessageDelegateSettings]
        private MessageDelegate[] _selectedMessages;

        [SerializeField, MessageDelegateSettings]
        private MessageDelegate[] _leaveMessages;

        public void Select()
        {
            if (_selectedMessages != null && _selectedMessages.Count() > 0)
            {
                _selectedMessages.TryInvoke();
            }
        }

        public void Leave()
        {
            if (_leaveMessages != null && _leaveMessages.Count() > 0)
            {
                _leaveMessages.TryInvoke();
            }
        }
    }
}
