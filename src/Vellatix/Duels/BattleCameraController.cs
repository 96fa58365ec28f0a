/*
 * Frames the two duelists with a single camera. Start polls each frame until the BattleController
 * singleton has both players and the battle has started. It then caches each player's animator
 * transform and its "CameraPoint" child. LateUpdate only acts on portrait screens. There it
 * centres on the midpoint of the two camera points and offsets sideways along player 1's right by
 * _zoomDistance, which it adjusts so player 1 stays inside a viewport x band. ZoomIn and ZoomOut
 * are timed lerps of _distance, and they share _zoomDistance as their span.
 */
using System.Collections;
using UnityEngine;

namespace Vellatix.Duels
{
	public class BattleCameraController : MonoBehaviour
	{
		[SerializeField]
		private Vector3 _deltaPosition;
		[SerializeField]
		private Vector3 _lookAtDeltaPosition;
		[SerializeField]
		private float _distance;
		[SerializeField]
		private float _maxDistance;
		[SerializeField]
		private float _minDistance;
		[SerializeField]
		private float _zoomSpeed;
		[Header("For vertical aspect")]
		[SerializeField]
		private float _maxPlayerX;
		[SerializeField]
		private float _minPlayerX;
		[SerializeField]
		private float _playerX;
		[SerializeField]
		private float _playerTrueX;
		[Header("For horizontal aspect")]
		[SerializeField]
		private float _minPlayerY;
		[SerializeField]
		private float _maxPlayerY;
		[SerializeField]
		private float _playerY;

		private Vector3 _debugPosition;
		private Transform _playerTarget;
		private Transform _opponentTarget;
		private Camera _camera;
		private Zoom _zoom;
		private float _startTime;
		private float _startDistance;
		private float _zoomDistance;
		private float _time = 2f;
		private Transform _playerCameraPoint;
		private Transform _opponentCameraPoint;
		private float _targetDistance;
		private float _prevFracJourney;
		private Vector3 _center;
		[SerializeField] GUIEffect _cameraDamageEffect;
		[SerializeField] GUIEffect _cameraCritDamageEffect;

		private enum Zoom
		{
			In,
			Out,
		}
		
		/// <summary>
		/// Runs as a coroutine; the camera starts at _minDistance in the zoomed-in state.
		/// </summary>
		protected IEnumerator Start()
		{
			while(Singleton<BattleController>.instance == null ||
					Singleton<BattleController>.instance.player1Controller == null ||
					Singleton<BattleController>.instance.player2Controller == null ||
					!Singleton<BattleController>.instance.battleStarted) {
				yield return null;
			}
			_playerTarget = Singleton<BattleController>.instance.player1Controller.animatorTransform;
			_playerCameraPoint = TransformUtils.GetChildByName(_playerTarget, "CameraPoint");
			_opponentTarget = Singleton<BattleController>.instance.player2Controller.animatorTransform;
			_opponentCameraPoint = TransformUtils.GetChildByName(_opponentTarget, "CameraPoint");
			_camera = GetComponent<Camera>();
			_distance = _minDistance;
			_zoom = Zoom.In;
		}

		private void OnEnable()
		{
			BattleController.DamageDealt += BattleController_DamageDealt;
		}

		private void OnDisable()
		{
			BattleController.DamageDealt -= BattleController_DamageDealt;
		}

		private void LateUpdate()
		{
			// Same guard as Start, so no framing happens before the targets are cached.
			if(Singleton<BattleController>.instance == null ||
					Singleton<BattleController>.instance.player1Controller == null ||
					Singleton<BattleController>.instance.player2Controller == null ||
					!Singleton<BattleController>.instance.battleStarted) {
				return;
			}
			if(isVerticalAspect)
			{
				ZoomVerticalAspect();
			}
		}

		/// <summary>
		/// Portrait means width is less than height; landscape screens get no camera movement here.
		/// </summary>
		private bool isVerticalAspect { get { return Screen.width < Screen.height; } }

