// Used as an index into three-entry arrays.
public enum EPuzzleDifficuilty
{
	Easy,
	Medium,
	Hard
}
