/*
 * Exposes the file access view model and returns a recents model.
 */
namespace Mirilix.Foundation.Core.FileAccess
{
	public interface IFileAccessFactory
	{
		IFileAccessViewModel FileAccessViewModel { get; }
		IFileAccessModel GetFileAccessRecentsModel();
	}
}
