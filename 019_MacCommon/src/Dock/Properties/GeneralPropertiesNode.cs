/*
 * Two node classes build the general-properties section of a properties panel, and two view
 * classes supply top-down drawing surfaces. GeneralPropertiesNode creates the view model and
 * passes it to a single GeneralPropertiesPanelNode child. That child takes its Model from the view
 * model and, during construction, registers bindings for author, subject, comments and lock. The
 * binding step must come after Model and ViewModel are assigned.
 */
using Mirilix.Apple.Resources;
using Mirilix.Core.Application.Annotations;
using VeldaTix;
using Mirilix.Tabs.Properties;
using Platform.Common.Dock.Properties;
using AppKit;
using CoreGraphics;
using Foundation;

namespace Mac.Common.Dock.Properties
{
	public class GeneralPropertiesNode : ParentNode, IGeneralPropertiesNode, IPropertiesSectionNode
    {
		public GeneralPropertiesNode(IAnnotationPropertyProvider pPropertyProvider)
		{
			ViewModel = new GeneralPropertiesViewModel(pPropertyProvider);
			Label = Resources.StrGeneralProperties;
			Child = new GeneralPropertiesPanelNode(ViewModel);
		}

        public IGeneralPropertiesViewModel ViewModel
        {
            get; private set;
        }
    }

	public class GeneralPropertiesPanelNode : PanelNode
    {
        const float GENERAL_PANEL_HEIGHT = 230;

		public GeneralPropertiesPanelNode(IGeneralPropertiesViewModel pViewModel)
		{
			Label = Resources.StrGeneralProperties;
			Model = pViewModel.Model as IPropertiesModel;
			ViewModel = pViewModel;

            // Runs last in the constructor because it reads the Model and ViewModel set just
            // above.
            SetupBindings();
		}

        public void SetupBindings()
        {
            // These as-casts give null when the instances are not the concrete general-properties
            // types, and those nulls are passed to Binder unchanged.
            var viewModel = ViewModel as GeneralPropertiesViewModel;
            var model = Model as GeneralPropertiesModel;

			Binder.Bind<GeneralPropertiesPanelNode, GeneralPropertiesModel, GeneralPropertiesViewModel, string>(
				this, model, viewModel, m => m.Author, vm => vm.Author);

			Binder.Bind<GeneralPropertiesPanelNode, GeneralPropertiesModel, GeneralPropertiesViewModel, string>(
				this, model, viewModel, m => m.Subject, vm => vm.Subject);

			Binder.Bind<GeneralPropertiesPanelNode, GeneralPropertiesModel, GeneralPropertiesViewModel, string>(
				this, model, viewModel, m => m.Comments, vm => vm.Comments);

			Binder.Bind<GeneralPropertiesPanelNode, GeneralPropertiesModel, GeneralPropertiesViewModel, bool>(
				this, model, viewModel, m => m.Lock, vm => vm.Lock);
        }
	}

	public class PanelChildView : BBViewLayerBacked
	{
		public PanelChildView()
		{
		}

		/// <summary>
		/// Returning true puts the origin at the top-left, so y grows downward as subviews are laid
		/// out.
		/// </summary>
		public override bool IsFlipped{
			get{ return true;}
		}
	}
}
