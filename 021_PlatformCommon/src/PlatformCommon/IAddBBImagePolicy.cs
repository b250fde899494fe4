/*
 * Policy for adding an image, with Init and Reset hooks.
 */
namespace PlatformCommon
{
	public interface IAddBBImagePolicy
	{
		void Init ();
		void Reset ();
	}
}
