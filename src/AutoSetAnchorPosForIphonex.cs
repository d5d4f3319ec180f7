/*
 * Insets this object's RectTransform from its parent's edges only when the screen is exactly 1125
 * by 2436 pixels, in either orientation. The inset size comes from the canvas scaler's reference
 * height, and any other resolution is left untouched.
 */
using UnityEngine;

public class AutoSetAnchorPosForIphonex : MonoBehaviour
{
    public Canvas mCanvas;

    private void Awake()
    {
        if (Screen.width == 1125 && Screen.height == 2436)
        {
            float canvasRefH = mCanvas.GetComponent<UnityEngine.UI.CanvasScaler>().referenceResolution.y;

            // Worked example: a reference height of 1920 gives shortH of about 104, applied at
            // both bottom and top.
            float shortH = 0.054187194f * canvasRefH;

            RectTransform rect = GetComponent<RectTransform>();

            rect.offsetMin = new Vector2(0, shortH);
            rect.offsetMax = new Vector2(0, -shortH);
        }
        else if (Screen.height == 1125 && Screen.width == 2436)
        {
            float canvasRefH = mCanvas.GetComponent<UnityEngine.UI.CanvasScaler>().referenceResolution.y;

            float shortH = 0.056f * canvasRefH;
            float shortW = canvasRefH / 1125 * 132;

            RectTransform rect = GetComponent<RectTransform>();

            rect.offsetMin = new Vector2(shortW, shortH);
            // The top edge stays at 0 in this orientation, so only the left, right and bottom
            // edges move inward.
            rect.offsetMax = new Vector2(-shortW , 0);
        }
    }
}
