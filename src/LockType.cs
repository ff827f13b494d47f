// Bit flags.
public enum LockType
{
	ECharms = 1,
	ERobotTail = 2,
	ENone = 4
}
