/*
 * Settings for one dialogue popup; WaterColorTutorial fills it with a localized body key.
 */
using UnityEngine.Events;

public class DialogueInfo
{
	public string dialogue_header;
	public string dialogue_body;
	public bool bLocalized;
	public EDialogueType eType;
	public UnityAction OkDelegate;
	public string DpCharacter;
	public EPosition ePos;
}
