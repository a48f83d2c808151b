/*
 * Stores a colour as 0–255 integer channels plus a separate fade colour O.
 */
using UnityEngine;

[System.Serializable]
public class eColor : ScriptableObject
{
    public int R;
    public int G;
    public int B;
    public Color O;

    static int deltaR = 6;
    static int deltaG = 11;
    static int deltaB = 25;

    public Color GetColor()
    {
        // Adds fixed offsets before scaling, so R 0 gives 6/255 and values above 255 exceed 1.
        return new Color((R+deltaR) / 255f, (G+deltaG) / 255f, (B+deltaB) / 255f); 
    }

    public Color GetFade()
    {
        return O;
    }
}
