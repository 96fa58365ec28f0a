/*
 * Scrolls one material's texture offset every frame by uvAnimationRate times frame time, starting
 * from the offset found at Start. When the live offset has moved at least _uvPeriod past
 * _prevOffset on both axes, it snaps back to the start offset and raises a pause flag. The flag
 * clears after _delaySeconds, and it only stops the scrolling when _useDelay is set. Nothing
 * happens on frames where the renderer is disabled.
 */
using UnityEngine;

public class ScrollTexture : MonoBehaviour
{
    [SerializeField] Vector2 uvAnimationRate = new Vector2(1.0f, 1.0f);
    [SerializeField] int MaterialIndex = 1;
    [SerializeField] string shaderTextureProp = "_MainTex";
    [SerializeField] bool _useDelay;
    [SerializeField] Vector2 _uvPeriod;
    [SerializeField] float _delaySeconds;

    Vector2 uvOffset = Vector2.zero;

    float _startTime = -1;
    bool _pause;
    [SerializeField] Vector2 _prevOffset;
    Vector2 _startOffset;

    void Start()
    {
        _startTime = Time.time;
        if (GetComponent<Renderer>().enabled)
        {
            // The start offset is only captured when the renderer is enabled at Start; otherwise
            // _startOffset and uvOffset stay at zero.
            _startOffset = GetComponent<Renderer>().materials[MaterialIndex].GetTextureOffset(shaderTextureProp);
            uvOffset = _startOffset;
            _prevOffset = uvOffset;
        }
    }

    void LateUpdate()
    {
        if (GetComponent<Renderer>().enabled)
        {
            var offset = GetComponent<Renderer>().materials[MaterialIndex].GetTextureOffset(shaderTextureProp);
            var diff = offset - _prevOffset;
            // Both axes must reach the period. For example, with _prevOffset (0,0), period (1,0)
            // and rate (1,0), diff.y stays 0, which passes 0 >= 0, so the reset fires once x
            // reaches 1.
            if (!_pause && diff.x >= _uvPeriod.x && diff.y >= _uvPeriod.y)
            {
                _pause = true;
                _startTime = Time.time;
                uvOffset = _startOffset;
                GetComponent<Renderer>().materials[MaterialIndex].SetTextureOffset(shaderTextureProp, _startOffset);
            }
            // The pause ends once _delaySeconds have passed since the reset, measured with
            // Time.time.
            if (_pause && Time.time - _startTime >= _delaySeconds)
            {
                _startTime = Time.time;
                _pause = false;
            }
            // Without _useDelay, the pause flag only guards against a second reset and the offset
            // keeps advancing.
            if (!_useDelay || !_pause)
            {
                uvOffset += (uvAnimationRate * Time.deltaTime);
                GetComponent<Renderer>().materials[MaterialIndex].SetTextureOffset(shaderTextureProp, uvOffset);
            }
        }
    }
}
