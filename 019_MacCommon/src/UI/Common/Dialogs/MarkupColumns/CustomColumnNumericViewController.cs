/*
 * Drives the options panel for a numeric custom column. After the nib loads, it localizes the
 * labels, then binds the currency, format and decimal-places dropdowns and the include-in-totals
 * checkbox to a NumericPropertiesViewModel. Each dropdown takes its items from an enumerable on
 * the view model and writes the chosen title back on Activated. The currency dropdown is enabled
 * only while the view model reports a currency format. ViewDidLoad reads _vm, which only the
 * view-model constructor assigns.
 */
using System;
using System.Linq;
using AppKit;
using Mirilix.Core.Localization.Properties;
using Resources = Mirilix.Core.Localization.Properties.Resources;
using ElriLio.UIControls;
using static ValviDor.Model.Core.CustomColumns.ACustomColumnNumeric;
using ValviDor.ViewModel.Core.Interfaces;
using ValviDor.ViewModel.Core.MarkupColumns.CustomColumns;
using Foundation;
using Xamarin.Forms.Mac;

namespace Mac.Common.UI.Common.Dialogs.MarkupColumns
{
	[Register("CustomColumnNumericViewController")]
	public class CustomColumnNumericViewController : NSViewController
	{
		/// <summary>
		/// Null when the constructor receives a model that is not a NumericPropertiesViewModel,
		/// since it is assigned by an as-cast.
		/// </summary>
		NumericPropertiesViewModel _vm;
		#region Constructors

		// Called when created from unmanaged code
		public CustomColumnNumericViewController (IntPtr handle) : base (handle)
		{
			Initialize ();
		}
		
		// Called when created directly from a XIB file
		[Export ("initWithCoder:")]
		public CustomColumnNumericViewController (NSCoder coder) : base (coder)
		{
			Initialize ();
		}

		// Call to load from the XIB/NIB file
		public CustomColumnNumericViewController () : base ("CustomColumnNumericView", NSBundle.MainBundle)
		{
			Initialize ();
		}

		// Shared initialization code
		void Initialize ()
		{
		}
		
		#endregion

		public new CustomColumnNumericView View {
			get { return (CustomColumnNumericView)base.View; }
		}

		public CustomColumnNumericViewController(IViewModel pViewModel) : base("CustomColumnNumericView", NSBundle.MainBundle)
		{
			_vm = pViewModel as NumericPropertiesViewModel;
			Initialize();
		}

		public override void ViewDidLoad()
		{
			base.ViewDidLoad();

			CurrencySymbolLabel.StringValue = Resources.StrCurrencySymbolColon;
			DecimalPlacesLabel.StringValue  = Resources.StrDecimalPlacesColon;
			FormatLabel.StringValue         = Resources.StrFormat;
			IncludeInTotalsCheckbox.Title   = Resources.StrIncludeInTotals;
			
			CurrencySymbolDropdown.BindCollection("CurrencyOptionsEnumerable", _vm);
			// The converter translates between the dropdown's title text and the view model's
			// CurrencySymbol value in both directions.
			CurrencySymbolDropdown.SetTwoWayBinding<NumericPropertiesViewModel>("Title", source => source.CurrencySymbol, _vm, "Activated", new CurrencyValueConverterMac());
			// One-way binding: the dropdown turns off whenever IsFormatCurrency is false, without
			// changing the stored symbol.
			CurrencySymbolDropdown.SetOneWayBinding<NumericPropertiesViewModel>("Enabled", source => source.IsFormatCurrency, _vm, null);
					
			NumberFormatDropdown.BindCollection("FormatOptionsEnumerable", _vm);
			// The format converter maps the chosen title to the view model's Format value and
			// back.
			NumberFormatDropdown.SetTwoWayBinding<NumericPropertiesViewModel>("Title", source => source.Format, _vm, "Activated", new NumericFormatValueConverterMac());
	
			DecimalPlacesDropdown.BindCollection("DecimalPlacesOptionsEnumerable", _vm);
			// No converter is passed, so the title goes to DecimalPlaces unconverted.
			DecimalPlacesDropdown.SetTwoWayBinding<NumericPropertiesViewModel>("Title", source => source.DecimalPlaces, _vm, "Activated", null);
	
			IncludeInTotalsCheckbox.SetTwoWayBinding<NumericPropertiesViewModel>("State", source => source.IncludeInTotals, _vm, "Activated", new CheckBoxConverter());
	
			// Set once rather than bound, so a later change to HasIncludeInTotalsOption does not
			// show or hide the checkbox.
			IncludeInTotalsCheckbox.Hidden = _vm.HasIncludeInTotalsOption == false;
		}

		[Outlet]
		CurrencySymbolDropdownButton CurrencySymbolDropdown { get; set; }

		[Outlet]
		BBStyledTextLabel CurrencySymbolLabel { get; set; }

		[Outlet]
		DefaultValueDropdownButton DecimalPlacesDropdown { get; set; }

		[Outlet]
		BBStyledTextLabel DecimalPlacesLabel { get; set; }

		[Outlet]
		BBStyledTextLabel FormatLabel { get; set; }

		[Outlet]
		BBStyledCheckbox IncludeInTotalsCheckbox { get; set; }

		[Outlet]
		NumberFormatDropdownButton NumberFormatDropdown { get; set; }

		/// <summary>
		/// Disposes and clears each outlet, skipping those that are null.
		/// </summary>
		void ReleaseDesignerOutlets ()
		{
			if (CurrencySymbolDropdown != null) {
				CurrencySymbolDropdown.Dispose ();
				CurrencySymbolDropdown = null;
			}

			if (DecimalPlacesDropdown != null) {
				DecimalPlacesDropdown.Dispose ();
				DecimalPlacesDropdown = null;
			}

			if (CurrencySymbolLabel != null) {
				CurrencySymbolLabel.Dispose ();
				CurrencySymbolLabel = null;
			}

			if (DecimalPlacesLabel != null) {
				DecimalPlacesLabel.Dispose ();
				DecimalPlacesLabel = null;
			}

			if (FormatLabel != null) {
				FormatLabel.Dispose ();
				FormatLabel = null;
			}

			if (IncludeInTotalsCheckbox != null) {
				IncludeInTotalsCheckbox.Dispose ();
				IncludeInTotalsCheckbox = null;
			}

			if (NumberFormatDropdown != null) {
				NumberFormatDropdown.Dispose ();
				NumberFormatDropdown = null;
			}
		}
	}
}
