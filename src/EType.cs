/// <summary>
/// Faction choice of None, Royal or Rebel, valued 0 to 2.
/// </summary>
public enum EType
{
	None,
	Royal,
	Rebel
}
