/// <summary>
/// Tutorial steps; WaterColorTutorial calls Execute again from its OnClickOkay.
/// </summary>
public interface ITutorial
{
	void Init();
	void Execute();
	void FireTutorialDialogue();
	void OnClickOkay();
}
