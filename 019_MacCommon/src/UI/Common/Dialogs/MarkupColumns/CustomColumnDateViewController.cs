/*
 * Binds a date settings page to a CreateCustomColumnDateViewModel. ViewDidLoad localizes four
 * labels, then ties a default-style dropdown, a preview label, a date picker and a table of format
 * strings to the view model. The preview and the picker are enabled only while IsCustomStyle is
 * true, and the picker and dropdown push user edits back through converters. The view model must
 * come through the view-model constructor, since the other constructors leave _vm unset and
 * ViewDidLoad uses it.
 */
using System;
using AppKit;
using Mirilix.Core.Localization.Properties;
using Resources = Mirilix.Core.Localization.Properties.Resources;
using ElriLio.UIControls;
using ValviDor.Model.Core.CustomColumns;
using static ValviDor.Model.Core.CustomColumns.CustomColumnDate;
using ValviDor.ViewModel.Core.Interfaces;
using ValviDor.ViewModel.Core.MarkupColumns.CustomColumns;
using Foundation;
using Mac.Common.Converters;
using PlatformCommon;
using Xamarin.Forms.Mac;

namespace Mac.Common.UI.Common.Dialogs.MarkupColumns
{
	[Register("CustomColumnDateViewController")]
	public class CustomColumnDateViewController : NSViewController
	{
		#region Members

		/// <summary>
		/// Set only by the view-model constructor. It is an instance field here, as the nested data
		/// source never reads it.
		/// </summary>
		CreateCustomColumnDateViewModel _vm;

        #endregion

        #region Constructors

        // Called when created from unmanaged code
        public CustomColumnDateViewController(IntPtr handle) : base(handle)
        {
			// Note: this .ctor should not contain any initialization logic.
			Initialize();
        }
        
        // Called when created directly from a XIB file
        [Export("initWithCoder:")]
        public CustomColumnDateViewController(NSCoder coder) : base(coder)
        {
			// Note: this .ctor should not contain any initialization logic.
			Initialize();
        }
        
        // Call to load from the XIB/NIB file
		public CustomColumnDateViewController() : base("CustomColumnDateView", NSBundle.MainBundle)
		{
			// Note: this .ctor should not contain any initialization logic.
			Initialize();
		}
        
        // Shared initialization code
        void Initialize()
        {
        }

        #endregion

		//strongly typed view accessor
		public new CustomColumnDateView View
		{
			get
			{
				return (CustomColumnDateView)base.View;
			}
		}

		/// <summary>
		/// pViewModel has to be a CreateCustomColumnDateViewModel. The as-cast yields null for any
		/// other type, and ViewDidLoad reads _vm throughout.
		/// </summary>
		public CustomColumnDateViewController(ICustomColumnViewModel pViewModel)
			: base("CustomColumnDateView", NSBundle.MainBundle)
		{
			_vm = pViewModel as CreateCustomColumnDateViewModel;
			Initialize();
		}

