/*
 * Kind of cloud-plus item: none, callout or cloud.
 */
namespace PlatformCommon
{
	public enum CloudPlusItemType
	{
		None,
		Callout,
		Cloud
	}
}
