using Mirilix.Core.Application.Annotations;
using Platform.Common.Dock.Properties;
using Mirilix.Apple.Resources;
using Mirilix.Tabs.Properties;

namespace Mac.Common.Dock.Properties
{
	/// <summary>
	/// Properties section node for file properties; its single child panel shares this node's view
	/// model.
	/// </summary>
	public class FilePropertiesNode : ParentNode, IFilePropertiesNode, IPropertiesSectionNode
	{
		public IFilePropertiesViewModel ViewModel { get; private set; }

		public FilePropertiesNode(IAnnotationPropertyProvider pPropertyProvider)
		{
			ViewModel = new FilePropertiesViewModel(pPropertyProvider);
			Label = Resources.StrFileProperties;
			Child = new FilePropertiesPanelNode(ViewModel);
		}
	}

	public class FilePropertiesPanelNode : PanelNode
    {
		public FilePropertiesPanelNode(IFilePropertiesViewModel pViewModel) 
        {
			Label = Resources.StrFileProperties;
			// The view model must also implement IPanelViewModel, otherwise this cast yields null
			// and the access throws.
			Model = pViewModel.Model as IPropertiesModel;
			ViewModel = pViewModel;
        }
	}
}
