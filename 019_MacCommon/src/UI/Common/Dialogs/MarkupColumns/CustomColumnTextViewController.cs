/*
 * Edits a custom text column: a Multiline checkbox bound two-way to the view model, and a default
 * value entered either in a single-line field or in a multi-line text view. Both editors bind
 * two-way to the same DefaultValue, so they read and write one value. The single-line field is
 * hidden while Multiline is true and the text view while Singleline is true.
 */
using System;

using AppKit;
using Foundation;
using ElriLio.UIControls;
using ValviDor.ViewModel.Core.Interfaces;
using ValviDor.ViewModel.Core.MarkupColumns.CustomColumns;
using Xamarin.Forms.Mac;
using Mirilix.Core.Localization.Properties;
using Resources = Mirilix.Core.Localization.Properties.Resources;

namespace Mac.Common.UI.Common.Dialogs.MarkupColumns
{
	[Register("CustomColumnTextViewController")]
	public class CustomColumnTextViewController : NSViewController
	{
		#region Members

		/// <summary>
		/// Null when the constructor received another view model type; ViewDidLoad dereferences it
		/// without a check.
		/// </summary>
		private CreateCustomColumnTextViewModel _vm;

		#endregion Members


		#region Property Definitions

		[Outlet]
		BBStyledTextLabel DefaultValueLabel { get; set; }

		[Outlet]
		BBStyledTextView DefaultValueMultilineField { get; set; }

		[Outlet]
		BBStyledTextField DefaultValueSinglelineField { get; set; }

		[Outlet]
		BBStyledCheckbox MultilineCheckbox { get; set; }

		#endregion Properties


		#region Constructors

		// Called when created from unmanaged code
		public CustomColumnTextViewController(IntPtr handle) : base(handle)
		{
			Initialize();
		}

		// Called when created directly from a XIB file
		[Export("initWithCoder:")]
		public CustomColumnTextViewController(NSCoder coder) : base(coder)
		{
			Initialize();
		}

		// Call to load from the XIB/NIB file
		public CustomColumnTextViewController() : base("CustomColumnTextView", NSBundle.MainBundle)
		{
			Initialize();
		}

		// Shared initialization code
		void Initialize()
		{
		}

		#endregion Constructors


		#region Properties

		// Strongly typed view accessor
		public new CustomColumnTextView View
		{
			get
			{
				return (CustomColumnTextView)base.View;
			}
		}

		#endregion //Properties


		#region Privates Methods

		/// <summary>
		/// Disposes and clears each outlet that is set, so a repeated call disposes nothing twice.
		/// </summary>
		void ReleaseDesignerOutlets()
		{
			if (DefaultValueLabel != null)
			{
				DefaultValueLabel.Dispose();
				DefaultValueLabel = null;
			}

			if (DefaultValueMultilineField != null)
			{
				DefaultValueMultilineField.Dispose();
				DefaultValueMultilineField = null;
			}

			if (DefaultValueSinglelineField != null)
			{
				DefaultValueSinglelineField.Dispose();
				DefaultValueSinglelineField = null;
			}

			if (MultilineCheckbox != null)
			{
				MultilineCheckbox.Dispose();
				MultilineCheckbox = null;
			}
		}

		#endregion Private Methods


		#region Public Methods

		public CustomColumnTextViewController(ICustomColumnViewModel pViewModel) : base("CustomColumnTextView", NSBundle.MainBundle)
		{
			_vm = pViewModel as CreateCustomColumnTextViewModel;
			Initialize();
		}

		public override void ViewDidLoad()
		{
			base.ViewDidLoad();

			MultilineCheckbox.Title = Resources.StrMultiline;

			// Each click pushes the checkbox State through CheckBoxConverter into Multiline, which
			// in turn decides which editor is hidden.
			MultilineCheckbox.SetTwoWayBinding<CreateCustomColumnTextViewModel>(
				nameof(MultilineCheckbox.State),
				source => source.Multiline,
				_vm,
				"Activated",
				new CheckBoxConverter());

			DefaultValueLabel.StringValue = Resources.StrDefaultColon;

			// Starts hidden; the one-way binding below then drives Hidden from Multiline.
			DefaultValueSinglelineField.Hidden = true;

			DefaultValueSinglelineField.SetTwoWayBinding<CreateCustomColumnTextViewModel>(
				nameof(DefaultValueSinglelineField.StringValue),
				source => source.DefaultValue,
				_vm,
				"Changed"
			);

			DefaultValueSinglelineField.SetOneWayBinding<CreateCustomColumnTextViewModel>(
				nameof(DefaultValueSinglelineField.Hidden),
				source => source.Multiline,
				_vm
			);

			// The text view reports edits through TextDidChange rather than the Changed event the
			// single-line field uses.
			DefaultValueMultilineField.SetTwoWayBinding<CreateCustomColumnTextViewModel>(
				nameof(DefaultValueMultilineField.Value),
				source => source.DefaultValue,
				_vm,
				"TextDidChange"
			);

			// Hidden follows Singleline here, while the single-line field above follows Multiline.
			DefaultValueMultilineField.SetOneWayBinding<CreateCustomColumnTextViewModel>(
				nameof(DefaultValueMultilineField.Hidden),
				source => source.Singleline,
				_vm
			);

			// When Multiline turns true, NeedsDisplay is set so the text view is redrawn as it is
			// shown.
			DefaultValueMultilineField.SetOneWayBinding<CreateCustomColumnTextViewModel>(
				nameof(DefaultValueMultilineField.NeedsDisplay),
				source => source.Multiline,
				_vm
			);

			DefaultValueMultilineField.ShowsLayerBorder = true;
		}

		#endregion Public Methods
	}
}
