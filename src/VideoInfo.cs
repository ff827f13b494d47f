/// <summary>
/// Holds one video's identifiers, text fields, thumbnail address and categories as public fields.
/// </summary>
public class VideoInfo
{
	public int m_iID;
	public string m_sVideoID;
	public string m_sTitle;
	public string m_sDescription;
	public string m_sThumbnailUrl;
	public string m_sCategories;
	public string m_sCharacterID;
}
