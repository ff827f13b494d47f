/// <summary>
/// Two difficulty levels: Easy is 0 and Medium is 1.
/// </summary>
public enum Level_Difficulty
{
	Easy,
	Medium
}