		public override void ViewDidLoad()
		{
			base.ViewDidLoad();

			FormatLabel.StringValue = Resources.StrFormatColon;
			DefaultLabel.StringValue = Resources.StrDefaultColon;
			PreviewLabel.StringValue = Resources.StrPreviewColon;
			CustomLabel.StringValue = Resources.StrCustomColon;

			// The dropdown lists DefaultStyleOptionsEnumerable. Its Title maps to DefaultStyle
			// through DateStyleConverterMac and is written back when the user picks an entry and
			// Activated fires.
			DefaultDropdown.BindCollection(nameof(_vm.DefaultStyleOptionsEnumerable), _vm);
			DefaultDropdown.SetTwoWayBinding<CreateCustomColumnDateViewModel>(nameof(DefaultDropdown.Title), source => source.DefaultStyle,
				_vm, nameof(DefaultDropdown.Activated), new DateStyleConverterMac());

			// Preview only displays values: it follows CustomDatePreview and is enabled only while
			// a custom style is chosen.
			Preview.SetOneWayBinding<CreateCustomColumnDateViewModel>(nameof(Preview.StringValue), source => source.CustomDatePreview,
				_vm);
			Preview.SetOneWayBinding<CreateCustomColumnDateViewModel>(nameof(Preview.Enabled), source => source.IsCustomStyle,
				_vm);

			// The picker edits CustomDate through DateTimetoNSDateValueConverter, which translates
			// between the picker's date value and the view model's. It is enabled under the same
			// IsCustomStyle rule as Preview.
			DatePicker.SetTwoWayBinding<CreateCustomColumnDateViewModel>(nameof(DatePicker.DateValue), source => source.CustomDate,
				_vm, nameof(DatePicker.Activated), new DateTimetoNSDateValueConverter());
			DatePicker.SetOneWayBinding<CreateCustomColumnDateViewModel>(nameof(DatePicker.Enabled), source => source.IsCustomStyle,
				_vm);

			// Rows mirror FormatOptions. The source is assigned to the table before the selection
			// binding, and the selected row and Format stay in step in both directions.
			var dataSource = new DateFormatDataSource(TableView);
			dataSource.BindCollection(nameof(_vm.FormatOptions), _vm);
			TableView.Source = dataSource;
			dataSource.SetTwoWayBinding<CreateCustomColumnDateViewModel>(nameof(dataSource.SelectedObject), source => source.Format,
				_vm, "PropertyChanged");
		}

        // Strongly typed control accessors

        #region Outlets

        [Outlet]
        private BBStyledTextLabel CustomLabel { get; set; }

        [Outlet]
        private BBStyledDatePicker DatePicker { get; set; }

        [Outlet]
        private DateDefaultValuesDropdownButton DefaultDropdown { get; set; }

        [Outlet]
        private BBStyledTextLabel DefaultLabel { get; set; }

        [Outlet]
        private BBStyledTextLabel FormatLabel { get; set; }

        [Outlet]
        private BBStyledTextLabel Preview { get; set; }

        [Outlet]
        private BBStyledTextLabel PreviewLabel { get; set; }

        [Outlet]
        private BBStyledTableView TableView { get; set; }

        /// <summary>
        /// Disposes each outlet that is set and clears its property, so a repeated call releases
        /// nothing twice.
        /// </summary>
        void ReleaseDesignerOutlets()
        {
	        if (CustomLabel != null)
	        {
		        CustomLabel.Dispose();
		        CustomLabel = null;
	        }

	        if (DatePicker != null)
	        {
		        DatePicker.Dispose();
		        DatePicker = null;
	        }

	        if (DefaultDropdown != null)
	        {
		        DefaultDropdown.Dispose();
		        DefaultDropdown = null;
	        }

	        if (DefaultLabel != null)
	        {
		        DefaultLabel.Dispose();
		        DefaultLabel = null;
	        }

	        if (FormatLabel != null)
	        {
		        FormatLabel.Dispose();
		        FormatLabel = null;
	        }

	        if (TableView != null)
	        {
		        TableView.Dispose();
		        TableView = null;
	        }

	        if (PreviewLabel != null)
	        {
		        PreviewLabel.Dispose();
		        PreviewLabel = null;
	        }

	        if (Preview != null)
	        {
		        Preview.Dispose();
		        Preview = null;
	        }
        }

        #endregion

        #region Private Classes

        /// <summary>
        /// Each cell is a plain left-aligned label holding the format string, with nothing bound to
        /// it.
        /// </summary>
        private class DateFormatDataSource : ABindableTableSource<string>
        {
	        public DateFormatDataSource(NSTableView pTableView) : base(pTableView)
	        { }

	        protected override NSView CreateViewAndBindItem(string pItem, NSTableView tableView, NSTableColumn tableColumn,
		        nint row)
	        {
		        var result = new BBStyledTextLabel(pItem)
		        {
			        Alignment = NSTextAlignment.Left,
			        TextColor = DefaultColors.Singleton.DefaultPrimaryText
		        };

		        return result;
	        }

	        /// <summary>
	        /// Each row gets a new RowView with both arguments null, as in the choice table.
	        /// </summary>
	        public override NSTableRowView GetRowView(NSTableView tableView, nint row)
	        {
		        return new RowView(null, null);
	        }
        }

        #endregion
	}
}
