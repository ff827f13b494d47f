/// <summary>
/// Kinds of dialogue popup; WaterColorTutorial shows the ETUTORIAL kind.
/// </summary>
public enum EDialogueType
{
	ETUTORIAL,
	EWELCOME
}
