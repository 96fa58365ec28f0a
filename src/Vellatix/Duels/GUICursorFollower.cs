/*
 * Keeps a UI object on the pointer plus a fixed offset set through Setup. Each physics step it
 * reads the mouse position, uses the first touch instead when one exists, and ignores a zero
 * position.
 */
using Vellatix;
using UnityEngine;

namespace Vellatix.Duels {
public class GUICursorFollower : MonoBehaviour
{
    private Vector2 _prevPosition;
    private Vector2 _offset;

    public void Setup(Vector2 offset)
    {
        _offset = offset;
    }

    private void FixedUpdate()
    {
        Vector2 mousePosition = Input.mousePosition.ToVector2();
        if (Input.touchCount > 0)
            mousePosition = Input.touches[0].position;
        if (mousePosition != Vector2.zero)
        {
            transform.position = mousePosition + _offset;
            _prevPosition = transform.position;
            return;
        }
        
    }
}
}
