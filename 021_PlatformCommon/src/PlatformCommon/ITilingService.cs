namespace PlatformCommon
{
	/// <summary>
	/// Tiles pages for rendering; the platform factory creates it.
	/// </summary>
	public interface ITilingService
	{
	}
}
