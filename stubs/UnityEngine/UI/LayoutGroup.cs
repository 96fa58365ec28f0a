// Stand-in for Unity UI's layout (LayoutGroup, LayoutElement, LayoutRebuilder): groups lay out at the end of the frame they are enabled or marked in
using System.Collections;
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public abstract class LayoutGroup : UIBehaviour
	{
		[SerializeField] TextAnchor _childAlignment;
		bool _pending;

		public TextAnchor childAlignment { get { return _childAlignment; } set { _childAlignment = value; } }
		protected RectTransform rectTransform { get { return transform as RectTransform; } }
		protected List<RectTransform> rectChildren
		{
			get
			{
				var list = new List<RectTransform>();
				// This stub keeps every active child, where Unity also drops children whose
				// LayoutElement ignores layout.
				foreach (Transform t in transform) if (t is RectTransform r && t.gameObject.activeInHierarchy) list.Add(r);
				return list;
			}
		}

		public virtual void CalculateLayoutInputHorizontal() { }
		public abstract void CalculateLayoutInputVertical();
		public abstract void SetLayoutHorizontal();
		public abstract void SetLayoutVertical();

		protected override void OnEnable() { SetDirty(); }
		protected override void OnDisable() { _pending = false; }

		internal void SetDirty()
		{
			if (_pending || !isActiveAndEnabled) return;
			_pending = true;
			StartCoroutine(C_Rebuild());
		}

		IEnumerator C_Rebuild()
		{
			yield return new WaitForEndOfFrame();
			_pending = false;
			CalculateLayoutInputHorizontal();
			CalculateLayoutInputVertical();
			SetLayoutHorizontal();
			SetLayoutVertical();
		}
	}



	public class LayoutElement : UIBehaviour
	{
		[SerializeField] float _preferredHeight = -1f;
		public virtual float preferredHeight { get { return _preferredHeight; } set { _preferredHeight = value; } }
	}

	public static class LayoutRebuilder
	{
		public static void MarkLayoutForRebuild(RectTransform rect)
		{
			// This stub dirties only groups on this rect, where Unity walks up to the topmost
			// layout root.
			foreach (var group in rect.GetComponents<LayoutGroup>()) group.SetDirty();
		}
	}
}
