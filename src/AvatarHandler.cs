/*
 * Builds a layered avatar from customisation picks and keeps it up to date. Awake sets up per-type
 * base colours and a working copy of them. Init, started from Start, applies each auto-load
 * category's fallback item. SetCustomisation handles each later pick: it stores the pick in
 * CustomisationDico and settles clashes between types (hats against hair, masks against face
 * items) by swapping in defaults flagged isNew. RefreshAll then sends every flagged entry to an
 * ImageElement layer keyed by FolderId, creating layers as needed. UpdateLockDiplay counts stored
 * entries from packs not marked as bought in PlayerPrefs and tells GameManager whether to show a
 * lock.
 */
using DG.Tweening;
using Newtonsoft.Json;
using Root.DesignPatterns;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Button = UnityEngine.UI.Button;
using Random = UnityEngine.Random;
using Vector3 = UnityEngine.Vector3;

/// <summary>
/// Scene singleton, reached through SceneSingleton&lt;AvatarHandler&gt;.Instance and through
/// GameManager's AvatarHandler field.
/// </summary>
public class AvatarHandler : SceneSingleton<AvatarHandler>
{
    [Space(20)]
    public GameObject LayerPrefab;
    public Transform LayerAnchor;

    /// <summary>
    /// The background is drawn on this fixed element instead of a spawned layer. SetCustomisation
    /// assigns it directly, and UpdateCustomisation never creates a layer for the Background type.
    /// </summary>
    public ImageElement Background;
    /// <summary>
    /// Set from the Body pick in SetCustomisation.
    /// </summary>
    public BodyType BodySelected = BodyType.normal_H;

    [Space(20)]
    public List<eColor> BodyColor;
    public List<eColor> HairColor;
    public List<eColor> ClothesColor;
    public List<eColor> SweatColor;
    [Space(20)]
    public List<GroupCustomisationData> AutoLoadCustomisationFromCategories;

    /// <summary>
    /// Holds the current pick for each type, filled by SetCustomisation. An entry's isNew flag
    /// marks it for redraw on the next RefreshAll. The dictionary is created inside Init, so it
    /// stays null until that coroutine's first delay has passed.
    /// </summary>
    public Dictionary<CustomisationType, eGroupCustomisationData> CustomisationDico;
    /// <summary>
    /// Keyed by FolderId, not by type, so one pick can feed several folders through its category's
    /// LinkedWith list.
    /// </summary>
    public Dictionary<int, ImageElement> LayerDico;

    /// <summary>
    /// Reset colours for each type, written once in Awake and only read afterwards. ColorDico holds
    /// the editable copies.
    /// </summary>
    private Dictionary<CustomisationType, ColorExtended> baseColorDico;
    public Dictionary<CustomisationType, ColorExtended> ColorDico;


    [Space(20)]
    public eGroupCustomisationData DefaultHairWithHat;
    /// <summary>
    /// Source for GetDefaultCustomisation, searched by type with Find; the first match wins.
    /// </summary>
    public List<eGroupCustomisationData> DefaultCustomisations;
    public ColorExtended ColorExtended;

    public eGroupCustomisationData GetDefaultCustomisation(CustomisationType customisationType)
    {
        // Returns a new instance built from the list entry. Setting isNew or Disabled on the
        // result therefore leaves the entry in DefaultCustomisations unchanged.
        return new eGroupCustomisationData(DefaultCustomisations.Find(w => w.CustomisationType == customisationType));
    }

    bool hatIsSelected
    {
        get
        {
            CustomisationDico.TryGetValue(CustomisationType.Hat, out var hat);
            // A stored hat with id 0 or below counts as no hat.
            return hat != null && hat.id > 0;
        }
    }


