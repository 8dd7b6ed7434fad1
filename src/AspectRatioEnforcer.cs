/*
 * Letterboxes or pillarboxes the attached camera to a centred 2:3 (width:height) viewport, with
 * black bars painted by a shared background camera. Awake creates that camera at play time only if
 * none exists yet. Start computes the viewport once, so later window resizes are not followed.
 */
using UnityEngine;

[ExecuteInEditMode]
[RequireComponent(typeof(Camera))]
public class AspectRatioEnforcer : MonoBehaviour
{
    private static GameObject _cameraBoxing;
    
    private void Awake()
    {
        if (Application.isPlaying && _cameraBoxing == null)
        {
            _cameraBoxing = new GameObject("-Camera Boxing");
            _cameraBoxing.AddComponent("Camera");

            Camera cam = (Camera)_cameraBoxing.GetComponent("Camera");
            // Depth -100 makes it render before the other cameras. A culling mask of 0 means it
            // draws no objects, only its black clear colour in the bars.
            cam.depth = -100;
            cam.cullingMask = 0;
            cam.clearFlags = CameraClearFlags.SolidColor;
            cam.backgroundColor = Color.black;
        }
    }

    private void Start()
    {
        float targetaspect = 2.0f / 3.0f;
        float windowaspect = (float) Screen.width/(float) Screen.height;
        // A ratio below 1 means the window is narrower than 2:3. Example: a 1080x1920 window gives
        // 0.5625 / 0.667 ≈ 0.84, so height is 0.84 and y is 0.08, leaving bars above and below.
        float difaspect = windowaspect / targetaspect;

        Camera camera = GetComponent<Camera>();

        if (difaspect < 1.0f) {
            var rect = camera.rect;
            rect.width = 1.0f;
            rect.height = difaspect;
            rect.x = 0;
            rect.y = (1.0f - difaspect) / 2.0f;
            camera.rect = rect;
        } else {
            // Example: a 1920x1080 window gives difaspect ≈ 2.67, so width ≈ 0.375 and x ≈ 0.31,
            // centring the view between side bars.
            float adjust = 1.0f / difaspect;
            var rect = camera.rect;
            rect.width = adjust;
            rect.height = 1.0f;
            rect.x = (1.0f - adjust) / 2.0f;
            rect.y = 0;
            camera.rect = rect;
        }
    }
}
