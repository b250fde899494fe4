/*
 * Region setting that tells whether the metric system is used.
 */
namespace PlatformCommon
{
	public interface IRegionInfo
	{
		bool IsMetric { get; }
	}
}