    GroupCustomisationData selectedCategory;
    /// <summary>
    /// Setting a category also recomputes the Disabled flag of each of its items. SetCustomisation
    /// later checks that flag to refuse a pick with an info message. A null category is stored
    /// without any flag changes.
    /// </summary>
    public GroupCustomisationData SelectedCategory
    {
        get => selectedCategory; set
        {
            if (value != null)
            {
                if (value.CustomisationType == CustomisationType.Lipstick)
                {
                    // The Lipstick list is cut to its first two items on the category object
                    // itself, so the category must hold at least two. The second item is enabled
                    // only while a Mouth with id above 0 is stored.
                    value.CustomisationList = new List<eGroupCustomisationData>() { value.CustomisationList[0], value.CustomisationList[1] };
                    if (CustomisationDico.ContainsKey(CustomisationType.Mouth) &&
                        CustomisationDico[CustomisationType.Mouth] != null &&
                        CustomisationDico[CustomisationType.Mouth].id > 0)
                    {
                        value.CustomisationList[1].Disabled = false;
                    }
                    else
                    {
                        value.CustomisationList[1].Disabled = true;
                    }
                }
                else
                {
                    foreach (var c in value.CustomisationList)
                    {
                        // Hair items are disabled while a hat is worn, unless their id is in the
                        // configuration's AllowedHairWithHat list. Every other item in a
                        // non-lipstick category is re-enabled.
                        if (c.CustomisationType == CustomisationType.Hair && hatIsSelected && !SceneSingleton<GameManager>.Instance.Configuration.AllowedHairWithHat.Contains(c.id))
                        {
                            c.Disabled = true;
                        }
                        else
                        {
                            c.Disabled = false;
                        }
                    }
                }
            }
            selectedCategory = value;
        }
    }

    /// <summary>
    /// Invoked by ResetAllColors and ClearColor after ColorDico changes.
    /// </summary>
    public Action UpdateColor;
    public Shader Shader;

    int colorMode;
    Color imageElementColor;
    eGroupCustomisationData selectedCustomisation;

    // --------------------------------- MONO ---------------------------------
    void Awake()
    {
        // Colours come from GameManager.Categories, so GameManager must already hold its
        // categories when Awake runs. A type listed twice makes Add throw.
        baseColorDico = new Dictionary<CustomisationType, ColorExtended>();
        ColorDico = new Dictionary<CustomisationType, ColorExtended>();

        foreach (var c in SceneSingleton<GameManager>.Instance.Categories)
        {
            ColorExtended col;
            // Mustache, hair and beard share one base colour. Lipstick gets another with a nonzero
            // Lum. Every other type gets R, G and B of 0.75 with Lum 0.
            switch (c.CustomisationType)
            {
                case CustomisationType.Mustache:
                case CustomisationType.Hair:
                case CustomisationType.Beard:
                    col = new ColorExtended()
                    {
                        R = 0.1187091f,
                        G = 0.09089264f,
                        B = 0f
                        ,
                        Lum = 0f
                    };
                    break;
                case CustomisationType.Lipstick:
                    col = new ColorExtended()
                    {
                        R = 1f,
                        G = 0f,
                        B = 0f,
                        Lum = 0.2f
                    };
                    break;
                default:
                    col = new ColorExtended()
                    {
                        R = 0.75f,
                        G = 0.75f,
                        B = 0.75f,
                        Lum = 0f
                    };
                    break;
            }
            baseColorDico.Add(c.CustomisationType, col);

        }

        // ColorDico gets separate objects, so editing a working colour never changes the reset
        // value in baseColorDico.
        foreach (var c in baseColorDico)
        {
            ColorDico.Add(c.Key, new ColorExtended()
            {
                R = c.Value.R,
                B = c.Value.B,
                G = c.Value.G,
                Lum = c.Value.Lum
            });
        }
    }

    void Start()
    {
        // Init runs as a coroutine so it can wait between steps. Nothing may call SetCustomisation
        // before its first delay ends, because the dictionaries are only created after that delay.
        StartCoroutine(Init());
    }

    // --------------------------------- BUILD ---------------------------------
    IEnumerator Init()
    {
        yield return new WaitForSeconds(0.1f);

        CustomisationDico = new Dictionary<CustomisationType, eGroupCustomisationData>();
        LayerDico = new Dictionary<int, ImageElement>();

        // UpdateColor is invoked without a null check, so something must have subscribed to it by
        // this point.
        ResetAllColors();

        if (AutoLoadCustomisationFromCategories != null)
        {
            foreach (GroupCustomisationData category in AutoLoadCustomisationFromCategories)
            {
                // Each fallback item goes through the normal SetCustomisation path, one every 0.1
                // s, so the clash rules apply in list order. For example, a Mask category listed
                // after Hair resets the hair that was just applied.
                SetCustomisation(category.CustomisationList[category.FallbackCustomisationIndex]);
                yield return new WaitForSeconds(0.1f);
            }
        }

        // Picking the first GameManager category runs the SelectedCategory setter, which sets
        // Disabled flags against the items just loaded.
        SelectedCategory = SceneSingleton<GameManager>.Instance.Categories[0];

    }

