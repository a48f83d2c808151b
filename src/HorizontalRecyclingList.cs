/*
 * Provides a recycling horizontal list that serves both categories and customisation parts.
 * Assigning either list rebuilds Data with one CellModel per entry, whose imageIndex maps a cell
 * back into the source list. UpdateViewsHolder binds each recycled holder to its entry, loads a
 * low-resolution thumbnail and, for parts, styles the lock, outline and disabled overlays by
 * purchase type and saved purchase state. The source list is chosen on each bind by comparing list
 * sizes with Data.Count.
 */
using frame8.ScrollRectItemsAdapter.Classic;
using frame8.Logic.Misc.Other.Extensions;
using System.Collections.Generic;
using UnityEngine;
using System;
using Model;


public class HorizontalRecyclingList : ClassicSRIA<CellViewsHolder> {
    public RectTransform itemPrefab;
    /// <summary>
    /// Holds one model per item; ChangeModelsAndReset rebuilds it, and its Count is what
    /// UpdateViewsHolder compares against.
    /// </summary>
    public List<CellModel> Data { get; private set; }
    /// <summary>
    /// Writing these public fields directly skips the rebuild that the matching properties perform.
    /// </summary>
    public List<GroupCustomisationData> categorieList;
    public List<eGroupCustomisationData> customisationList;

    public List<GroupCustomisationData> CategorieList {
        get => categorieList;
        set {
            categorieList = value;
            // Assigning null stores null without a rebuild, so the previous items stay on screen.
            if (categorieList != null) {
                OnItemCountChangeRequested(categorieList.Count);
            }
        }
    }

    public List<eGroupCustomisationData> CustomisationList {
        get => customisationList;
        set {
            customisationList = value;
            if (customisationList != null) {
                OnItemCountChangeRequested(customisationList.Count);
            }
        }
    }

    protected override void Awake() {
        // The template is hidden before the base Awake so it never shows as a cell of its own.
        itemPrefab.gameObject.SetActive(false);

        base.Awake();
        // The list setters call Data.Clear through ChangeModelsAndReset, so they need this Awake
        // to have run first.
        Data = new List<CellModel>();
    }

    protected override void Start() {
        base.Start();
        // Re-applies whichever list is already set, giving CustomisationList priority as
        // UpdateViewsHolder does.
        if (CustomisationList != null) {
            OnItemCountChangeRequested(CustomisationList.Count);
        }
        else if (CategorieList != null) {
            OnItemCountChangeRequested(CategorieList.Count);
        }
    }

    protected override CellViewsHolder CreateViewsHolder(int itemIndex) {
        var instance = new CellViewsHolder();
        instance.Init(itemPrefab, itemIndex);
        return instance;
    }

