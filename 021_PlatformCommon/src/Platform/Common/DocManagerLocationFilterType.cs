/*
 * Location filters for the document manager: all, device or offline.
 */
namespace Platform.Common
{
	public enum DocManagerLocationFilterType
	{
		All,
		Device,
		Offline
	}
}
