/// <summary>
/// Declares one Refresh method that takes no arguments and returns nothing.
/// </summary>
public interface ILocalizable
{
	void Refresh();
}
