/*
 * Folder row: it keeps the file cell's layout and sync behavior and replaces the system file icon
 * with ResourcesMac.OpenFileImage.
 */
using AppKit;
using Mirilix.Core.Application.ViewModels.Studio;

namespace Mac.Common
{
	public class ProjectFolderCell : ProjectFileCell
	{
        public ProjectFolderCell (StudioProjectViewModel pViewModel, string pName, ProjectFileTreeViewItem pItemNode) :
            base(pViewModel, pName, pItemNode)
		{
			SecondImageView.Image = ImageUtilities.GetImage (Mirilix.MacCommon.Properties.ResourcesMac.OpenFileImage);
		}

		protected override int SmallImageWidth
		{
			get
			{
				return 16;
			}
		}
	}
}