    public void SetCustomisation(eGroupCustomisationData customisationElement)
    {
        if (customisationElement == null)
        {
            Debug.Log("Unable to SetCustomisation : eCustomisation is null");
            return;
        }

        // Disabled flags come from the SelectedCategory setter. Only Hair and Lipstick picks are
        // refused here, and a refused pick changes no state.
        if (customisationElement.Disabled && customisationElement.CustomisationType == CustomisationType.Hair)
        {
            SceneSingleton<GameManager>.Instance.SetInfoMessage("Impossible d'utiliser cette coupe avec un chapeau");
            return;
        }

        if (customisationElement.Disabled && customisationElement.CustomisationType == CustomisationType.Lipstick)
        {
            SceneSingleton<GameManager>.Instance.SetInfoMessage("Veuillez choisir une bouche");
            return;
        }

        // Stores the caller's object itself, so the isNew flag set at the end lands on that same
        // object.
        if (CustomisationDico.ContainsKey(customisationElement.CustomisationType))
        {
            CustomisationDico[customisationElement.CustomisationType] = customisationElement;
        }
        else
        {
            CustomisationDico.Add(customisationElement.CustomisationType, customisationElement);
        }

        switch (customisationElement.CustomisationType)
        {
            case CustomisationType.Background:
                {
                    // Background returns before RefreshAll runs. No layer is made for it, other
                    // flagged entries stay pending, and only the lock display is refreshed.
                    Background.Data = customisationElement;
                    UpdateLockDiplay();
                }
                return;
            case CustomisationType.Body:
                this.BodySelected = customisationElement.BodyType;

                // A body change flags every stored entry, so RefreshAll sends all of them to their
                // layers again.
                foreach (var type in CustomisationDico.Keys)
                {
                    CustomisationDico.TryGetValue(type, out var layer);
                    if (layer != null)
                    {
                        layer.isNew = true;
                    }
                }
                break;
            case CustomisationType.Mouth:
                // A new mouth also sends any stored lipstick to its layer again.
                CustomisationDico.TryGetValue(CustomisationType.Lipstick, out var lipstick);
                if (lipstick != null)
                {
                    lipstick.isNew = true;
                }
                break;
            case CustomisationType.Hat:
                {

                    CustomisationDico.TryGetValue(CustomisationType.Hair, out var hair);
                    // Putting on a hat swaps stored hair for DefaultHairWithHat when the hair's id
                    // is nonzero and not in AllowedHairWithHat. For example, hair id 5 missing
                    // from that list is replaced. Any mask or mask skin with a nonzero id is also
                    // reset to its default.
                    if (hair != null && hair.id != 0 && !SceneSingleton<GameManager>.Instance.Configuration.AllowedHairWithHat.Contains(hair.id))
                    {
                        CustomisationDico[CustomisationType.Hair] = DefaultHairWithHat;
                        CustomisationDico[CustomisationType.Hair].isNew = true;
                    }
                    CustomisationDico.TryGetValue(CustomisationType.Mask, out var mask);
                    if (mask != null && mask.id != 0)
                    {
                        CustomisationDico[CustomisationType.Mask] = this.GetDefaultCustomisation(CustomisationType.Mask);
                        CustomisationDico[CustomisationType.Mask].isNew = true;
                    }
                    CustomisationDico.TryGetValue(CustomisationType.MaskSkin, out var maskSkin);
                    if (maskSkin != null && maskSkin.id != 0)
                    {
                        CustomisationDico[CustomisationType.MaskSkin] = this.GetDefaultCustomisation(CustomisationType.MaskSkin);
                        CustomisationDico[CustomisationType.MaskSkin].isNew = true;
                    }
                }
                break;
            case CustomisationType.Mustache:
            case CustomisationType.Glasses:
            case CustomisationType.Nose:
            case CustomisationType.Hair:
            case CustomisationType.MouthAcc:
            case CustomisationType.Beard:
                {

                    // Each of these face items resets a worn mask or mask skin (id not 0) back to
                    // its default.
                    CustomisationDico.TryGetValue(CustomisationType.Mask, out var mask);
                    if (mask != null && mask.id != 0)
                    {
                        CustomisationDico[CustomisationType.Mask] = this.GetDefaultCustomisation(CustomisationType.Mask);
                        CustomisationDico[CustomisationType.Mask].isNew = true;
                    }
                    CustomisationDico.TryGetValue(CustomisationType.MaskSkin, out var maskSkin);
                    if (maskSkin != null && maskSkin.id != 0)
                    {
                        CustomisationDico[CustomisationType.MaskSkin] = this.GetDefaultCustomisation(CustomisationType.MaskSkin);
                        CustomisationDico[CustomisationType.MaskSkin].isNew = true;
                    }
                }
                break;
            case CustomisationType.Mask:
                {
                    // A mask resets every listed type that is already stored, whatever its id, to
                    // its default; types never stored are not added. The MaskSkin branch below
                    // does the same, with Mask in place of MaskSkin.
                    var removeList = new List<CustomisationType> { CustomisationType.Hat, CustomisationType.Hair, CustomisationType.Glasses, CustomisationType.Nose, CustomisationType.Mustache, CustomisationType.Beard, CustomisationType.MouthAcc, CustomisationType.MaskSkin };
                    foreach (var c in removeList)
                    {
                        CustomisationDico.TryGetValue(c, out var val);
                        if (val != null)
                        {
                            CustomisationDico[c] = this.GetDefaultCustomisation(c);
                            CustomisationDico[c].isNew = true;
                        }
                    }
                }
                break;
            case CustomisationType.MaskSkin:
                {
                    var removeList = new List<CustomisationType> { CustomisationType.Hat, CustomisationType.Hair, CustomisationType.Glasses, CustomisationType.Nose, CustomisationType.Mustache, CustomisationType.Beard, CustomisationType.MouthAcc, CustomisationType.Mask };
                    foreach (var c in removeList)
                    {
                        CustomisationDico.TryGetValue(c, out var val);
                        if (val != null)
                        {
                            CustomisationDico[c] = this.GetDefaultCustomisation(c);
                            CustomisationDico[c].isNew = true;
                        }
                    }
                }
                break;
        }

        // Flagged last, so RefreshAll sends the new pick together with any defaults swapped in
        // above.
        customisationElement.isNew = true;
        RefreshAll();
    }

