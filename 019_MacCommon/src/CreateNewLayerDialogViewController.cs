/*
 * Builds a small dialog view with a labelled name field above an OK/Cancel button strip, and
 * connects those controls to a layer-creation view model. Controls are created and constrained
 * once in ViewDidLoad. Bindings are made in ViewWillAppear and disposed in ViewWillDisappear or
 * Dispose, so they exist only while the view is shown. The field's StringValue is bound two ways
 * to LayerName, and the buttons run OkCommand and CancelCommand.
 */
using System.Collections.Generic;

using AppKit;

using Mirilix.Core.Localization;
using ElriLio.UIControls;
using ValviDor.ViewModel.Core.Layers;

using Foundation;

using MacUIControls;

using Xamarin.Forms.Mac;

namespace Mac.Common
{
    public class CreateNewLayerDialogViewController : NSViewController
    {
        private readonly CreateNewLayerDialogViewModel _viewModel;
        /// <summary>
        /// Holds every binding made in ViewWillAppear so UnhookBindings can dispose them. It is
        /// emptied after each unhook, so each appearance starts from an empty list.
        /// </summary>
        private readonly List<Xamarin.Forms.Binding> _bindings;
        
        private NSTextField _nameLabel;
        private NSTextField _nameField;
        private NSStackView _nameStackView;
        private NSButton _okButton;
        private NSButton _cancelButton;
        private ButtonStripView _bottomButtonStrip;

        public CreateNewLayerDialogViewController(CreateNewLayerDialogViewModel pViewModel)
        {
            _viewModel = pViewModel;
            _bindings = new List<Xamarin.Forms.Binding>();
        }

        protected override void Dispose(bool disposing)
        {
            // Because the list is cleared after each unhook, a Dispose that follows
            // ViewWillDisappear finds nothing left to dispose.
            UnhookBindings();
            base.Dispose(disposing);
        }

        private void UnhookBindings()
        {
            _bindings.ForEach(binding => binding.Dispose());
            _bindings.Clear();
        }

        public override void LoadView()
        {
            // The root view has no frame of its own; its size comes from the constraints added in
            // LayoutControls.
            View = new NSView
            {
                TranslatesAutoresizingMaskIntoConstraints = false,
                WantsLayer = true
            };
        }

        public override void ViewDidLoad()
        {
            base.ViewDidLoad();

            // AddControls must run first because LayoutControls references the views it creates.
            AddControls();
            LayoutControls();
        }

        private void AddControls()
        {
            _nameStackView = new NSStackView
            {
                TranslatesAutoresizingMaskIntoConstraints = false,
                Orientation = NSUserInterfaceLayoutOrientation.Horizontal,
                Distribution = NSStackViewDistribution.Fill,
                Spacing = 4
            };
            View.AddSubview(_nameStackView);

            _nameLabel = new BBStyledTextLabel(CoreLocBind.Strings.StrNameColon );
            _nameStackView.AddArrangedSubview(_nameLabel);

            _nameField = new BBStyledTextField();
            _nameStackView.AddArrangedSubview(_nameField);

            _bottomButtonStrip = new ButtonStripView(ButtonLayoutTypeEnum.DialogFooterRight);
            View.AddSubview(_bottomButtonStrip);

            _okButton = new BBStyledButton
            {
                Title = CoreLocBind.Strings.StrOK1,
                KeyEquivalent = "\r" // Return key
            };

            _cancelButton = new BBStyledButton
            {
                Title = CoreLocBind.Strings.StrCancel
            };

            _bottomButtonStrip.SetButtons(new List<NSButton>
            {
                _okButton,
                _cancelButton
            });
        }

        private void LayoutControls()
        {
            var viewsDictionary = NSMutableDictionary.FromObjectsAndKeys(new NSObject[]
            {
                _nameStackView,
                _bottomButtonStrip
            }, new NSString[]
            {
                new NSString("stackView"),
                new NSString("bottomButtons")
            });

            // Places the name row above the buttons with standard spacing at the top and between
            // them, and an 8-point gap to the bottom edge.
            var constraintsV = NSLayoutConstraint.FromVisualFormat("V:|-[stackView]-[bottomButtons]-8-|", 0, null, viewsDictionary);
            View.AddConstraints(constraintsV);

            // Stack view
            NSLayoutConstraint[] constraintsH = NSLayoutConstraint.FromVisualFormat("H:|-[stackView]-|", 0, null, viewsDictionary);
            View.AddConstraints(constraintsH);

            // Bottom button
            constraintsH = NSLayoutConstraint.FromVisualFormat($"H:|-(>={20})-[bottomButtons]|", 0, null, viewsDictionary);
            // The interpolated format reads H:|-(>=20)-[bottomButtons]|, so the strip sits flush
            // right with at least 20 points to its left.
            View.AddConstraints(constraintsH);

            
            // Sizing priorities
            _nameLabel.SetContentHuggingPriorityForOrientation(1000, NSLayoutConstraintOrientation.Horizontal);
            // The label hugs at 1000 and the field at 250, so any extra width goes to the name
            // field while the label stays at its text width.
            _nameField.SetContentHuggingPriorityForOrientation(250, NSLayoutConstraintOrientation.Horizontal);
            // Required vertical hugging keeps both rows at their natural height, which keeps
            // FittingSize tight for the window limits set in ViewDidAppear.
            _nameStackView.SetContentHuggingPriorityForOrientation(1000, NSLayoutConstraintOrientation.Vertical);

            _bottomButtonStrip.SetContentHuggingPriorityForOrientation(1000, NSLayoutConstraintOrientation.Vertical);

            View.LayoutSubtreeIfNeeded();
        }

        public override void ViewWillAppear()
        {
            base.ViewWillAppear();
            _bindings.Add(_nameField.SetTwoWayBinding(nameof(NSTextField.StringValue), nameof(_viewModel.LayerName), _viewModel, "Changed", null));     
            
            _bindings.Add(_okButton.BindToCommand(_viewModel, nameof(_viewModel.OkCommand)));
            _bindings.Add(_cancelButton.BindToCommand(_viewModel, nameof(_viewModel.CancelCommand)));
        }

        public override void ViewDidAppear()
        {
            base.ViewDidAppear();
            
            // Example: with a fitting size of 300 by 90, the window can widen without bound, but
            // its height is held at exactly 90.
            View.Window.MinSize = View.FittingSize;
            View.Window.MaxSize = new CoreGraphics.CGSize(double.MaxValue, View.FittingSize.Height);
        }

        public override void ViewWillDisappear()
        {
            base.ViewWillDisappear();
            UnhookBindings();
        }
    }
}
