/*
 * Per-language font and best-fit size range, read by TextLocalizer.Refresh.
 */
using System;
using UnityEngine;

[Serializable]
public class CustomFont
{
    public string Language;
    public Font   TargetFont;
    public int    FontSizeMin;
    public int    FontSizeMax;
}
