using UnityEngine;


namespace Vellatix.Duels
{

	/// <summary>
	/// Need to be attached to a gameObject. Play Clip at start and then remove this component.
	/// </summary>
	public class PlayOneShot : MonoBehaviour
	{

		[SerializeField] AudioClip[] _clips;
		
		void Start ()
		{
			SfxQueue.PlayClipAtPoint(_clips, transform.position);
			
			// Removes only this component; the GameObject stays.
			Destroy(this);
		}
	}
}
