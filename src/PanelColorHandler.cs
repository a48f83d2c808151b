/*
 * Controls the color panel. Awake builds one ItemColor swatch per GameManager color, marks the
 * first as the clear swatch, and subscribes to the picker. A picker change or SetColor writes the
 * picker's RGB and their mean into the selected category's entry in AvatarHandler.ColorDico, then
 * raises AvatarHandler.UpdateColor so layers re-tint. Nose, chin and body share the body entry.
 */
using UnityEngine;
using DG.Tweening;
using frame8.Logic.Misc.Other.Extensions;
using Root.DesignPatterns;

public class PanelColorHandler : SceneSingleton<PanelColorHandler> {

    [SerializeField]
    private GameObject ItemColorPrefab;
    [SerializeField]
    private Transform ItemColorAnchor;

    [Space(20)]
    [SerializeField]
    private PanelColorPicker PanelColorPicker;
    [SerializeField]
    private GameObject panelColor;
    private RectTransform basePosition;
    /// <summary>
    /// Blocks UpdateColor while OnEnable runs.
    /// </summary>
    private bool isBusy = false;

    void Awake() {
        basePosition = panelColor.GetComponent<RectTransform>();
        PanelColorPicker.OnValueChanged += UpdateColor;
        int i = 0;
        foreach (Color color in GameManager.Instance.Colors) {
            GameObject itemColorObject = Instantiate(ItemColorPrefab, ItemColorAnchor);
            ItemColor itemColorHandler = itemColorObject.GetComponent<ItemColor>();
            itemColorHandler.Color = color;
            // Only the first color in the list becomes the clear swatch.
            itemColorHandler.Clear = i == 0;
            i++;
        }
    }

    void UpdateColor() {
        if (isBusy) {
            return;
        }
        ColorExtended color;
        switch (AvatarHandler.Instance.SelectedCategory.CustomisationType) {
            case CustomisationType.Nose:
            case CustomisationType.Chin:
            case CustomisationType.Body:
                color = AvatarHandler.Instance.ColorDico[CustomisationType.Body];
                break;
            default:
                color = AvatarHandler.Instance.ColorDico[AvatarHandler.Instance.SelectedCategory.CustomisationType];
                break;
        }
        color.R = PanelColorPicker.Color.r;
        color.G = PanelColorPicker.Color.g;
        color.B = PanelColorPicker.Color.b;
        // The grey level is the mean of the three channels: r = g = b = 1 gives 1.
        color.Lum = ((PanelColorPicker.Color.r + PanelColorPicker.Color.g + PanelColorPicker.Color.b) / 3f);
        // Raised only when at least one layer has subscribed.
        if (AvatarHandler.Instance.UpdateColor != null) {
            AvatarHandler.Instance.UpdateColor();
        }
    }

    public void SwitchPanelColor() {
        panelColor.SetActive(!panelColor.activeSelf);
    }

    void OnEnable() {
        isBusy = true;
        ColorExtended color;
        switch (AvatarHandler.Instance.SelectedCategory.CustomisationType) {
            case CustomisationType.Nose:
            case CustomisationType.Chin:
            case CustomisationType.Body:
                color = AvatarHandler.Instance.ColorDico[CustomisationType.Body];
                break;
            default:
                color = AvatarHandler.Instance.ColorDico[AvatarHandler.Instance.SelectedCategory.CustomisationType];
                break;
        }
        // Slides the panel up to y = 0 over 0.2 s; OnDisable snaps it back to -550, so each enable
        // animates in from below.
        this.GetComponent<RectTransform>().DOAnchorPosY(0, .2f);
        isBusy = false;
    }

    public void SetColor(Color color) {
        // Sets the picker, then calls UpdateColor directly to apply the swatch.
        PanelColorPicker.Color = color;
        UpdateColor();
    }

    void OnDisable() {
        this.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -550);
    }
}
