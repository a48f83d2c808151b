/*
 * Renders one avatar layer. Assigning Data picks the sprite from Resources by folder, body variant
 * and id, sets the canvas sorting order from the folder id, then applies the current tint. Each
 * sprite swap plays a short shake. The element also subscribes to AvatarHandler.UpdateColor, so
 * tint changes made in the color panel reach every layer.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class ImageElement : MonoBehaviour {

    /// <summary>
    /// Background layers ignore tinting entirely.
    /// </summary>
    public bool IsBackground;
    /// <summary>
    /// Also serves as the guard that stops a new shake while one is running.
    /// </summary>
    public bool CanAnimate = true;
    public Shader shader;
    [HideInInspector]
    public Image image;
    [HideInInspector]
    public Canvas canvas;

    #region Data
    private eGroupCustomisationData data;
    public eGroupCustomisationData Data {
        get => data;
        set {
            // Order matters: the sprite is chosen before the tint is applied.
            data = value;
            UpdateData();
            UpdateColor();
        }
    }
    private Sprite sprite {
        set {
            // A null sprite shows the Parts/null placeholder without a shake.
            if (image != null && value != null) {
                image.sprite = value;
                Bounce();
            }
            else {
                image.sprite = Resources.Load<Sprite>("Parts/null");
            }
        }
    }
    #endregion

    void Awake() {
        image = GetComponent<Image>();
        canvas = GetComponent<Canvas>();
        // Each element gets its own material instance, so setting one layer's colours does not
        // change other layers that use the same shader.
        if (image != null & shader != null) {
            image.material = new Material(shader);
        }
        // Requires AvatarHandler.Instance to exist by the time this Awake runs.
        AvatarHandler.Instance.UpdateColor += UpdateColor;
    }

    void UpdateColor() {
        if (IsBackground)
            return;
        if (AvatarHandler.Instance.ColorDico != null && Data != null && AvatarHandler.Instance.ColorDico.ContainsKey(Data.CustomisationType)) {
            ColorExtended color;
            // Nose and chin use the body's colour entry. Each channel is raised by 0.25 before it
            // goes to the shader: for example, R 0.5 becomes a red of 0.75, and a Lum of 0.4 sets
            // the image colour to grey 0.4.
            switch (Data.CustomisationType) {
                case CustomisationType.Nose:
                case CustomisationType.Chin:
                case CustomisationType.Body:
                    color = AvatarHandler.Instance.ColorDico[CustomisationType.Body];
                    break;
                default:
                    color = AvatarHandler.Instance.ColorDico[Data.CustomisationType];
                    break;
            }
            if (color != null) {
                image.material.SetColor("_RColor", new Color(color.R + .25f, 0, 0));
                image.material.SetColor("_GColor", new Color(0, color.G + .25f, 0));
                image.material.SetColor("_BColor", new Color(0, 0, color.B + .25f));
                image.color = new Color(color.Lum, color.Lum, color.Lum);
            }
        }
    }

    void UpdateData() {
        // Missing data, no selected category, or an id of -1 hides the layer instead of loading a
        // sprite.
        if (Data == null || AvatarHandler.Instance.SelectedCategory == null || Data.id == -1) {
            image.enabled = false;
            return;
        }

        image.enabled = true;
        canvas.overrideSorting = true;
        // A higher folder id sorts further back: folder 3 gets order -3 and draws in front of
        // folder 5 at -5.
        canvas.sortingOrder = -Data.FolderId;
        if (Data.CustomisationType == CustomisationType.Body) {
            sprite = Resources.Load<Sprite>("Parts/" + Data.FolderId + "/" + "normal_H/" + Data.id);
        }
        // A lipstick with an id above 0 uses the current mouth's id inside the lipstick folder, so
        // its shape follows the mouth; with no mouth chosen, it shows the placeholder.
        if (Data.CustomisationType == CustomisationType.Lipstick && Data.id > 0) {
            if (AvatarHandler.Instance.CustomisationDico.ContainsKey(CustomisationType.Mouth) && AvatarHandler.Instance.CustomisationDico[CustomisationType.Mouth] != null) {
                sprite = Resources.Load<Sprite>("Parts/" + Data.FolderId + "/" + "normal_H/" + AvatarHandler.Instance.CustomisationDico[CustomisationType.Mouth].id);
            }
            else{
                sprite = null;
            }
        } else {
            // Tries the folder for the selected body variant first, for example
            // "Parts/4/<BodySelected>/7", and falls back to normal_H. The local variable hides the
            // property, so this.sprite is needed to assign the property.
            Sprite sprite = Resources.Load<Sprite>("Parts/" + Data.FolderId + "/" + AvatarHandler.Instance.BodySelected.ToString() + "/" + Data.id);
            if (sprite == null) {
                sprite = Resources.Load<Sprite>("Parts/" + Data.FolderId + "/" + "normal_H/" + Data.id);
            }

            this.sprite = sprite;
        }
    }

    void Bounce() {
        if (CanAnimate) {
            CanAnimate = false;

            // Shakes the scale for 0.2 s at strength 0.1, then restores the scale to one and
            // allows the next shake.
            this.transform.DOShakeScale(.2f, .1f, 10, 90, true).OnComplete(() => {
                transform.localScale = Vector3.one;
                CanAnimate = true;
            });
        }
    }
}
