/*
 * Interaction contract for building a temporary annotation.
 */
namespace PlatformCommon
{
	public interface IAddAnnotation
	{
		void BuildTempAnnotation ();
	}
}
