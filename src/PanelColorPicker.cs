/*
 * Lets the user pick a colour by pressing on a UI image: while the left mouse button is held over
 * the panel, Update moves the knob to the pointer, reads the pixel of the panel's sprite texture
 * beneath it into Color, then raises OnValueChanged. Awake caches the panel's Image, so HSVPanel
 * must be assigned in the inspector. The knob returns to its local origin each time the component
 * is enabled.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class PanelColorPicker : MonoBehaviour
{

    [SerializeField] GameObject HSVPanel;
    [SerializeField] GameObject hueKnob;

    Image HSVImage;
    public System.Action OnValueChanged;

    public Color Color;

    private void Awake()
    {
        HSVImage = HSVPanel.GetComponent<Image>();
    }

    private void OnEnable()
    {
        hueKnob.transform.localPosition = Vector3.zero;
    }

    void Update()
    {
        // GetLocalMouse returns false outside the panel rect, so presses elsewhere change nothing.
        if (Input.GetMouseButton(0) && GetLocalMouse(HSVPanel, out Vector2 localMouse))
        {
            hueKnob.transform.localPosition = localMouse;
            // GetPixel needs the sprite's texture to be readable in Unity's import settings.
            Texture2D tex = HSVImage.sprite.texture;

            Vector2 localpoint;
            RectTransform rt = HSVPanel.GetComponent<RectTransform>();
            Rect rect = rt.rect;
            RectTransformUtility.ScreenPointToLocalPointInRectangle(rt, Input.mousePosition, Camera.main, out localpoint);
            // Maps rect space to a texel index; e.g. a 200-wide rect starting at x -100 with a
            // 256-wide texture turns local x 0 into (0+100)*256/200 = 128. Clamping keeps edge
            // points within 0 to width-1.
            int pixelX = Mathf.Clamp((int)(((localpoint.x - rect.x) * tex.width) / rect.width), 0, tex.width - 1);
            int pixelY = Mathf.Clamp((int)(((localpoint.y - rect.y) * tex.height) / rect.height), 0, tex.height - 1);
            Color = tex.GetPixel(pixelX, pixelY);
            if(OnValueChanged!=null)
                OnValueChanged();
        }
    }

    /// <summary>
    /// Hue comes out in sixths, from 0 up to but not including 6, not degrees; a grey (delta 0)
    /// gets hue 0 and black gets saturation 0.
    /// </summary>
    static void RGBToHSV(Color color, out float h, out float s, out float v)
    {
        var minVal = Mathf.Min(color.r, color.g, color.b);
        var maxVal = Mathf.Max(color.r, color.g, color.b);
        var delta = maxVal - minVal;

        if (delta == 0)
        {
            h = 0;
        }
        else if (maxVal == color.r)
        {
            h = Mathf.Repeat((color.g - color.b) / delta, 6);
        }
        else if (maxVal == color.g)
        {
            h = (color.b - color.r) / delta + 2;
        }
        else
        {
            h = (color.r - color.g) / delta + 4;
        }

        s = maxVal == 0 ? 0 : delta / maxVal;
        v = maxVal;
    }


    static bool GetLocalMouse(GameObject go, out Vector2 result)
    {
        var rt = (RectTransform)go.transform;
        Vector3 localMouse = rt.InverseTransformPoint(Input.mousePosition);
        // The clamped point keeps the knob inside the panel, while the return value tests the
        // unclamped point.
        result.x = Mathf.Clamp(localMouse.x, rt.rect.min.x, rt.rect.max.x);
        result.y = Mathf.Clamp(localMouse.y, rt.rect.min.y, rt.rect.max.y);
        return rt.rect.Contains(localMouse);
    }

    static Vector2 GetWidgetSize(GameObject go)
    {
        var rt = (RectTransform)go.transform;
        return rt.rect.size;
    }
}
