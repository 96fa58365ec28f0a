/*
 * Lays out child RectTransforms in a column that starts from the point picked by childAlignment,
 * with equal steps between the centres of consecutive children. If a child would overlap one
 * already placed, it is pushed sideways. Each layout callback reruns the same Refresh, which
 * recomputes every position from scratch in child order. When _verticalSizeDependsOfChildrens is
 * set, the group first resizes its own height from the child count. Overlap is tested only against
 * children already placed in the same pass.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Linq;

namespace Vellatix
{
    public class TilesLayoutGroup : LayoutGroup
    {
        /// <summary>
        /// Lower bound on the fitted height; a height computed from the children that falls below
        /// this value is raised to it.
        /// </summary>
        [SerializeField]
        private int _minVerticalSize = 100;

        /// <summary>
        /// Height counted per child when the group's height is fitted to the number of children.
        /// </summary>
        [SerializeField]
        private int _elementVerticalSize = 100;

        /// <summary>
        /// Horizontal gap added when a child is pushed past an overlapping one; at zero or below,
        /// no pushing happens and children may overlap.
        /// </summary>
        [SerializeField]
        private int _xSpacing;

        /// <summary>
        /// When true, Refresh overwrites rectTransform.sizeDelta with a height fitted to the child
        /// count.
        /// </summary>
        [SerializeField]
        private bool _verticalSizeDependsOfChildrens;

        /// <summary>
        /// Overwritten in Refresh with each child's size, so after a pass it holds the size of the
        /// last child placed.
        /// </summary>
        [SerializeField] private Vector2 _tSize;


        /// <summary>
        /// The vertical input pass and both set passes all run the full placement, so positions
        /// stay current whichever pass Unity calls; rectChildren is filled by LayoutGroup's
        /// inherited horizontal input pass.
        /// </summary>
        public override void CalculateLayoutInputVertical()
        {
            Refresh();
        }

        public override void SetLayoutHorizontal()
        {
            Refresh();
        }

        public override void SetLayoutVertical()
        {
            Refresh();
        }

        private void Refresh()
        {
            var items = rectChildren.ToArray();

            var contentArray =
                items
                .SelectNotNull(t => t)
                .ToArray();

            // Half extents give the rect's edges measured from its centre, which is the frame
            // startPoint and the anchored positions use.
            var width = rectTransform.rect.width / 2;
            var height = rectTransform.rect.height / 2;

            // Example: a 400x300 rect with UpperLeft gives (-200, 150); MiddleCenter and any other
            // value fall through to the centre.
            var startPoint = childAlignment == TextAnchor.UpperLeft ? new Vector2(-width, height) :
                                   childAlignment == TextAnchor.UpperCenter ? new Vector2(0, height) :
                                   childAlignment == TextAnchor.UpperRight ? new Vector2(width, height) :
                                   childAlignment == TextAnchor.MiddleLeft ? new Vector2(-width, 0) :
                                   childAlignment == TextAnchor.MiddleRight ? new Vector2(width, 0) :
                                   childAlignment == TextAnchor.LowerLeft ? new Vector2(-width, -height) :
                                   childAlignment == TextAnchor.LowerCenter ? new Vector2(0, -height) :
                                   childAlignment == TextAnchor.LowerRight ? new Vector2(width, -height) :
                                   Vector2.zero;

            var deltaY = 0.0f;

            Vector2 parentSize;

            if (!_verticalSizeDependsOfChildrens)
            {
                parentSize = new Vector2(rectTransform.rect.width, rectTransform.rect.height);
            }
            else
            {
                // Example: 3 children, _elementVerticalSize 100, _minVerticalSize 400 gives 300,
                // which is raised to 400; writing sizeDelta also sets its x to the current width.
                var contentHeight = _elementVerticalSize * contentArray.Length;
                parentSize = new Vector2(rectTransform.rect.width, contentHeight >= _minVerticalSize ? contentHeight : _minVerticalSize);
                rectTransform.sizeDelta = parentSize;
            }
            
            // deltaY is the step between child centres, sized so the first and last child's half
            // heights fit inside the height; e.g. height 400 with three 100-tall children gives
            // (400-50-50)/2 = 150. With zero or one child it stays 0.
            if (contentArray.Length > 1)
            {
               deltaY = (parentSize.y - contentArray[0].sizeDelta.y / 2 - contentArray[contentArray.Length - 1].sizeDelta.y / 2) / (contentArray.Length - 1);
            }

            var itemPositions = new List<Rect>();

            for (var i = 0; i < contentArray.Length; i++)
            {
                // Right-aligned layouts use -1, so each child's x is offset inward from the right
                // edge and overlap pushes go left.
                var side = 1;

                if (childAlignment == TextAnchor.UpperRight ||
                    childAlignment == TextAnchor.MiddleRight ||
                    childAlignment == TextAnchor.LowerRight)
                {
                    side = -1;
                }

                var itemSize = contentArray[i].sizeDelta;

                _tSize = itemSize;

                // Example: UpperLeft, 400x300 rect, child 80x100, i=1, deltaY 150 gives y =
                // 150+50+150 = 350 and x = -200+40 = -160.
                var newY = startPoint.y + itemSize.y / 2 + (i * deltaY);
                var newX = startPoint.x + (itemSize.x / 2 * side);
                var newPositionVector = new Vector2(newX, newY);

                newPositionVector = GetNewPosition(newPositionVector, itemSize, itemPositions, side);

                contentArray[i].ResetPRS(rectTransform);
                // Scale is forced to one so the drawn size matches the sizeDelta used in the
                // spacing math.
                contentArray[i].localScale = Vector2.one;
                contentArray[i].anchoredPosition = newPositionVector;

                // The placed rect is stored in the same centre-based coordinates so later children
                // are tested against it.
                itemPositions.Add(new Rect(newPositionVector.x - itemSize.x / 2, newPositionVector.y - itemSize.y / 2, itemSize.x, itemSize.y));
            }
        }

        /// <summary>
        /// Recurses until the candidate rect overlaps nothing. Each step uses the overlapping rect
        /// with the largest right edge (side 1) or largest x (side -1) and puts the candidate just
        /// past it plus _xSpacing. Example: side 1, overlapped rect x=-200 width 80, spacing 10,
        /// item width 80 gives a new centre of 10-200+80+40 = -70.
        /// </summary>
        private Vector2 GetNewPosition(Vector2 itemPosition, Vector2 itemSize, List<Rect> prevItemsRects, int sideIndex)
        {
            var itemRect = new Rect(itemPosition.x - itemSize.x / 2, itemPosition.y - itemSize.y / 2, itemSize.x, itemSize.y);
            var overlappedRects = prevItemsRects.Where(r => r.Overlaps(itemRect));

            // With no overlap, or with _xSpacing zero or below, the position is returned
            // unchanged.
            if (overlappedRects.Count() > 0 && _xSpacing > 0)
            {
                var tempRect = overlappedRects.MaxElement(r => sideIndex <= 0 ? r.x : r.x + r.width);

                return GetNewPosition
                       (
                           new Vector2(_xSpacing * sideIndex + tempRect.x + (sideIndex <= 0 ? 0 : tempRect.width) + itemSize.x / 2 * sideIndex,
                                      itemPosition.y),
                           itemSize,
                           prevItemsRects,
                           sideIndex
                    );
            }
            else
            {
                return itemPosition;
            }
        }
    }
}