		private void ZoomVerticalAspect()
		{
			//Returns if characters isn't spawned.
			if(_playerCameraPoint == null || _opponentCameraPoint == null) return;

			//Calculate middle point of characters.
			_center = (_playerCameraPoint.position + _opponentCameraPoint.position) / 2;
			
			// Clamps first, so the initial zero distance jumps to _minDistance on the first frame.
			if(_zoomDistance < _minDistance)
			{
				_zoomDistance = _minDistance;
			}
			else if(_zoomDistance > _maxDistance)
			{
				_zoomDistance = _maxDistance;
			}

			//Calculate viewport coords of player 1.
			_playerX = _camera.WorldToViewportPoint(_playerCameraPoint.position).x;
			//x = 0 - left side of the screen; x = 1 - right side of the screen.

			if(_playerX < _minPlayerX && _zoomDistance + Time.deltaTime * _zoomSpeed <= _maxDistance)
			{
				_zoomDistance += Time.deltaTime * _zoomSpeed;
			}
			else if(_playerX > _maxPlayerX && _zoomDistance - Time.deltaTime * _zoomSpeed >= _minDistance)
			{
				_zoomDistance -= Time.deltaTime * _zoomSpeed;
			}

			//Change camera position.
			transform.position = Vector3.Lerp(transform.position,
				_center + _playerTarget.right * _zoomDistance + _deltaPosition,
				Time.deltaTime * 5);
			//Calculate quaternion between target and camera.
			var rotation = Quaternion.LookRotation(_center + _lookAtDeltaPosition - transform.position);
			//Change camera rotation to face target.
			transform.rotation = Quaternion.Lerp(transform.rotation, rotation, Time.deltaTime * 5);
		}
		
		/// <summary>
		/// The first call after zooming in, or any call with recalculate, records the start time,
		/// the start distance and the span left to max. Example: _distance 4 and max 10 give a span
		/// of 6; at speed 2, after 1.5 s the fraction is 0.5, so _distance becomes 7. A zero span
		/// uses 0.5, which leaves the distance at max.
		/// </summary>
		private void ZoomOut(bool recalculate)
		{
			if(_zoom == Zoom.In || recalculate)
			{
				_zoom = Zoom.Out;
				_startTime = Time.time;
				_zoomDistance = _maxDistance - _distance;
				_startDistance = _distance;
			}
			var distCovered = (Time.time - _startTime) * _zoomSpeed;
			var inJourney = _zoomDistance == 0 ? 0.5f : distCovered / _zoomDistance;
			_distance = Mathf.Lerp(_startDistance, _maxDistance, inJourney);
		}

		/// <summary>
		/// Mirror of ZoomOut toward _minDistance. A zero span reuses the last fraction instead of
		/// dividing by zero.
		/// </summary>
		private void ZoomIn(bool recalculate)
		{
			if(_zoom == Zoom.Out || recalculate)
			{
				_zoom = Zoom.In;
				_startTime = Time.time;
				_zoomDistance = _distance - _minDistance;
				_startDistance = _distance;
			}
			var distCovered = (Time.time - _startTime) * _zoomSpeed;
			var inJourney = _zoomDistance == 0 ? _prevFracJourney : distCovered / _zoomDistance;
			_prevFracJourney = inJourney;
			_distance = Mathf.Lerp(_startDistance, _minDistance, inJourney);
		}

		private void OnDrawGizmos()
		{
			Gizmos.color = Color.magenta;
			// Marks the computed look-at centre in the scene view.
			Gizmos.DrawSphere(_center, 0.2f);
			Gizmos.color = Color.green;
			Gizmos.DrawSphere(_debugPosition, 0.2f);
		}
		
		private void BattleController_DamageDealt(BattleAction action)
		{
			// Null and defensive actions are ignored.
			if(action == null) { return; }
			if(action.info.type == BattleValueType.Defensive) { return; }

		}
	}
}
