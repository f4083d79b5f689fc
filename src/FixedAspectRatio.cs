/*
 * Each frame fits the camera viewport to the largest centred rectangle of the target aspect ratio,
 * leaving bars on the sides or at top and bottom.
 */
using UnityEngine;

[RequireComponent(typeof(Camera))]
public class FixedAspectRatio : MonoBehaviour
{
    public float targetAspectRatio = 16f / 9f;

    private Camera _camera;

    private void Awake()
    {
        _camera = GetComponent<Camera>();
    }

    private void Update()
    {
        SetAspectRatio();
    }

    private void SetAspectRatio()
    {
        float windowAspect = (float)Screen.width / Screen.height;
        float scaleHeight = windowAspect / targetAspectRatio;

        Rect rect = new Rect();

        // A 4:3 window with a 16:9 target gives scaleHeight 0.75, so height is 0.75 and y is
        // 0.125, leaving bars above and below.
        if (scaleHeight < 1.0f)
        {
	        rect.width = 1.0f;
	        rect.height = scaleHeight;
	        rect.x = 0;
	        rect.y = (1.0f - scaleHeight) / 2.0f;
        }
        else
        {
	        float scaleWidth = 1.0f / scaleHeight;

	        rect.width = scaleWidth;
	        rect.height = 1.0f;
	        rect.x = (1.0f - scaleWidth) / 2.0f;
	        rect.y = 0;
        }

        _camera.rect = rect;
    }
}
