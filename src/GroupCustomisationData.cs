/*
 * Describes one customisation category as an asset: colour and display settings, a fallback item
 * index, lists of linked and excluded layer ids, and the items it holds.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class GroupCustomisationData : baseGroupCustomisationData
{
    [HideInInspector]
    public ColorExtended ColorExtended;
    [Space(20)]
    public int DisplayOrder;
    public bool EnableColorEdition;
    [HideInInspector]
    public bool IsSelector = true;
    public int FallbackCustomisationIndex;
    [Space(20)]
    public List<int> LinkedWith;
    public List<int> EcludedLayers;

    [Space(20)]
    public List<eGroupCustomisationData> CustomisationList;
}
