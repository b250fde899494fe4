/*
 * Document manager view model holding the current folder path.
 */
namespace PlatformCommon
{
	public interface IDocumentManagerViewModel
	{		
		string CurrentFolderPath { get; set;}
	}
}
