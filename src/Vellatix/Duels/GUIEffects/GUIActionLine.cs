using UnityEngine;

namespace Vellatix.Duels
{
    /// <summary>
    /// Action line. Moves from left to right. When reaches its end - goes to the new 
    /// position in left.
    /// </summary>
    public class GUIActionLine : MonoBehaviour
    {
        [SerializeField]
        private GUIEffect _effect;

        private void Start()
        {
            if (_effect == null)
            {
                return;
            }

            _effect.SetProgress(true, 0);
            _effect.Play(true);
        }

        private void Update()
        {
            if (_effect == null)
            {
                return;
            }

            if (_effect.progress >= 1)
            {
                // A GUIActionLinesSpawner must be among the parents; it is looked up on every
                // wrap.
                transform.localPosition = this.GetComponentInParent<GUIActionLinesSpawner>().GetNewLocalPosition();
                // Restarting at a random progress keeps wrapped lines out of step with each other.
                _effect.SetProgress(true, UnityEngine.Random.Range(0f, 1f));
                _effect.Play(true);
            }
        }

        public void SetProgress(float progress)
        {
            _effect.SetProgress(true, progress);
        }
    }
}
