/*
 * Declares a serializable string key and value pair, and an empty component that runs in edit
 * mode.
 */
using UnityEngine;
using SimpleJSON;

[System.Serializable]
public class LanguagePair
{
	public string Key;
	public string Value;
}

[ExecuteInEditMode]
public class LocalizationEditor : MonoBehaviour 
{

}
