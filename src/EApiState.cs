/// <summary>
/// State of an API request: none, requesting or ready, valued 0 to 2.
/// </summary>
public enum EApiState
{
	None,
	Requesting,
	Ready
}
