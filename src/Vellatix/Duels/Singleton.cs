/*
 * Keeps one static instance per T. The first Awake claims it, and any later object of a different
 * identity destroys its own GameObject. Equals(null) also treats a destroyed Unity object as
 * absent.
 */
using UnityEngine;

namespace Vellatix.Duels
{
    public abstract class Singleton<T> : MonoBehaviour
    {
        public static T instance { get; private set; }

        protected abstract T GetThis();

        protected virtual void Awake()
        {
            if (instance == null || instance.Equals(null))
            {
                instance = GetThis();
            }
            else if (!instance.Equals(GetThis()))
            {
                Destroy(gameObject);
            }
        }
    }
}
