/*
 * Holds a back sprite and a front sprite as one serializable pair.
 */
using UnityEngine;

[System.Serializable]
public class dualImage
{
    public Sprite Back;
    public Sprite Front;
};
