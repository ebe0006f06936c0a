/*
 * Copies each frame this camera renders into screenRT, a render texture matched to the camera's
 * pixel size, and passes the frame on unchanged. Setup must run before rendering, because it is
 * what creates screenRT.
 */
using UnityEngine;

[RequireComponent(typeof(Camera))]
public class CopyScreenToTwitchRT : MonoBehaviour
{
    public RenderTexture screenRT;

    Camera thisCamera;

    public void Setup()
    {
        thisCamera = camera;

        if (screenRT == null || screenRT.width != thisCamera.pixelWidth || screenRT.height != thisCamera.pixelHeight)
        {
            if (screenRT != null)
            {
                Destroy(screenRT);
                screenRT = null;
            }

            // Depth 0 gives the copy no depth buffer; only colour is blitted into it.
            screenRT = new RenderTexture((int)thisCamera.pixelWidth, (int)thisCamera.pixelHeight, 0);
        }
    }

    void OnDestroy()
    {
        Destroy(screenRT);
    }

    void OnRenderImage(RenderTexture source, RenderTexture destination)
    {
        // Copy the frame to the render texture
        Graphics.Blit(source, screenRT);

        // Copy it to the destination as it should be
        Graphics.Blit(source, destination);
    }

}
