/*
 * Relays an event to a list of messages while the component is enabled, by subscribing Send in
 * OnEnable and unsubscribing it in OnDisable.
 */
using UnityEngine;

namespace Vellatix
{
    public class EventTranslator : MonoBehaviour
    {
        [SerializeField] EventDelegate _event;
        [SerializeField, MessageDelegateSettings(null)] MessageDelegate[] _messages;

        void Awake()
        {
            // Runs in Awake, so the event is initialised before OnEnable subscribes.
            _event.Initialize();
        }

        void OnEnable()
        {
            _event.AddReceiver(Send);
        }

        void OnDisable()
        {
            _event.RemoveReceiver(Send);
        }

        public void Send()
        {
            _messages.Invoke();
        }
    }
}
