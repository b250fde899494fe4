/*
 * Editor for the checkmark custom column type, created by the add/modify dialog's content mapper
 * with the selected view model. ViewDidLoad localizes the label and binds the default-value
 * dropdown. Its items are the CheckmarkValue options, and its Title is bound two-way to
 * DefaultValue through CheckmarkDefaultValuesValueConverterMac, writing back when an item is
 * activated.
 */
using Mirilix.Core.Localization.Properties;
using Resources = Mirilix.Core.Localization.Properties.Resources;
using ElriLio.UIControls;
using static ValviDor.Model.Core.CustomColumns.CustomColumnCheckmark;
using ValviDor.ViewModel.Core.Interfaces;
using ValviDor.ViewModel.Core.MarkupColumns.CustomColumns;
using AppKit;
using Foundation;
using Xamarin.Forms.Mac;

using System;

namespace Mac.Common.UI.Common.Dialogs.MarkupColumns
{
	[Register("CustomColumnCheckmarkViewController")]
	public partial class CustomColumnCheckmarkViewController : NSViewController
	{
		private CreateCustomColumnCheckmarkViewModel _vm;

		public CustomColumnCheckmarkViewController(IntPtr handle) : base(handle)
		{
			Initialize();
		}

		[Export ("initWithCoder:")]
		public CustomColumnCheckmarkViewController(NSCoder coder) : base(coder)
		{
			Initialize();
		}

		public CustomColumnCheckmarkViewController() : base("CustomColumnCheckmarkView", NSBundle.MainBundle)
		{
			Initialize();
		}

		void Initialize()
		{
		
		}

		new public CustomColumnCheckmarkView View => (CustomColumnCheckmarkView)base.View;

		public CustomColumnCheckmarkViewController(ICustomColumnViewModel pViewModel) : base("CustomColumnCheckmarkView", NSBundle.MainBundle)
		{
			// The other constructors, and a view model of another type, leave _vm null, yet
			// ViewDidLoad still binds to it.
			_vm = pViewModel as CreateCustomColumnCheckmarkViewModel;

			Initialize();
		}

		public override void ViewDidLoad()
		{
			base.ViewDidLoad();

			DefaultValueLabel.StringValue = Resources.StrDefaultColon;

			DefaultValueDropdown.BindCollection<CheckmarkValue>(nameof(_vm.DefaultValueOptionsEnumerable), _vm);
			// Because the binding targets Title rather than a selected object, the converter
			// translates between DefaultValue and the dropdown's title in both directions.
			DefaultValueDropdown.SetTwoWayBinding<CreateCustomColumnCheckmarkViewModel>(nameof(DefaultValueDropdown.Title),
				source => source.DefaultValue, _vm, "Activated", new CheckmarkDefaultValuesValueConverterMac());
		}
	}
}
