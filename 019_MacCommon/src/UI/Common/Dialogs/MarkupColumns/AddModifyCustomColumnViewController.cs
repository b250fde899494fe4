/*
 * Drives the dialog for adding or modifying a custom markup column by binding its controls to an
 * AddModifyCustomColumnViewModel. Only the IViewModel constructor supplies that view model; the
 * other constructors leave _vm unset. ViewDidLoad localizes the static texts, then wires the name
 * field, the type dropdown, the content area and the OK and Cancel buttons to the view model.
 * SelectedTypeViewModel is the hub: the dropdown writes it, and the content area reads it and
 * shows an editor controller built for its runtime type. ViewDidAppear adjusts the hosting window,
 * so the view must already be in a window when it runs.
 */
using System;
using System.Linq.Expressions;
using Mirilix.Core.Localization.Properties;
using Resources = Mirilix.Core.Localization.Properties.Resources;
using ElriLio.UIControls;
using ValviDor.ViewModel.Core;
using ValviDor.ViewModel.Core.Interfaces;
using ValviDor.ViewModel.Core.MarkupColumns;
using ValviDor.ViewModel.Core.MarkupColumns.CustomColumns;
using AppKit;

using Foundation;
using Xamarin.Forms.Mac;

namespace Mac.Common.UI.Common.Dialogs.MarkupColumns
{
	[Register("AddModifyCustomColumnViewController")]
	public partial class AddModifyCustomColumnViewController : NSViewController
	{
		private AddModifyCustomColumnViewModel _vm;

		public AddModifyCustomColumnViewController(IntPtr handle) : base(handle)
		{
			Initialize();
		}

		[Export ("initWithCoder:")]
		public AddModifyCustomColumnViewController(NSCoder coder) : base(coder)
		{
			Initialize();
		}

		public AddModifyCustomColumnViewController() : base("AddModifyCustomColumnView", NSBundle.MainBundle)
		{
			Initialize();
		}

		void Initialize()
		{
		
		}

		new public AddModifyCustomColumnView View => (AddModifyCustomColumnView)base.View;

		public AddModifyCustomColumnViewController(IViewModel pViewModel) : base("AddModifyCustomColumnView", NSBundle.MainBundle)
		{
			// The as cast yields null when the passed view model is of another type, and every
			// binding in ViewDidLoad uses _vm as its source.
			_vm = pViewModel as AddModifyCustomColumnViewModel;

			Initialize();
		}


		public override void ViewDidAppear()
		{
			// Runs on every appearance, so the title and the hidden miniaturize and zoom buttons
			// are reapplied each time.
			View.Window.Title = Resources.StrAddColumn;

			View.Window.StyleMask ^= NSWindowStyle.Miniaturizable | NSWindowStyle.Resizable;
			// Lets the dialog appear alongside a window that is in full-screen mode.
			View.Window.CollectionBehavior |= NSWindowCollectionBehavior.FullScreenAuxiliary;

			View.Window.StandardWindowButton(NSWindowButton.MiniaturizeButton).Hidden = true;
			View.Window.StandardWindowButton(NSWindowButton.ZoomButton).Hidden = true;

			base.ViewDidAppear();
		}

		public override void ViewDidLoad()
		{
			base.ViewDidLoad();

			NameLabel.StringValue = Resources.StrNameColon;
			TypeLabel.StringValue = Resources.StrTypeColon;
			OptionsBox.Title = Resources.StrOptions;
			OkButton.Title = Resources.StrOK1;
			CancelButton.Title = Resources.StrCancel;

			//Bindings
			NameField.SetTwoWayBinding<AddModifyCustomColumnViewModel>(nameof(NSTextField.StringValue),
				source => source.Name, _vm, "Changed");

			// The dropdown's items are the TypeViewModels list; the selection binding below writes
			// SelectedTypeViewModel back when an item is activated.
			TypeDropdown.BindCollection<ICustomColumnViewModel>(nameof(_vm.TypeViewModels), _vm);

			TypeDropdown.SetTwoWayBinding<AddModifyCustomColumnViewModel>(nameof(TypeDropdown.SelectedObject),
				source => source.SelectedTypeViewModel, _vm, "Activated");

			// Maps each of the six create-view-model types to a factory for its editor controller;
			// the content view uses this to turn SelectedTypeViewModel into the editor it
			// displays.
			var contentMapper = new ViewControllerMapper();
			contentMapper.Add(typeof(CreateCustomColumnCheckmarkViewModel), component => new CustomColumnCheckmarkViewController(component as CreateCustomColumnCheckmarkViewModel));
			contentMapper.Add(typeof(CreateCustomColumnTextViewModel), component => new CustomColumnTextViewController(component as CreateCustomColumnTextViewModel));
			contentMapper.Add(typeof(CreateCustomColumnNumberViewModel), component => new CustomColumnNumberViewController(component as CreateCustomColumnNumberViewModel));
			contentMapper.Add(typeof(CreateCustomColumnDateViewModel), component => new CustomColumnDateViewController(component as CreateCustomColumnDateViewModel));
			contentMapper.Add(typeof(CreateCustomColumnFormulaViewModel), component => new CustomColumnFormulaViewController(component as CreateCustomColumnFormulaViewModel));
			contentMapper.Add(typeof(CreateCustomColumnChoiceViewModel), component => new CustomColumnChoiceViewController(component as CreateCustomColumnChoiceViewModel));
			CustomColumnContentView.Mapper = contentMapper;
			CustomColumnContentView.SetOneWayBinding(nameof(ContentView.Content), nameof(_vm.SelectedTypeViewModel), _vm);

			OkButton.BindToCommand<AddModifyCustomColumnViewModel>(_vm, source => source.OkCommand);
			CancelButton.BindToCommand<AddModifyCustomColumnViewModel>(_vm, source => source.CancelCommand);
		}
	}
}
