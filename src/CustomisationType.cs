/// <summary>
/// Names each customisation category, such as accessories, face parts, body, bag and background,
/// used by group and model data.
/// </summary>
public enum CustomisationType
{
    Mask,
    Hat,
    Mustache,
    Glasses,
    Nose,
    Hair,
    MouthAcc,
    Beard,
    NeckAcc,
    Ear,
    Sweat,
    TeeShirtAcc,
    TeeShirt,
    Chin,
    Mouth,
    Lipstick,
    Eyes,
    Face,
    Body,
    Bag,
    MaskSkin,
    Background
    
}