    protected override void UpdateViewsHolder(CellViewsHolder vh) {
        // A list is used when it holds at least as many entries as Data, which marks it as the
        // list that built Data. For example, with 6 models, 4 parts and 6 categories, the holder
        // binds to a category.
        if (CustomisationList.Count >= Data.Count) {
            // imageIndex equals the item index given by CreateNewModel, so item i binds to entry i
            // of the list.
            vh.Customisation = CustomisationList[Data[vh.ItemIndex].imageIndex];
            vh.cellHandler.CustomisationType = vh.Customisation.CustomisationType;
        }
        // Parts win over categories when both lists are long enough, as in Start.
        else if (CategorieList.Count >= Data.Count) {
            vh.Category = CategorieList[Data[vh.ItemIndex].imageIndex];
            vh.cellHandler.CustomisationType = vh.Category.CustomisationType;
        }

        if (vh.Category == null && vh.Customisation == null) {
            Debug.LogWarning("Category or Customisation is null. This will break your cells => skip");
            return;
        }

        if (vh.isCategory) {
            // Category thumbnails always use image 1 of the category's folder. Once the image
            // loads, items not flagged FocusUpOrDown get their image panel placed at height 30 for
            // selectors and 50 otherwise.
            vh.Category.LoadUrl(this, ref vh.ImageMiniature, "Parts_low/" + vh.Category.FolderId + "/normal_H/" + 1,
                                 delegate { if (!vh.Category.FocusUpOrDown) { vh.TransformChild.anchoredPosition = vh.Category.IsSelector ? new Vector2(0, 30) : new Vector2(0, 50); } });
        } else {
            if (vh.Customisation != null) {
                // For example, FolderId 3 and id 12 load "Parts_low/3/normal_H/12".
                vh.Customisation.LoadUrl(this, ref vh.ImageMiniature, "Parts_low/" + vh.Customisation.FolderId + "/normal_H/" + vh.Customisation.id, delegate {
                    // Lock and outline start visible. Each purchase type colours the outline and
                    // hides the lock once its PlayerPrefs key holds 1, while any other type hides
                    // both.
                    vh.ImageLock.gameObject.SetActive(true);
                    vh.ImageOutline.gameObject.SetActive(true);
                    switch (vh.Customisation.InAppType) {
                        case InAppType.Flantier:
                            vh.ImageOutline.color = new Color(.25f, .65f, 0);
                            if (PlayerPrefs.GetInt(InAppManager.inappId, 0) == 1) {
                                vh.ImageLock.gameObject.SetActive(false);
                            }
                            break;
                        case InAppType.Martine:
                            vh.ImageOutline.color = new Color(1, 1, 1);
                            if (PlayerPrefs.GetInt(InAppManager.inappId2, 0) == 1) {
                                vh.ImageLock.gameObject.SetActive(false);
                            }
                            break;
                        case InAppType.Dayz:
                            vh.ImageOutline.color = new Color(.13f, .13f, .13f);
                            if (PlayerPrefs.GetInt(InAppManager.inappId3, 0) == 1) {
                                vh.ImageLock.gameObject.SetActive(false);
                            }
                            break;
                        case InAppType.CowBoy:
                            vh.ImageOutline.color = new Color(.7f, 0f, .04f);
                            if (PlayerPrefs.GetInt(InAppManager.inappId4, 0) == 1) {
                                vh.ImageLock.gameObject.SetActive(false);
                            }
                            break;

                        default:
                            vh.ImageLock.gameObject.SetActive(false);
                            vh.ImageOutline.gameObject.SetActive(false);
                            break;
                    }

                    if (!vh.Customisation.FocusUpOrDown) {
                        vh.TransformChild.anchoredPosition = new Vector2(0, vh.Customisation.IsSelector ? 30 : 50);
                    }
                    // The Disabled overlay follows the part's own flag on every bind.
                    vh.Disabled.gameObject.SetActive(vh.Customisation.Disabled);
                });
            }
            // The miniature is turned on at once, before the load callback runs.
            vh.ImageMiniature.gameObject.SetActive(true);
        }
    }

    #region BUTTONS ACTION

    void OnRemoveItemRequested(bool fromEnd) {
        // Removing from an empty list does nothing. Otherwise the model and the adapter item are
        // removed at the same index, so Data.Count stays equal to the item count.
        if (Data.Count == 0) {
            return;
        }

        int index = fromEnd ? Data.Count - 1 : 0;
        Data.RemoveAt(index);
        RemoveItems(index, 1);
    }

    void OnItemCountChangeRequested(int amount) {
        ChangeModelsAndReset(amount);
    }

    void OnScrollToRequested(int index) {
        if (index >= Data.Count) {
            return;
        }
    }

    #endregion
    #region DATA ACTION

    void ChangeModelsAndReset(int newCount) {
        // Clears and refills Data with models 0 to newCount - 1, then ResetItems redraws with the
        // new count. A count of 0 leaves the list empty.
        Data.Clear();
        Data.Capacity = newCount;

        for (int i = 0; i < newCount; ++i) {
            Data.Add(CreateNewModel(i));
        }

        ResetItems(Data.Count);
    }

    CellModel CreateNewModel(int index) {
        return new CellModel() { imageIndex = index };
    }
    #endregion
}

/// <summary>
/// Holds only the position of its entry in the source list.
/// </summary>
public class CellModel {
    public int imageIndex;
}
