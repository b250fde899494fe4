/*
 * Drives a caption flyout panel: a show-caption checkbox plus one checkbox per caption option,
 * each bound to the component's data. Every appearance creates the bindings and builds the option
 * checkboxes. Every disappearance disposes the bindings, disposes the checkboxes, and detaches the
 * separator and option stack from the parent, so the next appearance starts from an empty state.
 * All bindings are kept in one list so they can be torn down together.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AppKit;
using Mirilix.Core.Localization;
using ElriLio.UIControls;
using ValviDor.ViewModel.Core.DynamicPropertiesToolbar.Components;
using ValviDor.ViewModel.Core.Measurements.Captions;
using Mac.Common.UI.DynamicPropertiesToolbar.Controls.Converters;
using Foundation;
using Xamarin.Forms;
using Xamarin.Forms.Mac;

namespace Mac.Common
{
    [Register("CaptionOptionsViewController")]
    public partial class CaptionOptionsViewController : NSViewController
    {
        /// <summary>
        /// Set only by the constructor that takes a component; the nib-based constructors leave it
        /// null.
        /// </summary>
        private readonly CaptionFlyoutDynamicPropertiesToolbarComponent _component;
        private List<Binding> _bindings;

        public CaptionOptionsViewController(IntPtr handle) : base(handle)
        {
            Initialize();
        }

        [Export("initWithCoder:")]
        public CaptionOptionsViewController(NSCoder coder) : base(coder)
        {
            Initialize();
        }

        public CaptionOptionsViewController(CaptionFlyoutDynamicPropertiesToolbarComponent pComponent) : base("CaptionOptionsView", NSBundle.MainBundle)
        {
            Initialize();
            _component = pComponent;
        }

        private void Initialize()
        {
            NSArray views;
            // Loads the nib with this controller as owner, which connects the designer outlets.
            // Every constructor calls this before the outlets are used.
            NSBundle.MainBundle.LoadNibNamed(nameof(CaptionOptionsView), this, out views);
            _bindings = new List<Binding>();
        }

        protected override void Dispose(bool disposing)
        {
            // Unbinding before base disposal releases the bindings while the bound controls still
            // exist. Repeated calls do nothing further because the list is cleared.
            UnbindFromComponent();
            base.Dispose(disposing);
        }


        public new CaptionOptionsView View => (CaptionOptionsView) base.View;

        public override void ViewWillAppear()
        {
            BindToComponent(_component);
            base.ViewWillAppear();
        }

        public override void ViewDidDisappear()
        {
            UnbindFromComponent();
            RemoveCaptionOptions();
            _captionOptionsStackView.RemoveFromSuperviewWithoutNeedingDisplay();
            _optionsSeparator.RemoveFromSuperviewWithoutNeedingDisplay();
            base.ViewDidDisappear();
        }

        private void BindToComponent(CaptionFlyoutDynamicPropertiesToolbarComponent pComponent)
        {
            // Two-way binding: the checkbox reflects the component's value and writes it back when
            // the user clicks, since Activated is the update event.
            _bindings.Add(_showCaptionCheckbox.SetTwoWayBinding(nameof(NSCell.State),
                path: pComponent.ShowCaptionPath,
                sourceObject: pComponent.SourceObject,
                updateSourceEventName: nameof(NSControl.Activated),
                converter: new NullableBoolCellStateConverter()));

            _showCaptionCheckbox.Title = CoreLocBind.Strings.StrShowCaption;

            // With no options, the separator and option stack are taken out of the parent, so the
            // panel shows only the show-caption checkbox.
            if (!pComponent.CaptionDataSource.CaptionOptions.Any())
            {
                _optionsSeparator.RemoveFromSuperview();
                _captionOptionsStackView.RemoveFromSuperview();
                View.LayoutSubtreeIfNeeded();
                return;
            }

            // Both were detached on the previous disappearance, so they are appended again here,
            // separator first.
            _parentStackView.AddArrangedSubview(_optionsSeparator);
            _parentStackView.AddArrangedSubview(_captionOptionsStackView);

            foreach (ICaptionOption captionOption in pComponent.CaptionDataSource.CaptionOptions)
            {
                var checkbox = new BBStyledCheckbox();
                // A priority of 1000 is required, so the stack view cannot squeeze the checkbox
                // narrower than its title.
                checkbox.SetContentCompressionResistancePriority(1000, NSLayoutConstraintOrientation.Horizontal);
                checkbox.Title = captionOption.Title;

                _bindings.Add(checkbox.SetOneWayBinding(nameof(NSControl.Enabled),
                    path: "Enabled",
                    sourceObject: captionOption));

                _bindings.Add(checkbox.SetTwoWayBinding(nameof(NSCell.State),
                    path: "Selected",
                    sourceObject: captionOption,
                    updateSourceEventName: nameof(NSControl.Activated),
                    converter: new NullableBoolCellStateConverter()));

                _captionOptionsStackView.AddArrangedSubview(checkbox);
            }

            View.LayoutSubtreeIfNeeded();
        }

        private void UnbindFromComponent()
        {
            foreach (Binding binding in _bindings)
            {
                binding.Dispose();
            }
            _bindings.Clear();
        }

        private void RemoveCaptionOptions()
        {
            // Checkboxes are recreated on each appearance, so each one is removed from the stack
            // and disposed here.
            foreach (NSView view in _captionOptionsStackView.ArrangedSubviews)
            {
                _captionOptionsStackView.RemoveView(view);
                view.Dispose();
            }
        }
    }
}
