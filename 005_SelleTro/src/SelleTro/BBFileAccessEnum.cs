namespace SelleTro
{
	/// <summary>
	/// Reports the access found for a path; DirNotFound and UnknownAccess mean the path could not
	/// be classified as read-write, read-only or denied.
	/// </summary>
	public enum BBFileAccessEnum
	{
		FileReadWrite,
		FileReadOnly,
		FileAccessDeny,
		DirNotFound,
		UnknownAccess,
		// The file cannot be reached at all: its drive is missing or not ready, access is refused,
		// or another process holds it open.
		DriveNotReady,
		NoAccess,
		NoSuchDrive,
		SharingViolation
	}
}
