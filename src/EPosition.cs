// Stored as an int in the tutorial file, so the order is the value.
public enum EPosition
{
	TOP,
	BOTTOM,
	TOP_FRONT
}
