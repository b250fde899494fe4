/*
 * Drives the dialog that adds or edits a choice item. After the nib loads, it localizes the labels
 * and binds each control to an AddModifyChoiceItemViewModel, including an autocomplete list under
 * the subject field. Keys typed in the subject field reach ForwardCommand, which moves the list
 * selection, hides the list, or on Return calls Autocomplete. A double-click in the list reaches
 * Autocomplete through an exported selector. Autocomplete inserts the selected term and places the
 * caret after it, then asks the view model to hide the list. ViewDidLoad reads _vm, which only the
 * view-model constructor assigns.
 */
using System;
using AppKit;
using Mirilix.Core.Localization.Properties;
using Resources = Mirilix.Core.Localization.Properties.Resources;
using ElriLio.UIControls;
using ValviDor.ViewModel.Core.Interfaces;
using ValviDor.ViewModel.Core.MarkupColumns.CustomColumns;
using Foundation;
using SkiaSharp.Views.Mac;
using Xamarin.Forms.Mac;
using Mac.Common.UI.DynamicPropertiesToolbar.Controls.Converters;

namespace Mac.Common.UI.Common.Dialogs.MarkupColumns
{
	[Register("AddModifyChoiceItemViewController")]
	public class AddModifyChoiceItemViewController : NSViewController
	{
		/// <summary>
		/// Set only by the view-model constructor through an as-cast, so it is null when the passed
		/// model is of another type. Every binding and both command handlers dereference it.
		/// </summary>
		private readonly AddModifyChoiceItemViewModel _vm;
		/// <summary>
		/// Selector name that Autocomplete is exported under and that the table uses as its
		/// double-click action. Both uses must share this string for a double-click to reach the
		/// method.
		/// </summary>
		const string CC_CHOICEITEM_SUBJECT_AUTOCOMPLETE = "cc_choiceitem_subject_autocomplete";

		#region Constructors
		
		// Called when created from unmanaged code
		public AddModifyChoiceItemViewController(IntPtr handle) : base(handle)
		{
			Initialize();
		}
		
		// Called when created directly from a XIB file
		[Export ("initWithCoder:")]
		public AddModifyChoiceItemViewController(NSCoder coder) : base(coder)
		{
			Initialize();
		}

		// Call to load from the XIB/NIB file
		public AddModifyChoiceItemViewController() : base("AddModifyChoiceItemView", NSBundle.MainBundle)
		{
			Initialize();
		}

		// Shared initialization code
		void Initialize()
		{
		}
		
		#endregion

		/// <summary>
		/// Hides the base View with the typed view loaded from the nib. The cast throws if the
		/// nib's view is some other class.
		/// </summary>
		public new AddModifyChoiceItemView View
		{
			get { return (AddModifyChoiceItemView)base.View; }
		}

		/// <summary>
		/// Loads the same nib as the parameterless constructor but also keeps the view model that
		/// ViewDidLoad binds against.
		/// </summary>
		public AddModifyChoiceItemViewController(IViewModel pViewModel) : base("AddModifyChoiceItemView", NSBundle.MainBundle)
		{
			_vm = pViewModel as AddModifyChoiceItemViewModel;
			Initialize();
		}

		/// <summary>
		/// The window settings live here because they go through View.Window, which exists only
		/// once the view is placed in a window.
		/// </summary>
		public override void ViewDidAppear()
		{
			View.Window.Title = Resources.StrManageChoiceItem;
			// XOR toggles the bits rather than clearing them, so minimize and resize are removed
			// only if the nib's window had them set. If they were unset, XOR would add them
			// instead.
			View.Window.StyleMask ^= (NSWindowStyle.Miniaturizable | NSWindowStyle.Resizable);
			// FullScreenAuxiliary lets this window appear on the same space as a full-screen
			// window.
			View.Window.CollectionBehavior |= NSWindowCollectionBehavior.FullScreenAuxiliary;
			// Hiding the minimize and zoom buttons, on top of the style-mask change, leaves only
			// the close button visible in the title bar.
			View.Window.StandardWindowButton(NSWindowButton.MiniaturizeButton).Hidden = true;
			View.Window.StandardWindowButton(NSWindowButton.ZoomButton).Hidden = true;
			base.ViewDidAppear();
		}

