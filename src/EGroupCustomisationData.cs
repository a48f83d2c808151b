/*
 * Describes one item inside a customisation group, adding an id, body type, in-app type and
 * selection flags to the shared folder data.
 */
using UnityEngine;

[System.Serializable]
public class eGroupCustomisationData : baseGroupCustomisationData
{
    [HideInInspector]
    public bool IsSelector;
    [HideInInspector]
    public bool isNew;
    /// <summary>
    /// Defaults to -1 when no id is set.
    /// </summary>
    public int id = -1;
    public BodyType BodyType;
    public InAppType InAppType;
    public bool IsAllowedWithHat;
    public bool Disabled;

    public eGroupCustomisationData()
    {
    }

    /// <summary>
    /// Copies the inherited FolderId, CustomisationType and FocusUpOrDown too, so the copy matches
    /// the source in every public field.
    /// </summary>
    public eGroupCustomisationData(eGroupCustomisationData other)
    {
        IsSelector = other.IsSelector;
        isNew = other.isNew;
        id = other.id;
        BodyType = other.BodyType;
        InAppType = other.InAppType;
        FolderId = other.FolderId;
        CustomisationType = other.CustomisationType;
        FocusUpOrDown = other.FocusUpOrDown;
        IsAllowedWithHat = other.IsAllowedWithHat;
        Disabled = other.Disabled;
    }
}
