/// <summary>
/// Two download priority levels: Normal is 0 and High is 1.
/// </summary>
public enum DownloadPriority
{
	Normal,
	High
}
