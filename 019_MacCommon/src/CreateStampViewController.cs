/*
 * Drives the create-stamp dialog. Every constructor calls Initialize, which loads the
 * CreateStampView nib with this controller as owner, and the outlets are wired in AwakeFromNib
 * during that load. When an ICreateStampViewModel was passed in, AwakeFromNib localizes the labels
 * and binds subject, author, size, opacity, template and color controls two-way to the model. It
 * also recolors the size and opacity fields when their validity changes and binds OK and Cancel to
 * commands. Without a model, only the opacity formatter is adjusted.
 */
using ValviDor.ViewModel.Core;
using ValviDor.ViewModel.Core.Interfaces;
using Foundation;
using System;
using AppKit;
using Mirilix.Apple.Resources;
using Resources = Mirilix.Apple.Resources.Resources;
using ElriLio.UIControls;
using Xamarin.Forms.Mac;

namespace Mac.Common
{
    [Register("CreateStampViewController")]
    public class CreateStampViewController : NSViewController
    {
        #region Fields
        
        /// <summary>
        /// Null for the handle and coder constructors, and also when the argument does not
        /// implement ICreateStampViewModel, since the as cast returns null. AwakeFromNib skips all
        /// model work in that case.
        /// </summary>
        private ICreateStampViewModel _viewModel;

        #endregion
        
        #region Constructors

        public CreateStampViewController (IntPtr handle) : base (handle)
        {
            Initialize ();
        }

        [Export("initWithCoder:")]
        public CreateStampViewController(NSCoder coder):base (coder)
        {
            Initialize();
        }
		
		public CreateStampViewController (IViewModel viewModel) : base ("CreateStampView", NSBundle.MainBundle)
		{
			// Assigned before Initialize, because loading the nib there leads to AwakeFromNib,
			// which reads this field.
			_viewModel = viewModel as ICreateStampViewModel;
			Initialize ();
		}
		
        private void Initialize ()
        {
            // The discarded out array holds the nib's top-level objects. Only the owner's outlets
            // are used afterwards.
            NSBundle.MainBundle.LoadNibNamed ("CreateStampView", this, out NSArray _);
        }

        #endregion
        
        #region Overrides

        public override void AwakeFromNib()
        {
            base.AwakeFromNib();
            
            // Only a NumericInputValidator formatter is changed. With any other formatter, or
            // none, the pattern match fails and opacity input is left as it is. Turning off
            // decimals keeps opacity a whole number, and this runs even without a view model.
            if (Opacity.Formatter is NumericInputValidator validator)
            {
                validator.AllowDecimal = false;
            }
            
	        if (_viewModel != null)
            {
                TemplateOptions.BindCollection(nameof(_viewModel.TemplateOptions), _viewModel);
                // UnitTypeLabel is the only label whose text comes from the model instead of
                // Resources.
                UnitTypeLabel.StringValue = _viewModel.UnitTypeName;
                SubjectLabel.StringValue = Resources.StrSubjectColon;
                AuthorLabel.StringValue = Resources.StrAuthorColon;
                WidthLabel.StringValue = Resources.StrWidthColon;
                HeightLabel.StringValue = Resources.StrHeightColon;
                OpacityLabel.StringValue = Resources.StrOpacityColon;
                TemplateLabel.StringValue = Resources.StrTemplateColon;
                TextColorLabel.StringValue = Resources.StrTextColorColon;
                LineColorLabel.StringValue = Resources.StrLineColorColon;
                StampBox.Title = Resources.StrStamp;
                OKButton.Title = Resources.StrOk;
                CancelButton.Title = Resources.StrCancel;

                // Color converter for the color picker
                var converter = new Converters.ColorConverter();

                // Setup bindings
                Subject.SetTwoWayBinding("StringValue", nameof(_viewModel.Subject), _viewModel, "Changed");
                Author.SetTwoWayBinding("StringValue", nameof(_viewModel.Author), _viewModel, "Changed");
                // nameof(_viewModel.Width.Text) evaluates to just "Text", so each of these three
                // bindings targets the Text property on the sub-object passed as source (Width,
                // Height or Opacity), not a path on the view model itself.
                Width.SetTwoWayBinding("StringValue", nameof(_viewModel.Width.Text), _viewModel.Width, "Changed");
                Height.SetTwoWayBinding("StringValue", nameof(_viewModel.Height.Text), _viewModel.Height, "Changed");
                Opacity.SetTwoWayBinding("StringValue", nameof(_viewModel.Opacity.Text), _viewModel.Opacity, "Changed");
                // The stepper is bound to the same Opacity.Text as the Opacity field but updates
                // on Activated instead of Changed, so a step and a typed value write through one
                // source property.
                OpacityStepper.SetTwoWayBinding("StringValue", nameof(_viewModel.Opacity.Text), _viewModel.Opacity, "Activated");
                TemplateOptions.BindSelectedItem(nameof(_viewModel.SelectedTemplateOption), _viewModel);
                // TextColor and LineColor share one ColorConverter instance. It has no fields, so
                // both pickers map BBColor and NSColor the same way.
                TextColor.SetTwoWayBinding("SelectedColor", nameof(_viewModel.TextColor), _viewModel, "ColorSelected", converter);
                LineColor.SetTwoWayBinding("SelectedColor", nameof(_viewModel.LineColor), _viewModel, "ColorSelected", converter);

                // These handlers run only when validity changes, so each field keeps the nib's
                // text color until its first change.
                _viewModel.Width.IsValidChanged += (sender, e) => Width.TextColor = _viewModel.Width.IsValid ? NSColor.Black : NSColor.Red;
                _viewModel.Height.IsValidChanged += (sender, e) => Height.TextColor = _viewModel.Height.IsValid ? NSColor.Black : NSColor.Red;
                _viewModel.Opacity.IsValidChanged += (sender, e) => Opacity.TextColor = _viewModel.Opacity.IsValid ? NSColor.Black : NSColor.Red;
                
                // Setup commands
                OKButton.BindToCommand(_viewModel, nameof(_viewModel.OkCommand));
                CancelButton.BindToCommand(_viewModel, nameof(_viewModel.CancelCommand));
            }
        }

