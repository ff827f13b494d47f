/// <summary>
/// Device and screen classes, with None first and Default last.
/// </summary>
public enum EAspectRatio
{
	None,
	IPad,
	IPhone4,
	IPhone5,
	IPhoneRetina,
	iPhone,
	Android,
	Others,
	Default
}
