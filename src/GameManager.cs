/*
 * Acts as the scene-wide coordinator for the avatar editor. Start loads the JSON configuration
 * from Resources, gives the category list to one horizontal list and opens the first category,
 * whose parts then fill the second list. Random and previous/next choices end in
 * AvatarHandler.SetCustomisation. A few helpers show the info message and the lock object.
 */
using System.Collections.Generic;
using UnityEngine;
using Newtonsoft.Json;
using TMPro;
using Model;

public class GameManager : Root.DesignPatterns.SceneSingleton<GameManager> {
    /// <summary>
    /// Guards RandomiseCustomisation; it is set on entry and cleared by a coroutine one second
    /// later.
    /// </summary>
    private bool randomiseCustomisationIsBusy = false;
    public AvatarHandler AvatarHandler;

    [Space(10)]
    public GameObject Message;
    public GameObject ColorButton;
    public GameObject Lock;

    [Space(10)]
    public HorizontalRecyclingList HorizontalGroupCustomisationsList;
    public HorizontalRecyclingList HorizontalCustomisationsList;

    [Space(20)]
    public List<Color> Colors;

    [Space(20)]
    public List<GroupCustomisationData> Categories;

    // Récupère la totalité de la configuration # !! Volontaire !! #
    public Model.Configuration Configuration;

    void Start() {
        // Needs a TextAsset named config under a Resources folder; the whole file is deserialised
        // into Configuration.
        TextAsset json = Resources.Load<TextAsset>("config");
        Configuration = JsonConvert.DeserializeObject<Model.Configuration>(json.text);

        // The setter rebuilds the category list's items, so assigning it is enough to refresh that
        // list.
        HorizontalGroupCustomisationsList.CategorieList = Categories;

        // Categories must hold at least one entry.
        SwitchCategorie(Categories[0]);
    }

    public void SwitchCategorie(GroupCustomisationData category) {
        // The selection is stored before the check, so an empty category still becomes the
        // selected one (cells highlight it), while the color button and the parts list keep their
        // previous state.
        AvatarHandler.SelectedCategory = category;
        if (AvatarHandler.SelectedCategory.CustomisationList == null || AvatarHandler.SelectedCategory.CustomisationList.Count == 0) {
            Debug.Log("Unable to SwitchCategorie : CustomisationList is null or empty");
            return;
        }
        ColorButton.SetActive(category.EnableColorEdition);
        HorizontalCustomisationsList.CustomisationList = AvatarHandler.SelectedCategory.CustomisationList;
        // A new category always starts scrolled back to its first part.
        HorizontalCustomisationsList.SmoothScrollTo(0);
    }

    public void RandomiseCustomisation() {
        if (randomiseCustomisationIsBusy) {
            Debug.Log("RandomiseCustomisation is busy");
            return;
        }
        randomiseCustomisationIsBusy = true;
        // Allows one run per second. For example, a second call 0.5 s after the first is logged
        // and ignored.
        StartCoroutine(CoroutineUtils.DelaySeconds(() => { randomiseCustomisationIsBusy = false; }, 1));

        // Handles each category in turn: five types are left as they are, Hair is forced to the
        // default hair-with-hat, and every other type gets a random part. A picked part with a
        // purchase type other than None is skipped, so that category keeps its current part.
        foreach (GroupCustomisationData group in Categories) {
            switch (group.CustomisationType) {
                case CustomisationType.Mask:
                case CustomisationType.Mustache:
                case CustomisationType.Beard:
                case CustomisationType.MaskSkin:
                case CustomisationType.Background:
                    break;

                case CustomisationType.Hair:
                    SetCustomisation(AvatarHandler.Instance.DefaultHairWithHat);
                    break;

                default:
                    // The int overload of Random.Range excludes its upper bound, so the index runs
                    // from 0 to Count - 1.
                    int randomIndex = UnityEngine.Random.Range(0, group.CustomisationList.Count);
                    eGroupCustomisationData eCustomisation = group.CustomisationList[randomIndex];
                    if (eCustomisation != null && eCustomisation.InAppType != InAppType.None) {
                        break;
                    }
                    SetCustomisation(eCustomisation);
                    break;
            }
        }
    }

    public void ChoosePreviousOrNextCustomisation(int add) {

        // # Scrolle facilement les composants d'instances selon le même type d'instances (ex. : Hair ≠ null => Left = Hair or null / Right = Hair or null))

        var dico = AvatarHandler.CustomisationDico;
        // With nothing chosen yet for the category, it jumps to the second entry, so the list
        // needs at least two items.
        if (!dico.ContainsKey(AvatarHandler.SelectedCategory.CustomisationType)) {
            SetCustomisation(AvatarHandler.SelectedCategory.CustomisationList[1]);
        } else {
            eGroupCustomisationData selectedCustomisation = null;
            dico.TryGetValue(AvatarHandler.SelectedCategory.CustomisationType, out selectedCustomisation);

            if (selectedCustomisation != null) {
                var list = AvatarHandler.SelectedCategory.CustomisationList;
                // Finds the current part by id; if it is absent, FindIndex gives -1, so +1 lands
                // on the first entry and -1 wraps to the last.
                int index = list.FindIndex(w => w.id == selectedCustomisation.id);
                index = index + add;

                // Wraps past either end. With Count 5, index 4 + 1 becomes 0 and index 0 - 1
                // becomes 4; a larger step past an end also lands on the first or last item rather
                // than wrapping by the remainder.
                if (index >= list.Count) {
                    index = 0;
                }
                else if (index < 0) {
                    index = list.Count - 1;
                }

                Debug.Log("index : " + index + " list.Count : " + list.Count);

                SetCustomisation(list[index]);
            }
        }
    }

    public void SetCustomisation(eGroupCustomisationData eCustomisation) {
        AvatarHandler.SetCustomisation(eCustomisation);
    }

    public void RemoveAll() {
        AvatarHandler.RemoveAll();
    }

    #region Tools

    public void SetInfoMessage(string message) {
        // Resets scale and activates the object before setting the text; Message must carry a
        // TextMeshProUGUI component.
        Message.transform.localScale = Vector3.one;
        Message.SetActive(true);
        Message.GetComponent<TextMeshProUGUI>().text = message;
    }

    public void ShowOrHideLock(bool enable) {
        Lock.SetActive(enable);
    }

    #endregion
}
