/*
 * Drives a legacy Animation clip by progress rather than by playback. Initialize finds an
 * Animation here or in children, takes the custom clip or else the component's default one, and
 * adds it by name if missing. It then freezes the clip's state at speed zero so AnimationUtils can
 * place it.
 */
using UnityEngine;

namespace Vellatix
{
	public class GUIEffectAnimation : GUIEffect
	{
		#region Fields

		[SerializeField, Header("Empty for animation.clip")]
		AnimationClip _customClip;

		Animation _animation;
		AnimationClip _clip;
		AnimationState _state;

		#endregion

		#region Methods

		protected override void SetProgress(float percent)
		{
			AnimationUtils.SetClipProgress(_animation, _state, percent);
		}

		protected override bool Initialize()
		{
			if (_animation == null)
				_animation = GetComponentInChildren<Animation>();
			if (_animation == null)
				return false;

			_clip = _customClip;
			if (_clip == null)
				_clip = _animation.clip;
			if (_clip == null)
				return false;

			if (_animation[_clip.name] == null)
				_animation.AddClip(_clip, _clip.name);
			_state = _animation[_clip.name];
			_state.speed = 0f;

			return true;
		}

		#endregion
	}
}
