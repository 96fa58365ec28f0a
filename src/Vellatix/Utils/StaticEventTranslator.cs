using UnityEngine;

namespace Vellatix
{
	/// <summary>
	/// Component that relays a StaticEventDelegate to its MessageDelegate list. Send is registered
	/// as a receiver only while the component is enabled, and each event invokes every listed
	/// message.
	/// </summary>
	public class StaticEventTranslator : MonoBehaviour
	{
		[SerializeField]
		StaticEventDelegate	_event;
		
		[SerializeField]
		[MessageDelegateSettings]
		MessageDelegate[]	_messages;

		void Awake()
		{
			// Initializing in Awake ensures the event is ready before OnEnable first registers
			// Send.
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
			MessageDelegateUtils.Invoke<MessageDelegate>(_messages);
		}
	}
}
