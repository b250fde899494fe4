/*
 * Parameterless callback raised after an orientation change.
 */
namespace PlatformCommon
{
	public delegate void HandlerOnAfterOrientationChange();
}
