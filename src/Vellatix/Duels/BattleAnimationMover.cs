/*
 * Applies the animator's root motion to the character along world x only, and decides each frame
 * whether that motion is allowed. The trigger callbacks keep the shared state up to date: wall
 * contact comes from RingBorder colliders, and the opponent from colliders on the Player1 or
 * Player2 layers. OnAnimatorMove reads that state, and so does the opponent's own mover through
 * isWalled and isStuck. Start must fill the layer mask before any trigger check, or no opponent is
 * ever detected.
 */
using UnityEngine;

namespace Vellatix.Duels
{
	public class BattleAnimationMover : MonoBehaviour
	{
		[SerializeField]
		private BattleCharacterController _characterController;
		[SerializeField]
		private Animator _animator;
		public Animator animator { get { return _animator; } }
		[SerializeField]
		private bool _mirrored;
		public bool log;

		public bool isWalled { get; private set; }
		public bool isForward;
		public bool canMove;
		private bool _canBackward = true;
		private bool canForward { get { return _opponent == null; } }
		[SerializeField]
		private BattleAnimationMover _opponent;
		public bool isOpponentWalled { get { return _opponent != null && _opponent.isWalled; } }
		public bool isStuck { get { return !canMove && !isForward; } }
		public bool isOpponentStuck { get { return _opponent != null && _opponent.isStuck; } }
		public bool stuckInOppositeWall { get; private set; }
		public bool isAway { get; private set; }
		private int _triggers;

		private int _characterLayerMask;

		private void Start()
		{
			_characterLayerMask = LayerMask.GetMask("Player1", "Player2");
			if(_characterController == null)
			{
				_characterController = GetComponentInParent<BattleCharacterController>();
			}
		}

		public void OnAnimatorMove()
		{
			// Motion counts as forward when its x delta has the same sign as the facing x. With
			// forward.x = -1 and delta.x = -0.02, the ratio is 0.02, so it is forward.
			isForward = _animator.deltaPosition.x / transform.forward.x > 0;
			canMove = false;
			if(isForward)
			{
				if(_opponent == null || !_opponent.isWalled)
				{
					canMove = true;
				}
			}
			else if(!isWalled)
			{
				canMove = true;
			}
			else if(!isForward && _opponent != null && _opponent.isWalled)
			{
				canMove = true;
			}
			else
			{
				var p = transform.localPosition;
				if(p.x / transform.forward.x > 5 && !isForward)
				{
					canMove = true;
				}
				else if(!isForward && _opponent != null)
				{
					var dir = _opponent.transform.position - transform.position;
					if(dir.magnitude < 1.8f)
					{
						canMove = true;
					}
				}
			}
			// When the opponent is pinned against a wall, a 2-unit ray cast forward from 0.3 up
			// checks for a RingBorder ahead. If one is hit, the motion is applied even when
			// canMove is false.
			if(_opponent != null && _opponent.isWalled)
			{
				stuckInOppositeWall = false;
				RaycastHit hit;
				if (Physics.Raycast(transform.position + new Vector3(0, 0.3f, 0),
											transform.forward, out hit, 2) && hit.collider.GetComponentInParent<RingBorder>()) {
					stuckInOppositeWall = true;
				}
			}
			else
			{
				stuckInOppositeWall = false;
			}
			if(canMove || stuckInOppositeWall)
			{
				// Only the x part of the root motion is applied, so animations cannot shift the
				// character vertically or in depth.
				transform.position += new Vector3(_animator.deltaPosition.x, 0, 0);
			}
			// Rotation is applied every frame, even when the position is held.
			transform.forward = _animator.deltaRotation * transform.forward;
		}

		public void CheckTriggerEnter(Collider other)
		{
			if(other.GetComponent<RingBorder>() != null)
			{
				isWalled = true;
			}
			if(GameObjectUtils.InLayer(other.gameObject, _characterLayerMask))
			{
				_opponent = other.GetComponentInParent<BattleAnimationMover>();
			}
		}

		public void CheckTriggerExit(Collider other)
		{
			if(other.GetComponent<RingBorder>() != null)
			{
				isWalled = false;
			}
			if(GameObjectUtils.InLayer(other.gameObject, _characterLayerMask))
			{
				_opponent = null;
			}
		}

		public void CheckTriggerStay(Collider other)
		{
			// While touching an idle, unwalled, living character, the opponent's x root motion is
			// added to this one, so the opponent pushes it along.
			if(_opponent != null && !_characterController.isPerformingAction && !isWalled && _characterController.health > 0)
			{
				transform.position += new Vector3(_opponent.animator.deltaPosition.x, 0, 0);
			}

			// Picks the opponent up again if Enter was missed or Exit cleared it while still
			// overlapping.
			if(_opponent == null && GameObjectUtils.InLayer(other.gameObject, _characterLayerMask))
			{
				_opponent = other.GetComponentInParent<BattleAnimationMover>();
			}
			if(other.GetComponent<RingBorder>() != null)
			{
				isWalled = true;
			}
		}
	}
}
