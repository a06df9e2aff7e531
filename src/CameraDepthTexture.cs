/*
 * Makes the camera render a depth texture, in edit mode too, for shaders that sample scene depth.
 */
using UnityEngine;

[RequireComponent(typeof(Camera))]
[ExecuteInEditMode]
public sealed class CameraDepthTexture : MonoBehaviour
{
    void Awake()
    {
        var camComponent = GetComponent<Camera>();
        if (camComponent) {
            camComponent.depthTextureMode = DepthTextureMode.Depth;
        }
    }
}
