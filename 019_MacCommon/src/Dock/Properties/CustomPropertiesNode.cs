using Mirilix.Core.Application.Annotations;
using Mirilix.Tabs.Properties;
using Mirilix.Apple.Resources;
using Platform.Common.Dock.Properties;
using AppKit;

namespace Mac.Common.Dock.Properties
{
	/// <summary>
	/// Properties section for custom properties; the child panel is built from the view model
	/// created here.
	/// </summary>
	public class CustomPropertiesNode : ParentNode, ICustomPropertiesNode, IPropertiesSectionNode
    {

        public CustomPropertiesNode()
        {
			ViewModel = new CustomPropertiesViewModel();
			Label = Resources.StrCustomProperties;
			Child = new CustomPropertiesPanelNode(ViewModel);
        }
		/// <summary>
		/// Setting this later does not update the child panel, which keeps the original view model.
		/// </summary>
		public ICustomPropertiesViewModel ViewModel { get; set; }
	}

	public class CustomPropertiesPanelNode : PanelNode
    {
		public CustomPropertiesPanelNode(ICustomPropertiesViewModel pViewModel)
        {
			Label = Resources.StrCustomProperties;
			// Requires the view model's model to be an IPropertiesModel, otherwise Model ends up
			// null; a null view model throws here.
			Model = pViewModel.Model as IPropertiesModel;
			ViewModel = pViewModel;
		}
    }
}
