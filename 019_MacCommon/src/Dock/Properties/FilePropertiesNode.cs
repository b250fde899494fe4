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
			// A view model whose model is not an IPropertiesModel leaves Model null; a null view
			// model throws here.
			Model = pViewModel.Model as IPropertiesModel;
			ViewModel = pViewModel;
        }
	}
}
