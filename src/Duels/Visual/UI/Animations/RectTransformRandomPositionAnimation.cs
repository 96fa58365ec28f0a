/*
 * Drifts a UI element endlessly between random points around its starting anchored position,
 * easing linearly toward each point over a random whole number of seconds.
 */
using UnityEngine;
using System.Collections;

namespace Duels {

[RequireComponent(typeof(RectTransform))]
public class RectTransformRandomPositionAnimation : MonoBehaviour {

    [SerializeField]
    private Vector2 limits;
    [SerializeField]
    private int minTime;
    [SerializeField]
    private int maxTime;

    private RectTransform _rt;
    private Vector2 _initialPos;

	void Start () {
        _rt = GetComponent<RectTransform>();
        _initialPos = _rt.anchoredPosition;
        StartCoroutine(C_Anim());
	}

    IEnumerator C_Anim() {
        while (true) {
            // Offsets stay within plus or minus limits on each axis and are always measured from
            // _initialPos, so the motion never drifts; x and y come from separate samples.
            Vector2 targetDelta = new Vector2(limits.x * Random.insideUnitSphere.x, limits.y * Random.insideUnitSphere.y);
            Vector2 currentPos = _rt.anchoredPosition;
            Vector2 target = _initialPos + targetDelta;
            // The integer Random.Range excludes maxTime, so minTime 1 and maxTime 3 gives 1 or 2
            // seconds.
            int targetTime = Random.Range(minTime, maxTime);

            float t = 0;

            while (t < 1) {
                t += Time.deltaTime / targetTime;
                _rt.anchoredPosition = Vector2.Lerp(currentPos, target, t);
                yield return null;
            }
            _rt.anchoredPosition = target;
        }

    }
}
}
