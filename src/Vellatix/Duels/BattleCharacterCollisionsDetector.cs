/*
 * Relays Unity's trigger enter, exit and stay callbacks, with the other collider, to message
 * delegate lists set in the inspector.
 */
using UnityEngine;

namespace Vellatix.Duels
{
	public class BattleCharacterCollisionsDetector : MonoBehaviour
	{
		[SerializeField]
		[MessageDelegateSettings(typeof(Collider))]
		private MessageDelegate[] _triggerEnterMessages;
		[SerializeField]
		[MessageDelegateSettings(typeof(Collider))]
		private MessageDelegate[] _triggerExitMessages;
		[SerializeField]
		[MessageDelegateSettings(typeof(Collider))]
		private MessageDelegate[] _triggetStayMessages;

		/// <summary>
		/// Unity calls these only when one of the colliders is a trigger and a Rigidbody is
		/// involved.
		/// </summary>
		private void OnTriggerEnter(Collider other)
		{
			_triggerEnterMessages.TryInvoke(other);
		}

		private void OnTriggerExit(Collider other)
		{
			_triggerExitMessages.TryInvoke(other);
		}

		private void OnTriggerStay(Collider other)
		{
			_triggetStayMessages.TryInvoke(other);
		}
	}
}
