/*
 * Parameterless callback raised before an orientation change.
 */
namespace PlatformCommon
{
	public delegate void HandlerOnBeforeOrientationChange();
}
