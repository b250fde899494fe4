/*
 * Document manager dialog that can be closed.
 */
namespace PlatformCommon
{
	public interface IDocumentManagerDialog
	{		
		void CloseDialog();
	}
}
