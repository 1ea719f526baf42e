/*
 * Renders a camera into a RenderTexture that is shown on the RawImage of the same object,
 * refreshing it just before canvases are drawn. Start disables the camera so it draws only when
 * Render is called, and subscribes to Canvas.willRenderCanvases. Each callback rebuilds the
 * texture if needed and then renders once.
 */
using UnityEngine;
using UnityEngine.UI;
using PRITALIX;

/// <summary>
/// Hack 用 
/// </summary>
[RequireComponent(typeof(RawImage))]
public class MUUIRenderImage : MonoBehaviour
{
    [SerializeField]
    private Camera _renderCamera;
    [SerializeField]
    private IntVector2 _textureSize;

    private RawImage _image;
    private RenderTexture _renderTexture;
    private IntVector2 _oldTextureSize;
    private static bool s_insideRendering = false;

    void Start()
    {
        if ( _renderCamera != null )
        {
            // Disabled so that Unity does not render it on its own; it is placed at this object's
            // position and rotation once.
            _renderCamera.enabled = false;
            _renderCamera.transform.position = transform.position;
            _renderCamera.transform.rotation = transform.rotation;
        }
        _image = GetComponent<RawImage>();

        Canvas.willRenderCanvases += OnWillRenderCanvases;
    }

    void OnDestroy()
    {
        Canvas.willRenderCanvases -= OnWillRenderCanvases;
        if ( _renderTexture )
        {
            Destroy(_renderTexture);
        }
    }

    void OnWillRenderCanvases()
    {
        if ( !enabled || !_image.enabled || _renderCamera == null )
        {
            return;
        }

        // The static guard is shared by every instance, so a nested callback during a render
        // returns at once.
        if ( s_insideRendering )
        {
            return;
        }
        s_insideRendering = true;

        UpdateRenderTexture();
        _renderCamera.Render();

        s_insideRendering = false;
    }

    private void UpdateRenderTexture()
    {
        // The texture is recreated when it is missing or when _textureSize differs from the size
        // last built, with a 16-bit depth buffer.
        if ( !_renderTexture || _oldTextureSize != _textureSize)
        {
            if ( _renderTexture )
            {
                DestroyImmediate(_renderTexture);
            }
            _renderTexture = new RenderTexture(_textureSize.x, _textureSize.y, 16);
            _renderTexture.isPowerOfTwo = true;
            _renderTexture.hideFlags = HideFlags.DontSave;

            _renderCamera.targetTexture = _renderTexture;
            _oldTextureSize = _textureSize;
            _image.texture = _renderTexture;
        }
    }
}
