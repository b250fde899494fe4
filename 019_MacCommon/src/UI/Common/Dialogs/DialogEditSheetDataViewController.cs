/*
 * Builds and runs a form for editing sheet data, with a discipline dropdown, issue-date dropdowns,
 * a revision field and, for a single-sheet view model only, drawing number and title fields.
 * ViewDidLoad builds every control into one vertical stack. ViewWillAppear then binds the controls
 * to the view model's properties and commands, and ViewWillDisappear disposes the bindings it
 * tracked. The controls must exist before they are bound, so the fields are created in CreateViews
 * and only wired later. The view model alone decides what happens on OK, Cancel and clear-date.
 */
using System.Collections.Generic;
using AppKit;
using Mirilix.Core.Localization.Properties;
using Resources = Mirilix.Core.Localization.Properties.Resources;
using ElriLio.UIControls;
using ValviDor.ViewModel.Core.Studio.Dialogs;
using Foundation;
using MacUIControls;
using Xamarin.Forms;
using Xamarin.Forms.Mac;

namespace Mac.Common.UI.Common.Dialogs {
    public class DialogEditSheetDataViewController : NSViewController
    {
        #region Fields

        /// <summary>
        /// Created only when the view model is a DialogEditSingleSheetViewModel, so it stays null
        /// otherwise. ViewWillAppear repeats the same type test before it binds this field and
        /// _titleField.
        /// </summary>
        private BBStyledTextField _drawingNumberField;
        private BBStyledTextField _titleField;

        private BBStyledDropdownButtonDefault _disciplineDropdown;


        private BBStyledDropdownButtonDefault _monthDropdown;
        private BBStyledDropdownButtonDefault _dayDropdown;
        private BBStyledDropdownButtonDefault _yearDropdown;


        /// <summary>
        /// Bound to ClearDateCommand in ViewWillAppear. It sits at the end of the date row.
        /// </summary>
        private BBStyledIconButton _clearDateButton;
        private BBStyledTextField _revisionField;

        private BBStyledButton _okButton;
        private BBStyledButton _cancelButton;

        private readonly ADialogEditSheetViewModel _vm;
        /// <summary>
        /// Holds the Binding objects returned by SetTwoWayBinding and BindToCommand so
        /// ViewWillDisappear can dispose them. The dropdown BindCollection and BindSelectedItem
        /// calls do not add to this list.
        /// </summary>
        private readonly List<Binding> _bindings;

        #endregion

        public NSColor BorderColor => DefaultColors.Singleton.DefaultUIForeground;

        #region Constructor

        public DialogEditSheetDataViewController(ADialogEditSheetViewModel inputBoxViewModel)
        {
            _vm = inputBoxViewModel;
            _bindings = new List<Binding>();
        }

        #endregion

        #region NSViewController Members

        /// <summary>
        /// Supplies a bare view with autoresizing-mask translation turned off, so the size comes
        /// from the stack-view constraints added in CreateViews.
        /// </summary>
        public override void LoadView()
        {
            this.View = new NSView() { TranslatesAutoresizingMaskIntoConstraints = false };
        }

        public override void ViewDidLoad()
        {
            CreateViews();
        }

        /// <summary>
        /// Rows are added top to bottom in call order: drawing number and title (single-sheet
        /// only), then discipline, issue date, revision, and finally the OK/Cancel row.
        /// </summary>
        private void CreateViews()
        {
            // Trailing alignment lines every row up on its right edge. Because the inputs are each
            // a fixed width, their left edges line up too, and the labels of different lengths end
            // just before them.
            var mainStackView = new NSStackView() { TranslatesAutoresizingMaskIntoConstraints = false, Orientation = NSUserInterfaceLayoutOrientation.Vertical, Distribution = NSStackViewDistribution.EqualSpacing, Alignment = NSLayoutAttribute.Trailing, Spacing = 12 };

            this.View.AddSubview(mainStackView);

            this.View.ApplyFillConstraint(mainStackView, 20, 20);

            // Only this view model type exposes DrawingNumber and DrawingTitle, so the two rows
            // are skipped for any other view model.
            if (_vm is DialogEditSingleSheetViewModel)
            {
                AddDrawingNumberField(mainStackView);
                AddTitleField(mainStackView);
            }
            AddDisciplineDropdown(mainStackView);
            AddIssuedFields(mainStackView);
            AddRevisionField(mainStackView);

            AddOkCancelViews(mainStackView);
        }

