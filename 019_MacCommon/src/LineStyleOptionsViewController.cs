/*
 * Hosts the line style options, a cloud size field with a stepper and an inverted checkbox, loaded
 * from the LineStyleOptionsView nib. Bindings to the toolbar component are created in
 * ViewWillAppear and disposed in ViewDidDisappear or Dispose, so each appearance starts from a
 * fresh set. The size field and the stepper both write the same CloudSize path on the component's
 * source object, with range limits copied from the component.
 */
using System;
using System.Collections.Generic;
using AppKit;
using Mirilix.Core.Localization;
using ElriLio.UIControls;
using ValviDor.ViewModel.Core.DynamicPropertiesToolbar.Components;
using Foundation;
using Mac.Common.UI.DynamicPropertiesToolbar.Controls;
using Mac.Common.UI.DynamicPropertiesToolbar.Controls.Converters;
using Mac.Common.UI.DynamicPropertiesToolbar.Controls.NumericUpDown;
using Xamarin.Forms;
using Xamarin.Forms.Mac;

namespace Mac.Common
{
    [Register("LineStyleOptionsViewController")]
    public class LineStyleOptionsViewController : NSViewController
    {
        #region Properties

        /// <summary>
        /// Holds every live binding so UnbindFromComponent can dispose them all together.
        /// </summary>
        private List<Binding> _bindings;
        private readonly LineStyleDynamicPropertiesToolbarComponent _component;
        private NSNumberFormatter _cloudSizeFieldFormatter;
        private NSTextField _sizeUpDownField;
        private NSStepper _sizeUpDownStepper;

        [Outlet]
        private BBStyledCheckbox _invertedCheckbox { get; set; }

        [Outlet]
        private NumericUpDownView _numericUpDownView { get; set; }

        [Outlet]
        private BBStyledTextLabel _sizeLabel { get; set; }

        #endregion

        #region Constructors

        public LineStyleOptionsViewController(IntPtr handle) : base(handle)
        {
            Initialize();
        }

        [Export("initWithCoder:")]
        public LineStyleOptionsViewController(NSCoder coder) : base(coder)
        {
            Initialize();
        }

        public LineStyleOptionsViewController(LineStyleDynamicPropertiesToolbarComponent pComponent)
            : base("LineStyleOptionsView", NSBundle.MainBundle)
        {
            Initialize();
            // Assigned after Initialize, which does not use it; the bindings read it only once the
            // view appears.
            _component = pComponent;
        }

        // Shared initialization code
        void Initialize()
        {
            NSArray topLevelObjects = new NSArray();
            // Loading with this controller as owner connects the outlets, which the next lines
            // need; the numeric up-down outlet must be connected by this point.
            NSBundle.MainBundle.LoadNibNamed("LineStyleOptionsView", this, out topLevelObjects);
            _bindings = new List<Binding>();
            _cloudSizeFieldFormatter =_numericUpDownView.Formatter;
            _sizeUpDownField = _numericUpDownView.TextField;
            _sizeUpDownStepper = _numericUpDownView.Stepper;
        }

        #endregion

        protected override void Dispose(bool disposing)
        {
            UnbindFromComponent();
            base.Dispose(disposing);
        }

        /// <summary>
        /// Throws if the loaded view is not a LineStyleOptionsView.
        /// </summary>
        public new LineStyleOptionsView View => (LineStyleOptionsView)base.View;

        private void BindToComponent(LineStyleDynamicPropertiesToolbarComponent pLineStyleComponent)
        {
            // Each path joins the options path and a property name; for example, an options path
            // of Options gives Options.CloudSize.
            string lineStyleCloudSizePath = string.Join(".",pLineStyleComponent.LineStyleOptionsPath, nameof(pLineStyleComponent.CloudSize));
            string lineStyleInvertedPath = string.Join(".",pLineStyleComponent.LineStyleOptionsPath, nameof(pLineStyleComponent.Inverted));
                        
            _bindings.Add(_sizeLabel.SetOneWayBinding(nameof(_sizeLabel.StringValue), nameof(CoreLocBind.Strings.StrSizeColon), new CoreLocBind.Strings()));

            // The field pushes to the source only when editing ends, and its text is converted
            // through the field's formatter.
            _bindings.Add(_sizeUpDownField.SetTwoWayBinding(nameof(_sizeUpDownField.StringValue), lineStyleCloudSizePath, sourceObject:pLineStyleComponent.SourceObject,updateSourceEventName: NSControlsAndCellsEventNames.EditingEnded, converter: new NullableDecimalAndFloatConverter(_cloudSizeFieldFormatter)));
            // The stepper pushes on each click, and the field follows through the shared path.
            _bindings.Add(_sizeUpDownStepper.SetTwoWayBinding(nameof(_sizeUpDownStepper.FloatValue), lineStyleCloudSizePath, sourceObject:pLineStyleComponent.SourceObject, updateSourceEventName: NSControlsAndCellsEventNames.Activated));

            _cloudSizeFieldFormatter.Minimum = pLineStyleComponent.MinimumCloudSize;
            _cloudSizeFieldFormatter.Maximum = pLineStyleComponent.MaximumCloudSize;

            _sizeUpDownStepper.MinValue = pLineStyleComponent.MinimumCloudSize;
            _sizeUpDownStepper.MaxValue = pLineStyleComponent.MaximumCloudSize;
            // Stops at the bounds instead of jumping from maximum to minimum.
            _sizeUpDownStepper.ValueWraps = false;

            _bindings.Add(_invertedCheckbox.SetTwoWayBinding(nameof(_invertedCheckbox.State), lineStyleInvertedPath, sourceObject:pLineStyleComponent.SourceObject, updateSourceEventName: NSControlsAndCellsEventNames.Activated, converter: new NullableBoolCellStateConverter()));
        }

        public override void ViewWillAppear()
        {
            // Kept from taking keyboard focus while the view appears; ViewDidAppear allows it
            // again.
            _sizeUpDownField.RefusesFirstResponder = true;
            BindToComponent(_component);
            base.ViewWillAppear();
        }

        public override void ViewDidAppear()
        {
            base.ViewDidAppear();
            _sizeUpDownField.RefusesFirstResponder = false;
        }

        public override void ViewDidDisappear()
        {
            UnbindFromComponent();
            base.ViewDidDisappear();
        }

        private void UnbindFromComponent()
        {
            foreach (Binding binding in _bindings)
            {
                // The list is cleared after disposal so a later bind or unbind never touches
                // disposed bindings.
                binding.Dispose();
            }

            _bindings.Clear();
        }

        public override void MouseDown(NSEvent theEvent)
        {
            base.MouseDown(theEvent);
            // Clearing the first responder ends editing in the size field, which fires the
            // EditingEnded event its binding waits on.
            _sizeUpDownField.Window?.MakeFirstResponder(null);
        }

        private void ReleaseDesignerOutlets()
        {
            // Each outlet is disposed and set to null, so a second call skips it.
            if (_invertedCheckbox != null)
            {
                _invertedCheckbox.Dispose();
                _invertedCheckbox = null;
            }

            if (_sizeLabel != null)
            {
                _sizeLabel.Dispose();
                _sizeLabel = null;
            }

            if (_numericUpDownView != null)
            {
                _numericUpDownView.Dispose();
                _numericUpDownView = null;
            }
        }
    }
}
