namespace Mirilix.Apple.PDF
{
	/// <summary>
	/// How a cloud storage folder is listed. Unknown is the unset value: a folder listing refuses it.
	/// </summary>
	public enum CloudStorageMode
	{
		Unknown,
		AddSession,
		Browse,
		Cache,
		DeviceOnly,
		HideMissingPagesAndProjects,
		Local,
		Offline,
		Online
	}
}
