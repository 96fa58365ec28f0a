/*
 * Copies _alpha into the Image's colour every frame, in edit and play mode, when they differ,
 * keeping red, green and blue.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Vellatix.Duels
{
	[ExecuteInEditMode]
	[RequireComponent(typeof(Image))]
	public class GUIImageColorAlpha : MonoBehaviour 
	{
		[SerializeField, Range (0, 1.0f)] private float _alpha;

		private Image _image;

		private void Start() {
			_image = GetComponent<Image>();
		}

		public float alpha {
			get { return _alpha; }
			// Only the field changes here; the Image picks it up on the next Update.
			set { _alpha = value; }
		}

		private void Update() {
			if (_alpha != _image.color.a) {
				_image.color = new Color(_image.color.r, _image.color.g, _image.color.b, _alpha);
			}
		}
	}	
}
