/*
 * Replaces CanvasScaler's scale-with-screen-size calculation. The UI scale is computed from the
 * part of the display that matches targetAspectRatio, the same area the letterboxed camera
 * viewport covers, rather than from the full display.
 */
using UnityEngine;
using UnityEngine.UI;

public class FixedRatioCanvasScaler : CanvasScaler
{
    /// <summary>
    /// It should match the ratio used for the camera viewport.
    /// </summary>
    [SerializeField] private float targetAspectRatio = 16f / 9f;
    private Canvas m_Canvas;
    private const float kLogBase = 2f;

    protected override void HandleScaleWithScreenSize()
    {
        if (m_Canvas == null)
        {
            m_Canvas = GetComponent<Canvas>();
        }

        // Secondary target displays use their own rendering size; display 0 and out-of-range
        // indices keep the canvas's rendering size.
        Vector2 resolution = GetFixedAspectScreenSizeFor(m_Canvas.renderingDisplaySize);
        int targetDisplay = m_Canvas.targetDisplay;
        if (targetDisplay > 0 && targetDisplay < Display.displays.Length)
        {
            Display secondaryDisplay = Display.displays[targetDisplay];
            resolution = GetFixedAspectScreenSizeFor(secondaryDisplay.renderingWidth, secondaryDisplay.renderingHeight);
        }

        float scaleFactor = 0f;
        switch (m_ScreenMatchMode)
        {
            case ScreenMatchMode.MatchWidthOrHeight:
                {
                    float logWidth = Mathf.Log(resolution.x / m_ReferenceResolution.x, kLogBase);
                    float logHeight = Mathf.Log(resolution.y / m_ReferenceResolution.y, kLogBase);
                    // Blending log2 ratios makes the mix geometric: width ratio 2 and height ratio
                    // 0.5 at match 0.5 give logs 1 and -1, an average of 0 and a factor of 1.
                    float logWeightedAverage = Mathf.Lerp(logWidth, logHeight, m_MatchWidthOrHeight);
                    scaleFactor = Mathf.Pow(kLogBase, logWeightedAverage);
                    break;
                }
            case ScreenMatchMode.Expand:
                {
                    // Expand takes the smaller ratio so the whole reference layout fits; Shrink
                    // takes the larger one.
                    scaleFactor = Mathf.Min(resolution.x / m_ReferenceResolution.x, resolution.y / m_ReferenceResolution.y);
                    break;
                }
            case ScreenMatchMode.Shrink:
                {
                    scaleFactor = Mathf.Max(resolution.x / m_ReferenceResolution.x, resolution.y / m_ReferenceResolution.y);
                    break;
                }
        }

        SetScaleFactor(scaleFactor);
        SetReferencePixelsPerUnit(m_ReferencePixelsPerUnit);
    }

    private Vector2 GetFixedAspectScreenSizeFor(Vector2 size)
    {
        return GetFixedAspectScreenSizeFor(size.x, size.y);
    }

    private Vector2 GetFixedAspectScreenSizeFor(float width, float height)
    {
        // A 2560x1080 display with a 16:9 target gives scaleHeight 1.33, so the width is cut to
        // 1920 and the height stays 1080.
        float windowAspect = width / height;
        float scaleHeight = windowAspect / targetAspectRatio;

        // must fit vertically
        if (scaleHeight < 1.0f)
        {
            height *= scaleHeight;
        }
        // must fit horizontally
        else
        {
            float scaleWidth = 1.0f / scaleHeight;
            width *= scaleWidth;
        }

        return new Vector2(width, height);
    }
}