    /// <summary>
    /// Redraws only entries flagged isNew and clears each flag, so a call with nothing flagged only
    /// refreshes the lock display. Each redrawn entry also sends a copy of its data, with FolderId
    /// changed, to every folder in its category's LinkedWith list. For example, a category linked
    /// with folders 12 and 13 updates its own folder plus 12 and 13.
    /// </summary>
    public void RefreshAll()
    {
        eGroupCustomisationData layer;
        foreach (var type in CustomisationDico.Keys)
        {
            CustomisationDico.TryGetValue(type, out layer);
            if (layer != null && layer.isNew)
            {
                this.UpdateCustomisation(layer);
                layer.isNew = false;

                // Every stored type needs a category in GameManager.Categories, because the result
                // of this lookup is used without a null check.
                GroupCustomisationData data = SceneSingleton<GameManager>.Instance.Categories.Find(w => w.CustomisationType == layer.CustomisationType);

                foreach (var c in data.LinkedWith)
                {
                    var extra = new eGroupCustomisationData(layer);
                    extra.FolderId = c;
                    extra.isNew = true;
                    this.UpdateCustomisation(extra);
                }
            }
        }
        UpdateLockDiplay();
    }

    /// <summary>
    /// Destroys every spawned layer and empties both dictionaries. It then reapplies the first item
    /// of the auto-load Body category, which rebuilds only the body layer. The background and
    /// colours are left as they are.
    /// </summary>
    public void RemoveAll()
    {
        foreach (var layer in LayerDico)
        {
            Destroy(layer.Value.gameObject);
            layer.Value.Data = null;
        }

        CustomisationDico.Clear();
        LayerDico.Clear();
        this.SetCustomisation(AutoLoadCustomisationFromCategories.Find(w => w.CustomisationType == CustomisationType.Body).CustomisationList[0]);
    }

