/*
 * Two classes build the file-attachments section of a properties panel. FileAttachmentNode creates
 * one view model, labels itself, and hands that view model to its single child,
 * FileAttachmentsPanelNode. The panel uses the view model's Model, cast to IPropertiesModel, as
 * its own Model.
 */
using Mirilix.Core.Application.Annotations;
using Mirilix.Tabs.Properties;
using Platform.Common.Dock.Properties;
using Mirilix.Apple.Resources;

namespace Mac.Common.Dock.Properties
{
	public class FileAttachmentNode : ParentNode, IFileAttachmentsNode, IPropertiesSectionNode
	{
		public IFileAttachmentsViewModel ViewModel { get; private set; }

		public FileAttachmentNode()
		{
			ViewModel = new FileAttachmentsViewModel();
			Label = Resources.StrFileAttachments;
			Child = new FileAttachmentsPanelNode(ViewModel);
		}
	}

	public class FileAttachmentsPanelNode : PanelNode
    {
		public FileAttachmentsPanelNode(IFileAttachmentsViewModel pViewModel)
        {
			Label = Resources.StrFileAttachments;
			Model = pViewModel.Model as IPropertiesModel;
			ViewModel = pViewModel;
        }

		//Needs to happen lazily, files can change in the background
		public override void Load()
		{
			// The view model is loaded here on each Load call rather than in the constructor.
			ViewModel.Load();
		}
	}
}
