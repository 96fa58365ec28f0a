/*
 * Fills its own transform with _maxCount copies of a GUIActionLine template at start, each at a
 * random local position with a random starting progress. The lines later ask this spawner for
 * fresh positions through GetNewLocalPosition.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Vellatix.Duels
{
    /// <summary>
    /// Spawns action lines effects in a parent space.
    /// </summary>
    public class GUIActionLinesSpawner : MonoBehaviour
    {
        [SerializeField]
        private GUIActionLine _actionLineSrc;

        [SerializeField]
        private Vector2 _range;

        [SerializeField]
        private int _maxCount;

        private List<GUIActionLine> _lines;

        private void Start()
        {
            // creates max amount of lines and randomly sets their positions and 
            // movement process.
            _lines = new List<GUIActionLine>();

            while (_lines.Count < _maxCount)
            {
                var line = _actionLineSrc.Clone();

                line.transform.SetParent(transform);
                line.transform.localPosition = GetNewLocalPosition();
                // SetParent keeps world scale by adjusting the local scale, so resetting the local
                // scale to one makes each line inherit this object's scale instead.
                line.transform.localScale = Vector3.one;
                line.SetProgress(UnityEngine.Random.Range(0f, 1f));

                _lines.Add(line);
            }
        }

        public Vector3 GetNewLocalPosition()
        {
            // x runs from 0 to _range.x and y is centred on zero; a _range of (400, 200) gives x
            // in [0, 400] and y in [-100, 100].
            return new Vector3(
                UnityEngine.Random.Range(0, _range.x),
                UnityEngine.Random.Range(-1 * _range.y / 2, _range.y / 2),
                0);
        }
    }
}
