/*
 * Builds the Options entry of a properties tree: a parent node creates one options view model from
 * the annotation property provider, and a child panel shares it and takes its model from it.
 */
using Mirilix.Tabs.Properties;
using Platform.Common.Dock.Properties;

namespace Mac.Common.Dock.Properties
{
	public class OptionsNode : ParentNode, IOptionsNode
	{
		public OptionsNode ()
		{
			ViewModel = new OptionsViewModel (PlatformCommon.AApplicationBase.Core.AnnotationPropertyProvider);
			Label = Mirilix.Apple.Resources.Resources.StrOptions;
			Child = new OptionsPanelNode(ViewModel);
		}

		public IOptionsViewModel ViewModel
		{
			get;
			private set;
		}
	}

	public class OptionsPanelNode : PanelNode
	{
		public OptionsPanelNode(IOptionsViewModel pViewModel)
		{
			Label = Mirilix.Apple.Resources.Resources.StrOptions;
			Model = pViewModel.Model as IPropertiesModel;
			ViewModel = pViewModel;
		}
	}
}
