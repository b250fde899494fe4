/*
 * Builds the Layout entry of a properties tree. A parent node creates one layout view model from
 * the shared annotation property provider and units manager, and a child panel node shares that
 * view model. The panel takes its model from the view model and binds ten geometry values pairwise
 * between the two.
 */
using VeldaTix;
using Mirilix.Tabs.Properties;
using Platform.Common.Dock.Properties;

namespace Mac.Common.Dock.Properties
{
	public class LayoutPropertiesNode : ParentNode, ILayoutPropertiesNode
	{
		public LayoutPropertiesNode ()
		{
			ViewModel = new LayoutPropertiesViewModel (Application.AApplicationMac.Core.AnnotationPropertyProvider,
				Application.AApplicationMac.Core.UnitsManager);
			Label = Mirilix.Apple.Resources.Resources.StrLayout;
			Child = new LayoutPropertiesPanelNode (ViewModel);
		}

		public ILayoutPropertiesViewModel ViewModel
		{
			get;
			private set;
		}
	}

	public class LayoutPropertiesPanelNode : PanelNode
	{
		public LayoutPropertiesPanelNode(ILayoutPropertiesViewModel pViewModel)
		{
			Label = Mirilix.Apple.Resources.Resources.StrLayout;
			Model = pViewModel.Model as IPropertiesModel;
			ViewModel = pViewModel;

			// Runs last because the bindings read Model and ViewModel, which must already be set.
			SetupBindings ();
		}

		/// <summary>
		/// Sets up bindings between the model and the view model.
		/// </summary>
		public void SetupBindings()
		{
			var lViewModel = ViewModel as LayoutPropertiesViewModel;
			var lLayoutModel = Model as LayoutPropertiesModel;

			// Each call pairs one model property with the view-model property of the same name.
			Binder.Bind(this, lLayoutModel, lViewModel, m => m.X, vm => vm.X);
			Binder.Bind(this, lLayoutModel, lViewModel, m => m.Y, vm => vm.Y);

			Binder.Bind(this, lLayoutModel, lViewModel, m => m.X1, vm => vm.X1);
			Binder.Bind(this, lLayoutModel, lViewModel, m => m.Y1, vm => vm.Y1);

			Binder.Bind(this, lLayoutModel, lViewModel, m => m.X2, vm => vm.X2);
			Binder.Bind(this, lLayoutModel, lViewModel, m => m.Y2, vm => vm.Y2);

			Binder.Bind (this, lLayoutModel, lViewModel, m => m.Width, vm => vm.Width);
			Binder.Bind (this, lLayoutModel, lViewModel, m => m.Height, vm => vm.Height);

			Binder.Bind (this, lLayoutModel, lViewModel, m => m.Length, vm => vm.Length);
			Binder.Bind(this, lLayoutModel, lViewModel, m => m.Rotation, vm => vm.Rotation);
		}
	}
}
