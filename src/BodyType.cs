/// <summary>
/// Enumerates body type choices: a default base plus four groups of three suffixed variants.
/// </summary>
public enum BodyType
{
    defaultBase,
    normal_H,
    normal_F_P,
    normal_F_G,
    mince_H,
    mince_F_P,
    mince_F_G,
    laink_H,
    laink_F_P,
    laink_F_G,
    gros_H,
    gros_F_P,
    gros_F_G,
}
