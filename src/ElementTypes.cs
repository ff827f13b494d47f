// Written to JSON by name.
public enum ElementTypes
{
	NONE,
	IMAGE,
	CHARACTER
}