		public override void ViewDidLoad()
		{
			base.ViewDidLoad();

			DescriptionLabel.StringValue = Resources.StrChooseTheTextForTheChoiceItemInTheItemFieldYou;
			ItemLabel.StringValue = Resources.StrItemColon;
			SubjectLabel.StringValue = Resources.StrSubjectColon;
			NumericValueCheckbox.Title = Resources.StrAssignNumericValueColon;
			DefaultCheckbox.Title = Resources.StrDefault;
			OkButton.Title = Resources.StrOK1;
			CancelButton.Title = Resources.StrCancel;
				
			// The Changed event pushes the text into Item on every edit, not only when editing
			// ends.
			ItemField.SetTwoWayBinding<AddModifyChoiceItemViewModel>("StringValue", source => source.Item, _vm, "Changed", null);
			// Typing in the subject field feeds SubjectDropdownVM.StringValue, which the
			// autocomplete list works from.
			SubjectField.SetTwoWayBinding<AddModifyChoiceItemViewModel>("StringValue", source => source.SubjectDropdownVM.StringValue, _vm, "Changed", null);
			// Sends the field editor's key commands to ForwardCommand. Commands it reports as
			// unhandled keep their normal text-editing behaviour.
			SubjectField.DoCommandBySelector = ForwardCommand;
			// The negation converter sets Hidden to the opposite of IsPopupOpen, so the list shows
			// only while the view model says the popup is open.
			SubjectTableView.EnclosingScrollView.SetOneWayBinding<AddModifyChoiceItemViewModel>("Hidden", source => source.IsPopupOpen, _vm, new BoolNegationConverter());
			
			var tableSource = new AutoCompleteDropdownTableSource(SubjectTableView);
			tableSource.BindCollection("DropdownCollection", _vm.SubjectDropdownVM);
			// Two-way selection binding: arrow-key moves made in the view model show as the table
			// selection, and clicks set SelectedItem, which Autocomplete reads.
			tableSource.SetTwoWayBinding<AddModifyChoiceItemViewModel>("SelectedObject", source => source.SubjectDropdownVM.SelectedItem, _vm, "PropertyChanged", null);
			SubjectTableView.Source = tableSource;
			SubjectTableView.DoubleAction = new ObjCRuntime.Selector(CC_CHOICEITEM_SUBJECT_AUTOCOMPLETE);
			// Makes the scroll view's height equal the table's height plus 2 points, so the
			// visible list grows with its rows. Priority 999 lets any required constraint win over
			// it.
			var constraint = SubjectTableView.EnclosingScrollView.HeightAnchor.ConstraintEqualToAnchor(SubjectTableView.HeightAnchor);
			constraint.Constant = 2;
			constraint.Priority = 999;
			constraint.Active = true;
			// Maximum vertical compression resistance stops other constraints from squeezing the
			// table's rows.
			SubjectTableView.SetContentCompressionResistancePriority(1000, NSLayoutConstraintOrientation.Vertical);
			SubjectTableView.WantsLayer = true;
			SubjectTableView.EnclosingScrollView.WantsLayer = true;
			SubjectTableView.EnclosingScrollView.DrawsBackground = true;
			// No elastic bounce, so the short list does not rubber-band when scrolled past its
			// ends.
			SubjectTableView.EnclosingScrollView.VerticalScrollElasticity = NSScrollElasticity.None;
	
			NumericValueCheckbox.SetTwoWayBinding<AddModifyChoiceItemViewModel>("State", source => source.HasNumericValue, _vm, "Activated", new CheckBoxConverter());
			// The numeric field binds to a separate TextFieldViewModel<float> rather than to the
			// dialog's view model.
			NumericValueField.SetTwoWayBinding<TextFieldViewModel<float>>("StringValue", source => source.Text, _vm.NumericFieldVM, "Changed", null);
			// Reformatting runs once when editing ends, not on every keystroke.
			NumericValueField.EditingEnded += (o, e) => {
				_vm.NumericFieldVM.FormatText();
			};
			// Two one-way bindings target the same Enabled property and share one converter that reads
			// both, so the field is enabled only while numeric values are on and the list is closed,
			// whichever changed last.
			var numericEnabled = new MultiBooleanAndConverter(() => !_vm.IsPopupOpen, () => _vm.HasNumericValue);
			NumericValueField.SetOneWayBinding<AddModifyChoiceItemViewModel>("Enabled", source => source.IsPopupOpen, _vm, numericEnabled);
			NumericValueField.SetOneWayBinding<AddModifyChoiceItemViewModel>("Enabled", source => source.HasNumericValue, _vm, numericEnabled);
			// The stepper and the field share NumericFieldVM: the stepper drives Value while the
			// field drives Text.
			NumericValueStepper.SetTwoWayBinding<TextFieldViewModel<float>>("FloatValue", source => source.Value, _vm.NumericFieldVM, "Activated", null);
			// Unlike the field, the stepper's Enabled follows HasNumericValue only, so it stays
			// enabled while the list is open.
			NumericValueStepper.SetOneWayBinding<AddModifyChoiceItemViewModel>("Enabled", source => source.HasNumericValue, _vm, null);
			NumericValueStepper.MaxValue = _vm.NumberPickerMaxValue;
			NumericValueStepper.MinValue = _vm.NumberPickerMinValue;
			// With wrapping off, the stepper stops at the view model's min and max instead of
			// jumping from one end to the other.
			NumericValueStepper.ValueWraps = false;
			DefaultCheckbox.SetTwoWayBinding<AddModifyChoiceItemViewModel>("State", source => source.IsDefault, _vm, "Activated", new CheckBoxConverter());

			OkButton.BindToCommand<AddModifyChoiceItemViewModel>(_vm, source => source.OkCommand, null, null);
			CancelButton.BindToCommand<AddModifyChoiceItemViewModel>(_vm, source => source.CancelCommand, null, null);
		}

