// Written to JSON by name ("DressUpType").
public enum DressTypes
{
	NONE,
	HAIR,
	CAPE,
	TOPS,
	SKIRTS,
	DRESSES,
	LEGGINS,
	SHOES,
	NECKS,
	BAGS,
	HATS
}
