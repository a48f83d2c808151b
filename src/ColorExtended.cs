/*
 * Serializable colour record of three channel floats plus a Lum value, whose copy constructor
 * duplicates all four fields into a new instance.
 */
using System;
using UnityEngine;

[Serializable]
public class ColorExtended
{
    public ColorExtended()
    {
        
    }

    public ColorExtended(ColorExtended colorExtended)
    {
        this.R = colorExtended.R;
        this.G = colorExtended.G;
        this.B = colorExtended.B;
        this.Lum = colorExtended.Lum;
    }
    public float R;
    public float G;
    public float B;
    public float Lum;

}