        /// <summary>
        /// Reached by double-click through the exported selector and by Return through
        /// ForwardCommand. With no selected item, it only hides the list. BecomeFirstResponder
        /// comes before the range is set because CurrentEditor is available only while the field is
        /// being edited.
        /// </summary>
        [Export(CC_CHOICEITEM_SUBJECT_AUTOCOMPLETE)]
		void Autocomplete()
		{
            if (_vm.SubjectDropdownVM.SelectedItem != null)
            {
                _vm.SubjectDropdownVM.AddTermToExpressionCommand.Execute(null);
                SubjectField.BecomeFirstResponder();
                var recentTermEndIndex = _vm.SubjectDropdownVM.EndOfRecentlyAddedTermIndex;
                // A zero-length range is a caret. For example, an index of 7 puts the caret after
                // the seventh character, right behind the inserted term.
                SubjectField.CurrentEditor.SelectedRange = new Foundation.NSRange(recentTermEndIndex, 0);
            }

            _vm.HideAutoCompleteDropdownCommand.Execute(null);
		}
        /// <summary>
        /// Returning true tells the field editor the command was consumed, so it skips its own
        /// handling. For example, moveDown: steps through the list instead of moving the text
        /// cursor.
        /// </summary>
        bool ForwardCommand(NSControl pControl, NSTextView pTextView, ObjCRuntime.Selector pSelector)
        {
            bool handled = true;

            switch (pSelector.Name)
            {
                case "moveDown:":
                    _vm.SubjectDropdownVM.MoveSelectedToNextItemCommand.Execute(null);
                    break;
                case "moveUp:":
                    _vm.SubjectDropdownVM.MoveSelectedToPreviousItemCommand.Execute(null);
                    break;
                // Escape arrives as cancelOperation:, and both cancel selectors only hide the
                // list.
                case "cancelOperation:":
                case "cancel:":
                    _vm.HideAutoCompleteDropdownCommand.Execute(null);
                    break;
                // Return completes the selected term instead of ending editing in the field.
                case "insertNewline:":
                    Autocomplete();
                    break;
                // Any other selector falls back to normal text-field handling.
                default:
                    handled = false;
                    break;
            }

            return handled;
        }

		[Outlet]
		BBStyledButton CancelButton { get; set; }

		[Outlet]
		BBStyledCheckbox DefaultCheckbox { get; set; }

		[Outlet]
		BBStyledTextLabel DescriptionLabel { get; set; }

		[Outlet]
		BBStyledTextField ItemField { get; set; }

		[Outlet]
		BBStyledTextLabel ItemLabel { get; set; }

		[Outlet]
		BBStyledCheckbox NumericValueCheckbox { get; set; }

		[Outlet]
		BBStyledTextField NumericValueField { get; set; }

		[Outlet]
		BBStyledStepper NumericValueStepper { get; set; }

		[Outlet]
		BBStyledButton OkButton { get; set; }

		[Outlet]
		BBStyledTextField SubjectField { get; set; }

		[Outlet]
		BBStyledTextLabel SubjectLabel { get; set; }

		[Outlet]
		BBStyledTableView SubjectTableView { get; set; }

		/// <summary>
		/// Disposes and clears each outlet. The null checks skip outlets that were never connected
		/// or were already released.
		/// </summary>
		void ReleaseDesignerOutlets()
		{
			if (CancelButton != null) {
				CancelButton.Dispose();
				CancelButton = null;
			}

			if (DefaultCheckbox != null) {
				DefaultCheckbox.Dispose();
				DefaultCheckbox = null;
			}

			if (DescriptionLabel != null) {
				DescriptionLabel.Dispose();
				DescriptionLabel = null;
			}

			if (ItemField != null) {
				ItemField.Dispose();
				ItemField = null;
			}

			if (ItemLabel != null) {
				ItemLabel.Dispose();
				ItemLabel = null;
			}

			if (NumericValueCheckbox != null) {
				NumericValueCheckbox.Dispose();
				NumericValueCheckbox = null;
			}

			if (NumericValueField != null) {
				NumericValueField.Dispose();
				NumericValueField = null;
			}

			if (NumericValueStepper != null) {
				NumericValueStepper.Dispose();
				NumericValueStepper = null;
			}

			if (OkButton != null) {
				OkButton.Dispose();
				OkButton = null;
			}

			if (SubjectTableView != null) {
				SubjectTableView.Dispose();
				SubjectTableView = null;
			}

			if (SubjectField != null) {
				SubjectField.Dispose();
				SubjectField = null;
			}

			if (SubjectLabel != null) {
				SubjectLabel.Dispose();
				SubjectLabel = null;
			}
		}
	}
}