        private void AddDrawingNumberField(NSStackView parent)
        {
            var horizStackView = CreateHorizontalStackView();

            var statementLabel = new BBStyledTextLabel() { StringValue = Resources.StrDrawingNumberColon };
            _drawingNumberField = new BBStyledTextField();

            horizStackView.AddView(statementLabel, NSStackViewGravity.Trailing);
            horizStackView.AddView(_drawingNumberField, NSStackViewGravity.Trailing);

            // Fixes the input at 300 points wide. The discipline, title and revision rows use the
            // same width, which keeps their right-aligned inputs in one column.
            horizStackView.SetComponentWidth( _drawingNumberField, 300);

            parent.AddArrangedSubview(horizStackView);
        }

        private void AddTitleField(NSStackView parent)
        {
            var horizStackView = CreateHorizontalStackView();

            var statementLabel = new BBStyledTextLabel() { StringValue = Resources.StrTitleColon };
            _titleField = new BBStyledTextField();

            horizStackView.AddView(statementLabel, NSStackViewGravity.Trailing);
            horizStackView.AddView(_titleField, NSStackViewGravity.Trailing);

            horizStackView.SetComponentWidth(_titleField, 300);

            parent.AddArrangedSubview(horizStackView);
        }

        private void AddDisciplineDropdown(NSStackView parent)
        {
            var horizStackView = CreateHorizontalStackView();

            var statementLabel = new BBStyledTextLabel() { StringValue = Resources.StrDisciplineColon };
            _disciplineDropdown = new BBStyledDropdownButtonDefault();

            horizStackView.AddView(statementLabel, NSStackViewGravity.Trailing);
            horizStackView.AddView(_disciplineDropdown, NSStackViewGravity.Trailing);

            horizStackView.SetComponentWidth(_disciplineDropdown, 300);

            parent.AddArrangedSubview(horizStackView);
        }

        /// <summary>
        /// The date row holds a label, month, day and year dropdowns, and a clear button. The fixed
        /// widths (122, 50, 84 and a 20x20 button) total 276 points before spacing, which is close
        /// to the 300-point width of the other inputs.
        /// </summary>
        private void AddIssuedFields(NSStackView parent)
        {
            var horizStackView = CreateHorizontalStackView();

            var statementLabel = new BBStyledTextLabel() { StringValue = Resources.StrDateIssuedColon };
            _monthDropdown = new BBStyledDropdownButtonDefault();
            _dayDropdown = new BBStyledDropdownButtonDefault();
            _yearDropdown = new BBStyledDropdownButtonDefault();
            _clearDateButton = new BBStyledIconButton(ImageFactory.Current.Create("Resources/Misc/trash<theme>.svg"))
            {
                ImageScaling = NSImageScale.None,
                CornerRadius = 0,
                ToolTip = Resources.StrClearDate
            };

            horizStackView.AddView(statementLabel, NSStackViewGravity.Trailing);
            horizStackView.AddView(_monthDropdown, NSStackViewGravity.Trailing);
            horizStackView.AddView(_dayDropdown, NSStackViewGravity.Trailing);
            horizStackView.AddView(_yearDropdown, NSStackViewGravity.Trailing);
            horizStackView.AddView(_clearDateButton, NSStackViewGravity.Trailing);

            horizStackView.SetComponentWidth( _monthDropdown, 122);
            horizStackView.SetComponentWidth(_dayDropdown, 50);
            horizStackView.SetComponentWidth(_yearDropdown, 84);
            horizStackView.SetComponentWidth(_clearDateButton, 20);
            horizStackView.SetComponentHeight( _clearDateButton, 20);


            parent.AddArrangedSubview(horizStackView);
        }

        private void AddRevisionField(NSStackView parent)
        {
            var horizStackView = CreateHorizontalStackView();

            var statementLabel = new BBStyledTextLabel() { StringValue = Resources.StrRevisionColon };
            _revisionField = new BBStyledTextField();

            horizStackView.AddView(statementLabel, NSStackViewGravity.Trailing);
            horizStackView.AddView(_revisionField, NSStackViewGravity.Trailing);

            horizStackView.SetComponentWidth(_revisionField, 300);

            parent.AddArrangedSubview(horizStackView);
        }