        #endregion

        #region Properties

        /// <summary>
        /// Typed access to the root view. The cast throws InvalidCastException if the nib's view is
        /// not a CreateStampView.
        /// </summary>
        public new CreateStampView View => (CreateStampView)base.View;

        #endregion

        #region Outlets

        /// <summary>
        /// The nib loader sets these outlet properties, and they stay null until Initialize has
        /// loaded CreateStampView. AwakeFromNib is the first place that reads them.
        /// </summary>
        [Outlet]
        private NSTextField Author { get; set; }

        [Outlet]
        private NSTextField AuthorLabel { get; set; }

        [Outlet]
        private NSButton CancelButton { get; set; }

        [Outlet]
        private NSTextField Height { get; set; }

        [Outlet]
        private NSTextField HeightLabel { get; set; }

        [Outlet]
        private BBStyledColorPickerButton LineColor { get; set; }

        [Outlet]
        private NSTextField LineColorLabel { get; set; }

        [Outlet]
        private NSButton OKButton { get; set; }

        [Outlet]
        private NSTextField Opacity { get; set; }

        [Outlet]
        private NSTextField OpacityLabel { get; set; }

        [Outlet]
        private NSStepper OpacityStepper { get; set; }

        [Outlet]
        private NSBox StampBox { get; set; }

        [Outlet]
        private NSTextField Subject { get; set; }

        [Outlet]
        private NSTextField SubjectLabel { get; set; }

        [Outlet]
        private NSTextField TemplateLabel { get; set; }

        [Outlet]
        private BindableDropdownButtonDefault TemplateOptions { get; set; }

        [Outlet]
        private BBStyledColorPickerButton TextColor { get; set; }

        [Outlet]
        private NSTextField TextColorLabel { get; set; }

        [Outlet]
        private NSTextField UnitTypeLabel { get; set; }

        [Outlet]
        private NSTextField Width { get; set; }

        [Outlet]
        private NSTextField WidthLabel { get; set; }

        /// <summary>
        /// Each outlet is disposed and set to null after a null check, so calling this twice, or
        /// with outlets that were never connected, does no harm.
        /// </summary>
        private void ReleaseDesignerOutlets ()
        {
            if (UnitTypeLabel != null) {
                UnitTypeLabel.Dispose ();
                UnitTypeLabel = null;
            }

            if (Author != null) {
                Author.Dispose ();
                Author = null;
            }

            if (AuthorLabel != null) {
                AuthorLabel.Dispose ();
                AuthorLabel = null;
            }

            if (CancelButton != null) {
                CancelButton.Dispose ();
                CancelButton = null;
            }

            if (Height != null) {
                Height.Dispose ();
                Height = null;
            }

            if (HeightLabel != null) {
                HeightLabel.Dispose ();
                HeightLabel = null;
            }

            if (LineColor != null) {
                LineColor.Dispose ();
                LineColor = null;
            }

            if (LineColorLabel != null) {
                LineColorLabel.Dispose ();
                LineColorLabel = null;
            }

            if (OKButton != null) {
                OKButton.Dispose ();
                OKButton = null;
            }

            if (Opacity != null) {
                Opacity.Dispose ();
                Opacity = null;
            }

            if (OpacityLabel != null) {
                OpacityLabel.Dispose ();
                OpacityLabel = null;
            }

            if (OpacityStepper != null) {
                OpacityStepper.Dispose ();
                OpacityStepper = null;
            }

            if (StampBox != null) {
                StampBox.Dispose ();
                StampBox = null;
            }

            if (Subject != null) {
                Subject.Dispose ();
                Subject = null;
            }

            if (SubjectLabel != null) {
                SubjectLabel.Dispose ();
                SubjectLabel = null;
            }

            if (TemplateLabel != null) {
                TemplateLabel.Dispose ();
                TemplateLabel = null;
            }

            if (TemplateOptions != null) {
                TemplateOptions.Dispose ();
                TemplateOptions = null;
            }

            if (TextColor != null) {
                TextColor.Dispose ();
                TextColor = null;
            }

            if (TextColorLabel != null) {
                TextColorLabel.Dispose ();
                TextColorLabel = null;
            }

            if (Width != null) {
                Width.Dispose ();
                Width = null;
            }

            if (WidthLabel != null) {
                WidthLabel.Dispose ();
                WidthLabel = null;
            }
        }

        #endregion
    }
}
