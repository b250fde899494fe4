/*
 * Shows a modal-style input box: a statement line, a prompt label beside a text field, and
 * OK/Cancel buttons, all in one vertical stack. ViewDidLoad builds the controls. ViewWillAppear
 * binds the text field two-way to the view model's Value and the buttons to its OkCommand and
 * CancelCommand, and ViewWillDisappear disposes the button bindings kept in _bindings.
 */
using System.Collections.Generic;
using AppKit;
using Mirilix.Core.Localization.Properties;
using Resources = Mirilix.Core.Localization.Properties.Resources;
using ElriLio.UIControls;
using ValviDor.ViewModel.Core;
using Foundation;
using MacUIControls;
using Xamarin.Forms;
using Xamarin.Forms.Mac;

namespace Mac.Common.UI.Common.Dialogs
{
    public class InputBoxController : NSViewController
    {
        #region Fields

        private BBStyledTextField _textField;
        private BBStyledButton _okButton;
        private BBStyledButton _cancelButton;

        private readonly InputBoxViewModel _inputBoxViewModel;
        private readonly List<Binding> _bindings;

        #endregion

        #region Constructor

        /// <summary>
        /// Only stores the view model and prepares the binding list. No views exist until
        /// ViewDidLoad runs.
        /// </summary>
        public InputBoxController(InputBoxViewModel inputBoxViewModel)
        {
            _inputBoxViewModel = inputBoxViewModel;
            _bindings = new List<Binding>();
        }

        #endregion

        #region NSViewController Members

        public override void LoadView()
        {
            this.View = new NSView() { TranslatesAutoresizingMaskIntoConstraints = false };
        }

        public override void ViewDidLoad()
        {
            CreateViews();
        }

        /// <summary>
        /// Leading alignment puts the statement and prompt rows against the left margin. The button
        /// row is pulled right separately in CreateOkCancelViews.
        /// </summary>
        private void CreateViews()
        {
            var mainStackView = new NSStackView() { TranslatesAutoresizingMaskIntoConstraints = false, Orientation = NSUserInterfaceLayoutOrientation.Vertical, Distribution = NSStackViewDistribution.EqualSpacing, Alignment = NSLayoutAttribute.Leading, Spacing = 12 };

            this.View.AddSubview(mainStackView);

            this.View.ApplyFillConstraint(mainStackView, 20, 20);

            CreateStatementView(mainStackView);
            CreatePromptAndTextBoxView(mainStackView);
            CreateOkCancelViews(mainStackView);
        }

        /// <summary>
        /// Return triggers OK. Cancel is sized to its content plus 22 points, and OK matches it, so
        /// both buttons have the same width.
        /// </summary>
        private void CreateOkCancelViews(NSStackView parent)
        {
            var horizStackView = CreateHorizontalStackView();

            _okButton = new BBStyledButton() { Title = Resources.StrOK1, KeyEquivalent = "\r" };
            horizStackView.AddView(_okButton, NSStackViewGravity.Trailing);
            _cancelButton = new BBStyledButton() { Title = Resources.StrCancel };
            horizStackView.AddView(_cancelButton, NSStackViewGravity.Trailing);

            _cancelButton.WidthAnchor.ConstraintEqualToConstant(_cancelButton.IntrinsicContentSize.Width + 22).Active = true;
            _okButton.WidthAnchor.ConstraintEqualToAnchor(_cancelButton.WidthAnchor).Active = true;

            parent.AddArrangedSubview(horizStackView);

            horizStackView.TrailingAnchor.ConstraintEqualToAnchor(parent.TrailingAnchor).Active = true;
        }

        private NSStackView CreateHorizontalStackView()
        {
            return new NSStackView() { TranslatesAutoresizingMaskIntoConstraints = false, Orientation = NSUserInterfaceLayoutOrientation.Horizontal, Distribution = NSStackViewDistribution.GravityAreas, Alignment = NSLayoutAttribute.CenterY };
        }

        /// <summary>
        /// The text field's StringValue is tied two-way to the view model's Value, with "Changed"
        /// given as the update event. This needs _textField, which CreatePromptAndTextBoxView
        /// creates during ViewDidLoad.
        /// </summary>
        public override void ViewWillAppear()
        {
            base.ViewWillAppear();

            _textField.SetTwoWayBinding("StringValue", "Value", _inputBoxViewModel, "Changed");

            _bindings.Add(_okButton.BindToCommand(_inputBoxViewModel, "OkCommand"));
            _bindings.Add(_cancelButton.BindToCommand(_inputBoxViewModel, "CancelCommand"));
        }

        public override void ViewWillDisappear()
        {
            base.ViewWillDisappear();

            _bindings.ForEach(t => t.Dispose());
            _bindings.Clear();
        }

        #endregion

        /// <summary>
        /// The statement text is read from the view model once, while the view is built, and is not
        /// bound, so later changes to Statement are not shown.
        /// </summary>
        private void CreateStatementView(NSStackView parent)
        {
            var horizView = CreateHorizontalStackView();
            var statementLabel = new BBStyledTextLabel(_inputBoxViewModel.Statement);

            horizView.AddArrangedSubview(statementLabel);
            parent.AddArrangedSubview(horizView);
        }

        /// <summary>
        /// The prompt label sits to the left of a text field fixed at 300 points wide. The prompt
        /// is also read once and not bound.
        /// </summary>
        private void CreatePromptAndTextBoxView(NSStackView parent)
        {
            var horizStackView = CreateHorizontalStackView();
            var label = new BBStyledTextLabel(_inputBoxViewModel.Prompt);
            horizStackView.AddArrangedSubview(label);
            _textField = new BBStyledTextField();
            horizStackView.AddArrangedSubview(_textField);
            parent.AddArrangedSubview(horizStackView);

            horizStackView.SetComponentWidth(_textField, 300);
        }
    }
}
