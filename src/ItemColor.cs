/*
 * Represents one swatch in the color panel. A normal swatch sends its color to PanelColorHandler.
 * The clear swatch shows an overlay and a faint white, and resets the avatar's colors when
 * clicked.
 */
using UnityEngine;
using UnityEngine.UI;

public class ItemColor : MonoBehaviour {
    private Color color;
    [SerializeField]
    private Image image;
    [SerializeField]
    private Image clearImage;

    public Color Color {
        get => color;
        set {
            color = value;
            image.color = Color;
        }
    }

    private bool clear;
    public bool Clear {
        get => clear;
        set {
            if (value) {
                clearImage.gameObject.SetActive(true);
                Color = new Color(1, 1, 1, .1f);
            }
            else {
                // Setting false destroys the overlay, so it cannot be shown again later.
                Destroy(clearImage.gameObject);
            }
            clear = value;
        }
    }

    void Awake() {
        image.color = Color;
    }

    public void OnClick() {
        if (Clear) {
            AvatarHandler.Instance.ClearColor();
        }
        else {
            PanelColorHandler.Instance.SetColor(color);
        }
    }
}
