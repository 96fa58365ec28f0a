/*
 * A LayoutGroup that sizes its own RectTransform from several source RectTransforms rather than
 * from its children. On each axis the source sizes are combined by sum, max or min, with None
 * giving 0. The margins are then added, the result is written to sizeDelta, and the size-changed
 * delegates are invoked. Every layout callback it overrides recomputes the size, in edit mode as
 * well.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Vellatix.Duels
{
    [ExecuteInEditMode]
    public class GUISizeExtenderMultipleSources : LayoutGroup
    {
        [SerializeField]
        private RectTransform _rectTransform;
        [SerializeField]
        private RectTransform[] _sources;
        [SerializeField]
        private SizeMultiplier _horizontal;
        [SerializeField]
        private SizeMultiplier _vertical;
        [SerializeField]
        private Margin _margin;
        /// <summary>
        /// Combined source size from the last pass, before margins.
        /// </summary>
        [SerializeField]
        private Vector2 sourcesMaxSize;
        /// <summary>
        /// Each source's sizeDelta as read in the last pass.
        /// </summary>
        [SerializeField]
        private Vector2[] _sizes;
        [MessageDelegateSettings]
        [SerializeField]
        private MessageDelegate[] _sizeChanged;

        private void CheckSize()
        {
            // With no sources, the size is left untouched and no delegate fires.
            if (_sources == null || _sources.Length == 0)
            {
                return;
            }
            _sizes = (from s in _sources
                      select s.sizeDelta).ToArray();
            // For example, sources 100×40 and 60×80 with horizontal Sum and vertical Max give
            // 160×80; margins of 10 left and right and 5 top and bottom then give 180×90.
            sourcesMaxSize = new Vector2((_horizontal == SizeMultiplier.Min) ? _sources.Min((RectTransform s) => s.sizeDelta.x) : ((_horizontal == SizeMultiplier.Max) ? _sources.Max((RectTransform s) => s.sizeDelta.x) : ((_horizontal != SizeMultiplier.Sum) ? 0f : _sources.Sum((RectTransform s) => s.sizeDelta.x))), (_vertical == SizeMultiplier.Min) ? _sources.Min((RectTransform s) => s.sizeDelta.y) : ((_vertical == SizeMultiplier.Max) ? _sources.Max((RectTransform s) => s.sizeDelta.y) : ((_vertical != SizeMultiplier.Sum) ? 0f : _sources.Sum((RectTransform s) => s.sizeDelta.y))));
            Vector2 sizeDelta = new Vector2(_margin.left + _margin.right + sourcesMaxSize.x, _margin.top + _margin.bottom + sourcesMaxSize.y);
            _rectTransform.sizeDelta = sizeDelta;
            MessageDelegateUtils.TryInvoke(_sizeChanged);
        }
        private void CheckTransform()
        {
            if (_rectTransform == null)
            {
                // Falls back to this object's own transform when none is assigned.
                _rectTransform = base.transform as RectTransform;
            }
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

        [Serializable]
        public class Margin
        {
            public float left;
            public float right;
            public float top;
            public float bottom;
        }

        /// <summary>
        /// How one axis combines its source sizes; None gives 0 on that axis.
        /// </summary>
        public enum SizeMultiplier
        {
            None,
            Sum,
            Max,
            Min
        }
    }
}
