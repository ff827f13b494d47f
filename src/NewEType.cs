/// <summary>
/// The same three values as EType: None, Royal and Rebel, numbered 0 to 2.
/// </summary>
public enum NewEType
{
	None,
	Royal,
	Rebel
}
