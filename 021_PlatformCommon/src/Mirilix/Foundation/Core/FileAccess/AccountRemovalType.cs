/*
 * Options for an account's files on removal: keep them, remove them, or copy them.
 */
namespace Mirilix.Foundation.Core.FileAccess
{
	public enum AccountRemovalType
	{
		KeepFiles = 0,
		RemoveFiles = 1,
		CopyFiles = 2,
	}
}
