/*
 * LayoutGroup subclass that sizes its own RectTransform to its margins plus, on each enabled axis,
 * the target's sizeDelta. It recomputes whenever the layout system calls
 * CalculateLayoutInputVertical, SetLayoutHorizontal or SetLayoutVertical.
 */
using UnityEngine.UI;
using UnityEngine;

namespace Vellatix.Duels
{
	[ExecuteInEditMode]
	public class GUISizeExtender : LayoutGroup
	{	
		[SerializeField] private RectTransform _rectTransform;
		[SerializeField] private RectTransform _target;


		[System.Serializable]
		public class Margin {
			public float left = 0;
			public float right = 0;
			public float top = 0;
			public float bottom = 0;
		}

		[SerializeField]
		private Margin _margin;

		[SerializeField] private bool _horizontal;
		[SerializeField] private bool _vertical;

		private void CheckSize() {

			// Without a target nothing is written, so the last size stays.
			if (_target == null)
				return;

			Vector2 targetSize = _target == null ? Vector2.zero : _target.sizeDelta;
			// Example: left 10, right 10, _horizontal on and target width 200 give width 220; with
			// _vertical off the height is just top plus bottom.
			Vector2 size = new Vector2(_margin.left + _margin.right + (!_horizontal ? 0 : targetSize.x), _margin.top + _margin.bottom + (!_vertical ? 0 : targetSize.y));
			_rectTransform.sizeDelta = size;
		} 

		/// <summary>
		/// Falls back to this object's RectTransform when none is assigned; it runs before
		/// CheckSize, which writes to that transform.
		/// </summary>
		private void CheckTransform () {
			if (_rectTransform == null)
				_rectTransform = transform as RectTransform;
		}

		public override void CalculateLayoutInputVertical()
		{	
			CheckTransform();
			CheckSize();
		}



		public override void SetLayoutHorizontal()
		{	
			CheckTransform();
			CheckSize();
		}

		
		public override void SetLayoutVertical()
		{	
			CheckTransform();
			CheckSize();
		} 
	}
}
