// DownloadManager sorts ascending, so the lowest value is downloaded first.
public enum QueuePriority
{
	VeryHigh,
	High
}
