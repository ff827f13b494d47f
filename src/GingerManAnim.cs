/*
 * Moves this object's parent in its sibling list: ChangeSorting(1) sends it to the end, and any
 * other value puts it at House's index minus one.
 */
using UnityEngine;

public class GingerManAnim : MonoBehaviour {
    public GameObject House;
    float temp;
    public float setTemp
    {
        get { return temp; }
        set { temp = value; }
    }
    public void ChangeSorting(int aboveAll)
    {
        if (aboveAll == 1)
        {
            transform.parent.SetAsLastSibling();
        }
        else
        {
            transform.parent.SetSiblingIndex(House.transform.GetSiblingIndex() - 1);
        }
    }
}
