/*
 * Drives one list cell's label and its selected look. Setting CustomisationType rewrites the label
 * through a switch of French captions. HandleClick forwards clicks to an action that the cell's
 * views holder attaches. Every frame, the cell is highlighted when its type matches the avatar's
 * selected category and dimmed when it does not.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class CellHandler : MonoBehaviour {
    private CustomisationType customisationType;

    /// <summary>
    /// Filled with += by CellViewsHolder.CollectViews, and set to null in OnDestroy so the cell
    /// drops its reference to the holder's closure.
    /// </summary>
    public System.Action OnClickAction;
    public Image ImageSelected;
    public TextMeshProUGUI Text;

    public CustomisationType CustomisationType {
        get => customisationType;
        // The setter refreshes the label at once, so the text always follows the latest type.
        set {
            customisationType = value;

            UpdateText();
        }
    }

    private void UpdateText() {
        if (Text != null) {
            string text = string.Empty;
            // A type with no case here leaves the label empty; TeeShirt and TeeShirtAcc share the
            // same caption.
            switch (CustomisationType) {
                case CustomisationType.Mask: text = "Masque"; break;
                case CustomisationType.Hat: text = "Chapeau"; break;
                case CustomisationType.Mustache: text = "Moustache"; break;
                case CustomisationType.Glasses: text = "Lunettes"; break;
                case CustomisationType.Nose: text = "Nez"; break;
                case CustomisationType.Hair: text = "Cheveux"; break;
                case CustomisationType.MouthAcc: text = "Bouche Acc."; break;
                case CustomisationType.Beard: text = "Barbe"; break;
                case CustomisationType.NeckAcc: text = "Cou"; break;
                case CustomisationType.Ear: text = "Oreille"; break;
                case CustomisationType.Sweat: text = "Sweat"; break;
                case CustomisationType.TeeShirtAcc: text = "Teeshirt"; break;
                case CustomisationType.TeeShirt: text = "Teeshirt"; break;
                case CustomisationType.Chin: text = "Menton"; break;
                case CustomisationType.Mouth: text = "Bouche"; break;
                case CustomisationType.Lipstick: text = "Rouge à lèvres"; break;
                case CustomisationType.Eyes: text = "Yeux"; break;
                case CustomisationType.Face: text = "Visage"; break;
                case CustomisationType.Body: text = "Corps"; break;
                case CustomisationType.Bag: text = "Sac"; break;
                case CustomisationType.MaskSkin: text = "Masque Peau"; break;
                case CustomisationType.Background: text = "Fond"; break;
            }
            Text.text = text;
        }
    }

    public void HandleClick() {
        // A click that arrives before any action is attached does nothing.
        if (OnClickAction != null) {
            OnClickAction();
        }
    }

    void OnDestroy() {
        OnClickAction = null;
    }

    /// <summary>
    /// Runs every frame. For example, with Hair as the selected category, a Hair cell gets text
    /// alpha 0.9 and its selection image, and every other cell drops to 0.2 with no selection
    /// image. Cells missing either reference skip this and keep their current look.
    /// </summary>
    void Update() {
        if (ImageSelected != null && Text != null) {
            if (AvatarHandler.Instance.SelectedCategory.CustomisationType == CustomisationType) {
                Text.alpha = 0.9f;
                ImageSelected.gameObject.SetActive(true);
            } else {
                Text.alpha = 0.2f;
                ImageSelected.gameObject.SetActive(false);
            }
        }
    }
}
