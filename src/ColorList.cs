/*
 * Serializable holder for an array of colors, so Unity can store a palette.
 */
using System;
using UnityEngine;

[Serializable]
public class ColorList
{
    public Color[] colorPallete;
}
