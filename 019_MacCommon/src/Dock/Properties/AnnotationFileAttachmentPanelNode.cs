/*
 * Properties panel node for file attachment annotations. It builds the Mac view model from the
 * core annotation property provider and takes its Model from that view model.
 */
using PlatformCommon;
using Mirilix.Tabs.Properties;

namespace Mac.Common.Dock.Properties
{
	public class AnnotationFileAttachmentPanelNode : AppearancePropertiesPanelNode
	{

		public AnnotationFileAttachmentPanelNode()
		{
			ViewModel = new AnnotationFileAttachmentViewModelMac(AApplicationBase.Core.AnnotationPropertyProvider);
			Model = ViewModel.Model as IPropertiesModel;
		}
	}
}
