/*
 * Caches the child views of one recycled list cell and routes its click. CollectViews looks up the
 * named children once per holder. The click handler it attaches switches category when Category is
 * set, and otherwise applies Customisation. HorizontalRecyclingList fills these two fields when it
 * binds the holder.
 */
using frame8.Logic.Misc.Other.Extensions;
using frame8.ScrollRectItemsAdapter.Classic;
using Model;
using UnityEngine;
using UnityEngine.UI;

/**
 * This can optionally be used so you get auto-completion when accessing the views instead of string identifiers + casting
 * */
public class CellViewsHolder : CAbstractViewsHolder {
    public RectTransform TransformChild;
    public Image ImageMiniature;
    public Image ImageSelected;
    public Image ImageLock;
    public Image ImageOutline;
    public Image Disabled;

    public eGroupCustomisationData Customisation;

    /// <summary>
    /// A non-null Category makes the holder a category cell, and Category takes priority over
    /// Customisation on click.
    /// </summary>
    public GroupCustomisationData Category;
    public CellHandler cellHandler;

    public bool isCategory {
        get => Category != null;
    }

    public override void CollectViews() {
        base.CollectViews();

        // The paths must match the prefab's hierarchy; a missing child makes Find return null, and
        // the GetComponent call then throws.
        TransformChild = root.Find("ImagePanel").GetComponent<RectTransform>();
        ImageMiniature = root.Find("ImagePanel/Image-Miniature").GetComponent<Image>();
        ImageLock = root.Find("ImageLock").GetComponent<Image>();
        Disabled = root.Find("Disabled").GetComponent<Image>();
        ImageSelected = root.Find("ImageSelected").GetComponent<Image>();
        ImageOutline = root.Find("ImageOutline").GetComponent<Image>();
        cellHandler = root.GetComponent<CellHandler>();
        if(cellHandler != null) {
            // The lambda reads Category and Customisation when the click happens, not when it is
            // attached, so it follows whatever entry the recycled holder was last bound to.
            cellHandler.OnClickAction += () => {
                if (Category != null) {
                    GameManager.Instance.SwitchCategorie(Category);
                }
                else if (Customisation != null) {
                    GameManager.Instance.SetCustomisation(Customisation);
                }
            };
        }
    }
}
