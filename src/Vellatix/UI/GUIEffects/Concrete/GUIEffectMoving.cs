/*
 * Moves this transform's local position between two stored points according to progress.
 * UpdatePositions can replace those endpoints at runtime.
 */
using UnityEngine;

namespace Vellatix
{
	[ExecuteInEditMode]
	public class GUIEffectMoving : GUIEffect
	{
		#region Fields

		[SerializeField]
		Vector3 _startLocalPosition;
		[SerializeField]
		Vector3 _endLocalPosition;

		Transform _transform;

		#endregion

		#region Properties

		public Vector3 startLocalPosition
		{
			get { return _startLocalPosition; }
		}

		public Vector3 endLocalPosition
		{
			get { return _endLocalPosition; }
		}

		#endregion

		#region Methods

		protected override bool Initialize()
		{
			// The cached transform is required by SetProgress, so Initialize must run first.
			_transform = transform;
			return true;
		}

		protected override void SetProgress(float percent)
		{
			_transform.localPosition = MathUtils.FreeLerp(_startLocalPosition, _endLocalPosition, percent);
		}

		public void UpdatePositions(Vector3 newStartPosition, Vector3 newEndPosition)
		{
			// The new endpoints apply at the next SetProgress; the transform is not moved here.
			_startLocalPosition = newStartPosition;
			_endLocalPosition = newEndPosition;
		}

		#endregion
	}
}
