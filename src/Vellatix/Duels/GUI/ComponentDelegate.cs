/*
 * Base for components that wrap a sibling component of type T, fetched from the same GameObject on
 * Start or on first use.
 */
using UnityEngine;

namespace Vellatix.Duels
{
    public class ComponentDelegate<T> : MonoBehaviour where T : Component
    {
        /// <summary>
        /// Cached sibling; stays null until Start or CheckComponent runs.
        /// </summary>
        protected T component;
        protected virtual void Start()
        {
            CheckComponent();
        }
        protected void CheckComponent()
        {
            if (component == null)
            {
                component = GetComponent<T>();
            }
        }
    }
}
