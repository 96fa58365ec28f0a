/*
 * Layout group that moves each child, except the points container, to the local position of the
 * marker point with the same index under _pointsParent, then resizes itself to fit. The public
 * methods create and remove points and keep _points in step with the container's children;
 * creation raises pointsCreated. Resort runs on every vertical layout input pass and places child
 * i at point i, sending children beyond the point count to the origin. Width and height then
 * become twice the largest distance any child edge reaches from the centre.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Linq;

namespace Vellatix.UI
{
  [RequireComponent(typeof(RectTransform))]
  public class UxPointsLayoutGroup : UnityEngine.UI.LayoutGroup
  {
    public event Action pointsCreated;

    [SerializeField]
    private RectTransform[] _points;
    [SerializeField]
    private RectTransform _pointsParent;
    [SerializeField]
    private bool _showGizmos;

    public Rect rect => (transform as RectTransform).rect;

    /// <summary>
    /// Recomputed on every access and excludes the points container.
    /// </summary>
    private RectTransform[] validChildren => TransformUtils.GetChildren(transform).Where(c => c != _pointsParent).Select(c => c.transform as RectTransform).ToArray();

    public override void CalculateLayoutInputVertical()
    {
      Resort();
    }

    public override void SetLayoutHorizontal()
    {
      var children = validChildren;
      if (children.Length == 0)
      {
        return;
      }

      // GetTransformSize measures all children together, so each element gives the same value;
      // doubling it spans that extent on both sides. Children reaching from x = -30 to x = 50 give
      // a width of 100.
      var maxWidthSize = children.Max(c => GetTransformSize(c).x);
      var sizeDelta = GetComponent<RectTransform>().sizeDelta;
      GetComponent<RectTransform>().sizeDelta = new Vector2(maxWidthSize * 2, sizeDelta.y);
    }

    public override void SetLayoutVertical()
    {
      var children = validChildren;
      if(children.Length == 0)
      {
        return;
      }

      var maxHeightSize = children.Max(c => GetTransformSize(c).y);
      var sizeDelta = GetComponent<RectTransform>().sizeDelta;
      GetComponent<RectTransform>().sizeDelta = new Vector2(sizeDelta.x, maxHeightSize * 2);
    }
    
    private void CheckPointsParent()
    {
      if(_pointsParent == null)
      {
        var go = new GameObject("PointsParent");
        _pointsParent = go.AddComponent<RectTransform>();
        // The container is created on first need and reset so points are measured from this
        // object's origin.
        _pointsParent.parent = transform;
        _pointsParent.ResetPRS();
      }

      if(_points == null)
      {
        _points = new RectTransform[0];
      }
    }

    private Vector2 GetTransformSize(RectTransform rectTransform)
    {
      var children = validChildren;
      // With pivot 0.5 and width 40 at x = 10, getMin gives -10 and getMax gives 30.
      Func<float, float, float, float> getMin = (size, pivot, position) => (-1 * size) * (1 - pivot) + position;
      Func<float, float, float, float> getMax = (size, pivot, position) => size * pivot + position;
      var childWithMinXPosition = children.MinElement(c =>
        getMin(c.sizeDelta.x, c.pivot.x, c.localPosition.x));
      var childWithMaxXPosition = children.MaxElement(c =>
        getMax(c.sizeDelta.x, c.pivot.x, c.localPosition.x));
      var minXSize = Mathf.Abs(getMin(childWithMinXPosition.sizeDelta.x, childWithMinXPosition.pivot.x,
        childWithMinXPosition.localPosition.x));
      var maxXSize = Mathf.Abs(getMax(childWithMaxXPosition.sizeDelta.x, childWithMaxXPosition.pivot.x,
        childWithMaxXPosition.localPosition.x));
      // The larger of the two distances from the centre is kept as the half-extent, so the result
      // is symmetric.
      maxXSize = maxXSize > minXSize ? maxXSize : minXSize;
      var childWithMinYPosition = children.MinElement(c =>
        getMin(c.sizeDelta.y, c.pivot.y, c.localPosition.y));
      var childWithMaxYPosition = children.MaxElement(c =>
        getMax(c.sizeDelta.y, c.pivot.y, c.localPosition.y));
      var minYSize = Mathf.Abs(getMin(childWithMinYPosition.sizeDelta.y, childWithMinYPosition.pivot.y,
        childWithMinYPosition.localPosition.y));
      var maxYSize = Mathf.Abs(getMax(childWithMaxYPosition.sizeDelta.y, childWithMaxYPosition.pivot.y,
        childWithMaxYPosition.localPosition.y));
      maxYSize = maxYSize > minYSize ? maxYSize : minYSize;

      return new Vector2(maxXSize, maxYSize);
    }

    public void RemoveAllChildPoints()
    {
      CheckPointsParent();
      // Destroy takes effect at the end of the frame, so the destroyed points still count in
      // childCount until then. New points created in the same call are therefore named from the
      // old count upward.
      TransformUtils.GetChildren(_pointsParent).ForEach(c =>
      {
        Destroy(c.gameObject);
      });
      _points = new RectTransform[0];
    }

    public void RemoveChildPoint(GameObject childPoint)
    {
      var rectTransform = childPoint.transform as RectTransform;
      // Only direct children of the points container are removed; any other object is left
      // untouched.
      if(rectTransform != null && TransformUtils.GetChildren(_pointsParent).Contains(rectTransform))
      {
        // Null entries are dropped while the list is rebuilt.
        var pointsList = _points.SelectNotNull().ToList();
        pointsList.Remove(rectTransform);
        _points = pointsList.ToArray();
        Destroy(childPoint);
      }
    }

    public void CleanAndCreateChildPoints(Vector2[] positions)
    {
      RemoveAllChildPoints();
      CreateChildPoints(positions);
    }

    public void CreateChildPoints(Vector2[] positions)
    {
      positions.ForEach(position =>
      {
        // Ensures the container and array exist before each point is added; new points are
        // appended to the end of _points.
        CheckPointsParent();
        var go = new GameObject("Point" + _pointsParent.childCount);
        var rt = go.AddComponent<RectTransform>();
        rt.transform.parent = _pointsParent;
        rt.ResetPRS();
        rt.transform.localPosition = position.ToVector3();
        var points = _points.SelectNotNull().ToList();
        points.Add(rt);
        _points = points.ToArray();
      });
      // Invoked once per call after all points are added, including when positions is empty.
      pointsCreated.SafeInvoke();
    }

    //should be internal, but used in unity inspector event
    public void CreateChildPoint(Vector2 position)
    {
      CreateChildPoints(new Vector2[] { position });
    }

    //should be internal, but used in unity inspector event
    public void CreateChildPoint()
    {
      CreateChildPoint(Vector2.zero);
    }

    public void Resort()
    {
      var children = validChildren;
      for (var i = 0; i < children.Length; i++)
      {
        // With three children and two points, the third child goes to the origin.
        var position = (i >= _pointsParent.childCount) ? Vector3.zero : _pointsParent.GetChild(i).localPosition;
        var child = children[i];
        child.localPosition = position;
      }
      // Sizes are recomputed after children move, because they depend on the new positions.
      SetLayoutHorizontal();
      SetLayoutVertical();
    }

    private void OnShowGizmos()
    {
      if (_showGizmos)
      {
        // Draws a 100-unit sphere at each point's world position.
        _points.ForEach(p => Gizmos.DrawSphere(p.position, 100f));
      }
    }
  }
}
