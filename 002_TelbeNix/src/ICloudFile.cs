namespace TelbeNix
{
	/// <summary>
	/// A cloud entry that is a file rather than a folder.
	/// </summary>
	public interface ICloudFile : ICloudEntry
	{
	}
}
