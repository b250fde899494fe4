/*
 * Policy for adding a file attachment, with Init and Reset hooks.
 */
namespace PlatformCommon
{
	public interface IAddFileAttachmentPolicy
	{
		void Init ();
		void Reset ();
	}
}