    /// <summary>
    /// Replaces every working colour with a fresh copy of its base value, then notifies UpdateColor
    /// subscribers once.
    /// </summary>
    public void ResetAllColors()
    {
        foreach (var c in baseColorDico)
        {
            ColorDico[c.Key] = new ColorExtended(c.Value);
        }
        UpdateColor();
    }

    // --------------------------------- CYTENEX ---------------------------------

    public void ClearColor()
    {
        // Nose and Chin have no colour entry of their own here, so clearing either one resets the
        // Body colour. Any other type resets its own entry. SelectedCategory must be set and its
        // type must exist in baseColorDico, or the indexer throws.
        switch (SelectedCategory.CustomisationType)
        {
            case CustomisationType.Nose:
            case CustomisationType.Chin:
                ColorDico[CustomisationType.Body] = new ColorExtended(baseColorDico[CustomisationType.Body]);
                break;
            default:
                ColorDico[SelectedCategory.CustomisationType] = new ColorExtended(baseColorDico[SelectedCategory.CustomisationType]);
                break;
        }
        

        UpdateColor();
        SceneSingleton<GameManager>.Instance.SetInfoMessage("Couleur de base pour cette customisation");
    }
    // --------------------------------- UTILITY ---------------------------------
    public void UpdateCustomisation(eGroupCustomisationData customisationElement = null)
    {
        // A layer is created only for a non-null, non-background element whose FolderId has no
        // layer yet. With a null argument nothing is created or assigned.
        if (customisationElement != null && !LayerDico.ContainsKey(customisationElement.FolderId) && customisationElement.CustomisationType != CustomisationType.Background)
        {
            GameObject layerGO = Instantiate(LayerPrefab, LayerAnchor);
            ImageElement imageElement = layerGO.GetComponent<ImageElement>();

            LayerDico.Add(customisationElement.FolderId, imageElement);
        }

        // Keys are unique, so at most one layer receives the data.
        foreach (var layer in LayerDico)
        {
            if (customisationElement != null && layer.Key == customisationElement.FolderId)
            {
                layer.Value.Data = customisationElement;
            }
        }
    }

    /// <summary>
    /// Counts stored entries that belong to a paid pack whose PlayerPrefs flag is not 1; any count
    /// above zero shows the lock. Entries of other InAppType values never count. For example, one
    /// worn item from the inappId2 pack with that key unset (read as 0) gives showLock 1.
    /// </summary>
    void UpdateLockDiplay()
    {
        var showLock = 0;
        eGroupCustomisationData layer;
        foreach (var type in CustomisationDico.Keys)
        {
            CustomisationDico.TryGetValue(type, out layer);
            if (layer == null)
                continue;

            switch (layer.InAppType)
            {
                case InAppType.Flantier:
                    if (PlayerPrefs.GetInt(InAppManager.inappId, 0) == 1)
                    {

                    }
                    else
                    {
                        showLock++;
                    }
                    break;
                case InAppType.Martine:
                    if (PlayerPrefs.GetInt(InAppManager.inappId2, 0) == 1)
                    {

                    }
                    else
                    {
                        showLock++;
                    }
                    break;
                case InAppType.Dayz:
                    if (PlayerPrefs.GetInt(InAppManager.inappId3, 0) == 1)
                    {

                    }
                    else
                    {
                        showLock++;
                    }
                    break;
                case InAppType.CowBoy:
                    if (PlayerPrefs.GetInt(InAppManager.inappId4, 0) == 1)
                    {

                    }
                    else
                    {
                        showLock++;
                    }
                    break;
                default:
                    break;
            }
        }

        SceneSingleton<GameManager>.Instance.ShowOrHideLock(showLock > 0);
    }
}
