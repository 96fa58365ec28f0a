/*
 * Moves a duel character by rigidbody velocity toward or away from a target transform, driven by a
 * MoveDirection state checked every frame in Update. Public calls only switch the state:
 * MoveForward, Damaged, Died and Stop, with Stop also zeroing velocity. DoMove then turns the
 * state into a velocity and sets approached once the distance to the target lands inside the
 * min–max band. Start must run first because it fetches the Rigidbody that every other method
 * uses.
 */
using UnityEngine;

namespace Vellatix.Duels
{
	public class CharacterMovement : MonoBehaviour
	{
		public enum MoveDirection
		{
			None, Forward, Backward, Damaged, Evade, Died
		}

		[SerializeField]
		private MoveDirection _direction;

		[SerializeField]
		private float _evadeSpeed;

		[SerializeField]
		private float _minDistance = 1.2f;

		[SerializeField]
		private float _maxDistance = 1.4f;

		[SerializeField]
		private RaycastDetector _rightDetector;

		[SerializeField]
		private RaycastDetector _leftDetector;

		[SerializeField]
		private RaycastDetector _backDetector;

		[SerializeField]
		private float _dyingTime = 1f;

		[SerializeField]
		private CharacterController _controller;

		[SerializeField]
		private float _moveSpeed;

		private Vector3 _damageForce = Vector3.zero;

		private float _diedTime;

		/// <summary>
		/// True only after a forward or backward move has stopped in range; it is cleared whenever
		/// the distance leaves the band from _minDistance to _maxDistance.
		/// </summary>
		public bool approached { get; private set; }

		public bool canMoveLeft
		{
			get
			{
				return _leftDetector.CanMove();
			}
		}

		public bool canMoveRight
		{
			get
			{
				return _rightDetector.CanMove();
			}
		}

		public bool canMoveBack
		{
			get
			{
				return _backDetector.CanMove();
			}
		}

		private void Start()
		{
			approached = false;
			_rigidbody = GetComponent<Rigidbody>();
		}

		private void Update()
		{
			DoMove();
			DoEvade();
		}

		public void Stop()
		{
			_direction = MoveDirection.None;
			_rigidbody.velocity = Vector3.zero;
		}

		public void MoveForward()
		{
			// A forward order is ignored while hurt, evading or dead; only Stop, or a missing
			// target, returns the state to None.
			if (_direction == MoveDirection.Damaged || _direction == MoveDirection.Evade || _direction == MoveDirection.Died)
			{
				return;
			}
			approached = false;
			_direction = MoveDirection.Forward;
		}

		public void Damaged()
		{
			approached = false;
			_direction = MoveDirection.Damaged;
		}

		public void Died()
		{
			_diedTime = Time.time;
			_direction = MoveDirection.Died;
		}

		public void Evade()
		{
			_direction = MoveDirection.Evade;
			bool goRight = Random.value >= 0.5;
			if (goRight)
			{
				if (canMoveRight)
				{
				}
			}
			else if (canMoveLeft)
			{
			}
		}

		private Vector3 _prevTargetPosition;

		private Vector3 _startPosition;

		private float _startTime;

		public Transform target;

		private Rigidbody _rigidbody;

		private Vector3 GetTargetPoint(Vector3 targetPosition)
		{
			Vector3 position = transform.position;
			float y = transform.position.y;
			if (_prevTargetPosition != targetPosition)
			{
				_startPosition = transform.position;
				_prevTargetPosition = targetPosition;
				_startTime = Time.time;
			}
			float progress = (Time.time - _startTime + Time.deltaTime) * _moveSpeed / Vector3.Distance(_startPosition, new Vector3(_prevTargetPosition.x, y, _prevTargetPosition.z));
			position = Vector3.Lerp(_startPosition, _prevTargetPosition, progress);
			position = new Vector3(position.x, y, position.z);
			return position;
		}

		private void DoMove()
		{
			// Angular velocity is zeroed every frame, before any of the early returns below.
			_rigidbody.angularVelocity = Vector3.zero;
			if (target == null)
			{
				_direction = MoveDirection.None;
				_rigidbody.velocity = Vector3.zero;
				return;
			}
			float distance = Vector3.Distance(target.transform.position, transform.position);
			if (_minDistance > distance || _maxDistance < distance)
			{
				approached = false;
			}
			if (_direction == MoveDirection.None)
			{
				_rigidbody.velocity = Vector3.zero;
				return;
			}
			if (target == null)
			{
				return;
			}
			if (_direction == MoveDirection.Died)
			{
				// Backward drift fades linearly over _dyingTime: with 1 second, half a second
				// after Died the factor is 0.5 and the speed is 2.5; after that it stays at 0.
				float fade = 1f - (Time.time - _diedTime) / _dyingTime;
				fade = ((!(fade > 0f)) ? 0f : fade);
				_rigidbody.velocity = transform.forward * -5f * fade;
			}
			else if (_direction == MoveDirection.Damaged)
			{
				_rigidbody.velocity = transform.forward * Random.Range(-5, -10);
			}
			else if (_direction == MoveDirection.Forward)
			{
				// Advances while farther than _maxDistance; once within it, Stop sets None, so
				// later frames hold still and approached stays true.
				if (distance > _maxDistance)
				{
					transform.LookAt(target);
					_rigidbody.velocity = transform.forward * _moveSpeed;
					approached = false;
				}
				else
				{
					Stop();
					approached = true;
				}
			}
			else if (_direction == MoveDirection.Backward)
			{
				// Mirror of Forward: backs away while closer than _minDistance, then stops in
				// range.
				if (distance < _minDistance)
				{
					transform.LookAt(target);
					_rigidbody.velocity = transform.forward * -_moveSpeed;
					approached = false;
				}
				else
				{
					Stop();
					approached = true;
				}
			}
		}

		private void DoEvade()
		{
			if (_direction == MoveDirection.Evade)
			{
			}
		}
	}
}
