/// <summary>
/// Loading from and saving to a named file, with each returning a bool.
/// </summary>
public interface ISeralizable
{
	bool LoadFromFile(string filename);
	bool SaveToFile(string filename);
}
