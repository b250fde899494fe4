/*
 * Controller that loads the BBMessageBox nib with itself as owner and fills its outlets from a
 * MessageBoxViewModel. AwakeFromNib sets header, message, icon and checkbox, and adds one styled
 * button per view-model button; each click runs ClickCommand with that button's view model. The
 * checkbox is two-way bound in ViewWillAppear, and the bindings are disposed in ViewDidDisappear.
 */
using System;

using Foundation;
using AppKit;
using System.Collections.Generic;
using Xamarin.Forms;
using SelleTro.Mac;
using ElriLio.UIControls;
using Xamarin.Forms.Mac;
using ValviDor.ViewModel.Core;
using ValviDor.ViewModel.Core.Interfaces;
using System.Diagnostics.CodeAnalysis;

namespace Mac.Common
{
    [Register("BBMessageBoxController")]
    public class BBMessageBoxController : NSViewController
    {
        private List<Binding> _bindings;
        private MessageBoxViewModel _viewModel;

        public BBMessageBoxController(IntPtr handle) : base(handle)
        {
            Initialize();
        }

        [Export("initWithCoder:")]
        public BBMessageBoxController(NSCoder coder) : base(coder)
        {
            Initialize();
        }

        public BBMessageBoxController() : base("BBMessageBox", NSBundle.MainBundle)
        {
            Initialize();
        }

        public BBMessageBoxController(IViewModel viewModel) : base("BBMessageBox", NSBundle.MainBundle)
        {
            // The as-cast leaves _viewModel null for any other IViewModel. It is assigned before
            // Initialize because loading the nib there sends AwakeFromNib, which reads it.
            _viewModel = viewModel as MessageBoxViewModel;
            Initialize();
        }

        void Initialize()
        {
            NSArray nsa = new NSArray();
            // Loading with this as owner connects the outlet properties below; the empty array is
            // replaced through the out parameter.
            NSBundle.MainBundle.LoadNibNamed("BBMessageBox", this, out nsa);
            _bindings = new List<Binding>();
        }

        public override void AwakeFromNib()
        {
            base.AwakeFromNib();

            if (_viewModel != null)
            {
                Message.StringValue = _viewModel.Message;

                MessageHeader.StringValue = _viewModel.MessageHeader;
                MessageHeader.Font = Fonts.BBBoldFontOfSize(14);

                // An empty header is removed from its superview rather than hidden, so it takes no
                // space in the layout.
                if (string.IsNullOrEmpty(_viewModel.MessageHeader))
                    MessageHeader.RemoveFromSuperview();
                else
                    MessageHeader.Hidden = false;
                
                if (_viewModel.BodyIcon != null)
                    BodyImageView.Image = ImageFactory.Current.Create(_viewModel.BodyIcon);
                else
                    BodyImageView.Hidden = true;

                if (!_viewModel.IsDoNotShowAgainVisible)
                    DontShowAgainCheck.Hidden = true;
                
                //add a filler view to expand to the right
                //this will force buttons to the right side of box
                var expandButtonsView = new NSView();
                // Hugging priority 1 lets the filler take all spare width, while the buttons'
                // priority 1000 keeps them at natural size.
                expandButtonsView.SetContentHuggingPriorityForOrientation(1, NSLayoutConstraintOrientation.Horizontal);
                ButtonPanel.AddView(expandButtonsView, NSStackViewGravity.Center);

                var buttons = _viewModel.Buttons;
                // Buttons are added in reverse after the filler, so the first view-model button
                // ends up rightmost: for [OK, Cancel] the panel reads filler, Cancel, OK.
                for (int i = buttons.Count - 1; i >= 0; --i)
                {
                    var buttonVM = buttons[i];

                    var button = new BBStyledButton();
                    button.SetContentHuggingPriorityForOrientation(1000, NSLayoutConstraintOrientation.Horizontal);
                    button.Title = buttonVM.Text;
                    // buttonVM is declared inside the loop, so each lambda passes its own button's
                    // view model.
                    button.Activated += (sender, e) => _viewModel.ClickCommand.Execute(buttonVM); 
                    // Only the first view-model button, the rightmost one, answers the Return key.
                    if (i == 0)
                        button.KeyEquivalent = "\r";
                    ButtonPanel.AddView(button, NSStackViewGravity.Center);
                    // Each button is at least 100 wide; longer titles can widen it.
                    ButtonPanel.AddConstraint(NSLayoutConstraint.Create(button, NSLayoutAttribute.Width, NSLayoutRelation.GreaterThanOrEqual, 1, 100));
                }
            }
        }

        public override void ViewWillAppear()
        {
            // Without a MessageBoxViewModel there is nothing to show or bind.
            if (_viewModel != null)
            {
                DontShowAgainCheck.Title = _viewModel.DoNotShowAgainText;
                // The binding converts between the checkbox State and IsDoNotShowAgainChecked
                // through CheckBoxConverter.
                _bindings.Add(DontShowAgainCheck.SetTwoWayBinding("State", "IsDoNotShowAgainChecked", _viewModel, "Activated", new CheckBoxConverter()));
            }
            base.ViewWillAppear();
        }

        public override void ViewDidDisappear()
        {
            // Pairs with the Add in ViewWillAppear, so repeated showings do not pile up bindings.
            foreach (var binding in _bindings)
                binding.Dispose();
            _bindings.Clear();

            base.ViewDidDisappear();
        }

        public new BBMessageBox View
        {
            get { return (BBMessageBox)base.View; }
        }

        [Outlet]
        private NSImageView BodyImageView { get; set; }

        [Outlet]
        private NSStackView ButtonPanel { get; set; }

        [Outlet]
        private BBStyledCheckbox DontShowAgainCheck { get; set; }

        [Outlet]
        private BBStyledTextLabel MessageHeader { get; set; }

        [Outlet]
        private BBStyledTextLabel Message { get; set; }

        /// <summary>
        /// Disposes each connected outlet and nulls it; null outlets are skipped, so a second call
        /// does nothing.
        /// </summary>
        private void ReleaseDesignerOutlets()
        {
            if (DontShowAgainCheck != null)
            {
                DontShowAgainCheck.Dispose();
                DontShowAgainCheck = null;
            }

            if (BodyImageView != null)
            {
                BodyImageView.Dispose();
                BodyImageView = null;
            }

            if (ButtonPanel != null)
            {
                ButtonPanel.Dispose();
                ButtonPanel = null;
            }

            if (MessageHeader != null)
            {
                MessageHeader.Dispose();
                MessageHeader = null;
            }

            if (Message != null)
            {
                Message.Dispose();
                Message = null;
            }
        }
    }
}