        private void AddOkCancelViews(NSStackView parent)
        {
            var horizStackView = CreateHorizontalStackView();

            // KeyEquivalent "\r" makes the Return key press OK.
            _okButton = new BBStyledButton() { Title = Resources.StrOK1, KeyEquivalent = "\r" };
            horizStackView.AddView(_okButton, NSStackViewGravity.Trailing);
            _cancelButton = new BBStyledButton() { Title = Resources.StrCancel };
            horizStackView.AddView(_cancelButton, NSStackViewGravity.Trailing);

            // Cancel is sized to its own content plus 22 points, and OK copies that width. If
            // Cancel's intrinsic width is 60, both buttons become 82 points wide.
            _cancelButton.WidthAnchor.ConstraintEqualToConstant(_cancelButton.IntrinsicContentSize.Width + 22).Active = true;
            _okButton.WidthAnchor.ConstraintEqualToAnchor(_cancelButton.WidthAnchor).Active = true;

            parent.AddArrangedSubview(horizStackView);

            // Pins the button row to the main stack's right edge so the buttons sit at the bottom
            // right.
            horizStackView.TrailingAnchor.ConstraintEqualToAnchor(parent.TrailingAnchor).Active = true;
        }

        /// <summary>
        /// GravityAreas together with the Trailing gravity used by the callers packs each row's
        /// views against its right side, centred vertically.
        /// </summary>
        private NSStackView CreateHorizontalStackView()
        {
            return new NSStackView() { TranslatesAutoresizingMaskIntoConstraints = false, Orientation = NSUserInterfaceLayoutOrientation.Horizontal, Distribution = NSStackViewDistribution.GravityAreas, Alignment = NSLayoutAttribute.CenterY };
        }

        /// <summary>
        /// Bindings are made here, after ViewDidLoad has created the controls. The title and
        /// drawing-number bindings reuse the same type test as CreateViews, so they are never made
        /// against fields that were not created.
        /// </summary>
        public override void ViewWillAppear()
        {
            base.ViewWillAppear();

            if (_vm is DialogEditSingleSheetViewModel model)
            {
                _bindings.Add(_drawingNumberField.SetTwoWayBinding("StringValue", "DrawingNumber", model, "Changed"));
                _bindings.Add(_titleField.SetTwoWayBinding("StringValue", "DrawingTitle", model, "Changed"));
            }

            _dayDropdown.BindCollection("DayOptions", _vm, null, null);
            _dayDropdown.BindSelectedItem("SelectedDay", _vm, BindingMode.TwoWay);

            _monthDropdown.BindCollection("MonthOptions", _vm, null, null);
            _monthDropdown.BindSelectedItem("SelectedMonth", _vm, BindingMode.TwoWay);

            _yearDropdown.BindCollection("YearOptions", _vm, null, null);
            _yearDropdown.BindSelectedItem("SelectedYear", _vm, BindingMode.TwoWay);

            _clearDateButton.BindToCommand(_vm, "ClearDateCommand");

            _disciplineDropdown.BindCollection("DisciplineOptions", _vm, null, null);
            _disciplineDropdown.BindSelectedItem("SelectedDiscipline", _vm, BindingMode.TwoWay);

            _bindings.Add(_revisionField.SetTwoWayBinding("StringValue", "Revision", _vm, "Changed"));

            _bindings.Add(_okButton.BindToCommand(_vm, "OkCommand"));
            _bindings.Add(_cancelButton.BindToCommand(_vm, "CancelCommand"));
        }

        /// <summary>
        /// Disposes every tracked binding and empties the list, so a later ViewWillAppear starts
        /// again with fresh bindings.
        /// </summary>
        public override void ViewWillDisappear()
        {
            base.ViewWillDisappear();

            _bindings.ForEach(t => t.Dispose());
            _bindings.Clear();
        }

        #endregion

        #region Subclasses

        /// <summary>
        /// An NSFormatter that caps typed text at a fixed number of characters.
        /// </summary>
        private class DateEntryFormatter : NSFormatter
        {
            private readonly int _max;

            public DateEntryFormatter(int maxChars)
            {
                _max = maxChars;
            }

            /// <summary>
            /// A string within the limit is accepted as typed. A longer one is rejected and
            /// newString carries a shortened copy for AppKit to use instead. With a limit of 2,
            /// "123" returns false with newString "12", and "12" returns true.
            /// </summary>
            public override bool IsPartialStringValid(string partialString, out string newString, out NSString error)
            {
                error = null;
                newString = partialString;
                if (partialString.Length <= _max)
                {
                    return true;
                }
                newString = partialString.Substring(0, _max);
                return false;
            }
        }
        #endregion

    }
}
