// Bit flags.
public enum PState
{
	EStateNew = 1,
	EStateRead = 2,
	EStateUnLocked = 16,
	EWinterPack = 32
}
