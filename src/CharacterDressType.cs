/// <summary>
/// Six clothing categories for characters, a narrower set than DressTypes.
/// </summary>
public enum CharacterDressType
{
	SHOES,
	BAGS,
	JEWELS,
	SKIRTS,
	LEGGINS,
	HATS
}
