/*
 * Moves its object onto a named bone inside the hierarchy of the nearest parent Animator, then
 * applies fixed local position, rotation and scale offsets. Setup runs at Start and again whenever
 * the parent CharacterView raises ViewUpdated, so the attachment is redone after the view changes.
 * The handler is added in OnEnable and removed in OnDisable, so there is one subscription while
 * enabled.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


namespace Vellatix.Duels {
	public class BoneAttacher : MonoBehaviour
	{
		[SerializeField] string      _parentBone;
		[SerializeField] Vector3     _positionOffset;
		[SerializeField] Vector3     _rotationOffset;
		[SerializeField] Vector3     _scaleOffset = Vector3.one;

		private CharacterView _view;

		private void OnEnable()
	    {
			// The view is looked up only once and then cached for later enables.
			if (_view == null)
			{
				_view = GetComponentInParent<CharacterView>();	
			}
			
	        if (_view != null)
	        {
		        _view.ViewUpdated += _view_ViewUpdated;   
	        }
	    }

	    private void OnDisable()
	    {
	        if (_view != null)
	        {
		        _view.ViewUpdated -= _view_ViewUpdated;   
	        }
	    }

	    private void Start()
	    {
	        Setup();
	    }
	    	
	    private void _view_ViewUpdated(Character obj)
	    {
	        Setup();
	    }


		public void Setup()
		{
			// With no Animator above this object there is no skeleton to search, so nothing
			// changes.
			var animator = gameObject.GetComponentInParent<Animator>();

            if (animator == null)
            {
                return;
            }
			// The bone is found by name, starting from TransformUtils.GetTopParent; if no bone
			// matches, the object is destroyed.
			var bone = TransformUtils
				.GetChildByName(TransformUtils.GetTopParent(transform, animator.transform),
				                _parentBone);
			if (bone == null) {
			    Destroy(gameObject);
			}
			transform.parent = bone;				
				TransformUtils.ResetPRS(transform);
				transform.localPosition = _positionOffset;
				transform.localRotation = Quaternion.Euler(_rotationOffset);
				transform.localScale = _scaleOffset;
		}

		IEnumerator C_Setup()
		{
			Debug.LogError("Setup");
			var animator = gameObject.GetComponentInParent<Animator>();
			var bone = TransformUtils
				.GetChildByName(
					TransformUtils.GetTopParent(transform, animator.transform),
					_parentBone);
			transform.parent = bone;
			yield return new WaitForSeconds(0.2f);
			TransformUtils.ResetPRS(transform);
			transform.localPosition = _positionOffset;
			transform.localRotation = Quaternion.Euler(_rotationOffset);
			transform.localScale = _scaleOffset;
		}

		/// <summary>
		/// Takes another transform's local placement as the offsets, storing the rotation as Euler
		/// angles.
		/// </summary>
		public void CopyFrom(Transform otherTransform)
		{
			_positionOffset = otherTransform.localPosition;
			_rotationOffset = otherTransform.localRotation.eulerAngles;
			_scaleOffset = otherTransform.localScale;
		}
	}
}
