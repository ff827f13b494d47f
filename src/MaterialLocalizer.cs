/*
 * Swaps material textures to match the game language: for each key, the localized text names a
 * texture under Resources, which is loaded onto the material at the same index. The component
 * stays subscribed to LocalizationManager for its lifetime and refreshes whenever it is enabled;
 * with SelfTarget it targets only its renderer's material.
 */
using UnityEngine;
using SimpleJSON;

public class MaterialLocalizer : MonoBehaviour, ILocalizable {
	public Material[] TargetMaterial;
	public string[] TargetKeys = new string[1];
	
	public bool SelfTarget = true;
	
	void Awake()
	{
		LocalizationManager.Instance.Subscribe(this);
		
		if(SelfTarget)
		{
			TargetMaterial = new Material[1];
			TargetMaterial[0] = GetComponent<Renderer>().material;
		}
	}
	
	void OnEnable()
	{
		Refresh();
	}

	void OnDestroy()
	{
		LocalizationManager.Instance.UnSubscribe(this);
	}
	
	public void Refresh()
	{
		if(TargetMaterial.Length != TargetKeys.Length)
		{
			Debug.LogError("Number of targets and keys should be the same...");
			return;
		}
		for(int i = 0; i < TargetMaterial.Length; i++) {
			TargetMaterial[i].mainTexture = Resources.Load<Texture>(LocalizationManager.Instance.GetText(TargetKeys[i]));
		}
	}
}
