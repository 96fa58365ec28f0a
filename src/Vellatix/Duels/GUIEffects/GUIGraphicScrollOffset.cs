/*
 * Scrolls a Graphic's texture by advancing its UV offset by _delta per second. It uses a material
 * that this component creates in Awake and destroys in OnDestroy.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Vellatix.Duels
{
    [RequireComponent(typeof(Graphic))]
    public class GUIGraphicScrollOffset : MonoBehaviour
    {
        [SerializeField]
        private Vector2 _delta;

        private Graphic _graphic;

        private Vector2 _uvOffset = Vector2.zero;

        void Awake()
        {
            _graphic = GetComponent<Graphic>();
            _graphic.material = new Material(Shader.Find("Unlit/Texture"));
        }

        private void LateUpdate()
        {
            _uvOffset += _delta * Time.deltaTime;

            // Resetting to zero once either axis passes ±100 keeps the offset from growing without
            // bound.
            if (_uvOffset.x > 100 || _uvOffset.x < -100 || _uvOffset.y > 100 || _uvOffset.y < -100)
            {
                _uvOffset = Vector2.zero;
            }

            _graphic.materialForRendering.SetTextureOffset("_MainTex", _uvOffset);
        }

        void OnDestroy()
        {
            Destroy(_graphic.material);
        }
    }
}
