/*
 * Exposes the localized text for a configured key as a property, looked up again on every read.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Vellatix.Duels
{
    public class GUITextProperty : MonoBehaviour
    {
        [SerializeField]
        private string _key;
        public string localizedText
        {
            get
            {
                return DBText.Localize(_key);
            }
        }
    }
}
