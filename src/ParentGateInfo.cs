/// <summary>
/// Holds the actions for a parent gate that passes or fails.
/// </summary>
public struct ParentGateInfo
{
	public System.Action SuccessDelegate;
	public System.Action FailureDelegate;
}
